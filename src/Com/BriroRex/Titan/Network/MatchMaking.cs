using System.Threading.Tasks;
using Unity.Netcode;
using UnityEngine;

namespace Com.BriroRex.Titan.Network
{
    /// <summary>
    /// In the game scene: joins the host at the network manager's address, or hosts the match when
    /// no host answers.
    /// </summary>
    public class MatchMaking : MonoBehaviour
    {
        #region Variables

        public static MatchMaking Instance { get; private set; }

        #endregion

        #region Methods

        private void Awake()
        {
            Instance = this;
        }

        public void CreateOrJoinLobby()
        {
            if (NetworkManager.Singleton.StartClient())
            {
                Debug.Log("Joined the lobby");
                return;
            }

            NetworkManager.Singleton.StartHost();
            Debug.Log("Created the lobby");
        }

        public Task Disconnect()
        {
            NetworkManager.Singleton.Shutdown();
            return Task.CompletedTask;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion
    }
}
