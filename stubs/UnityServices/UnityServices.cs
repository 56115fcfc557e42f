// Stand-in for Unity Services (Core, Environments, Authentication): the first initialisation records
// the options' environment name and sets the state to Initialized; later ones change nothing, as the
// services keep their first options. Nothing is reached over a network.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initializing, Initialized }

    public class InitializationOptions
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public InitializationOptions SetOption(string key, object value) { Values[key] = value; return this; }
    }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; } = ServicesInitializationState.Uninitialized;

        /// <summary>The environment name the services were started under.</summary>
        public static string EnvironmentName { get; private set; }

        public static Task InitializeAsync(InitializationOptions options)
        {
            if (State != ServicesInitializationState.Uninitialized) return Task.CompletedTask;
            State = ServicesInitializationState.Initializing;
            EnvironmentName = options.Values.TryGetValue("environment-name", out object lName) ? (string)lName : "production";
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static Unity.Services.Core.InitializationOptions SetEnvironmentName(this Unity.Services.Core.InitializationOptions self, string environmentName) =>
            self.SetOption("environment-name", environmentName);
    }
}

namespace Unity.Services.Authentication { internal static class Namespace { } }
