/*
 * Initializes Unity Services with the environment name set in the inspector, and exposes the first
 * instance through a static field.
 */
using UnityEngine;
using System;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Core.Environments;

namespace Com.BriroRex.Titan.Utils.Analytics
{
    public class AnalyticsManager : MonoBehaviour
    {
        [SerializeField] protected Environment environment;
        public static AnalyticsManager Instance;

        protected InitializationOptions options;
        /// <summary>
        /// Because this is async void, Awake returns at the await, so Start and other scripts can
        /// run before UnityServices.InitializeAsync has finished.
        /// </summary>
        async void Awake()
        {
            options = new InitializationOptions();
            // update value
            options.SetEnvironmentName(environment.ToString());

            await UnityServices.InitializeAsync(options);
        }

        void Start()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A second manager is only reported; it is neither destroyed nor made the
                // instance.
                MonoBehaviour.print("Try to create another AnalyticsManager instance");
            }
        }
    }
}
