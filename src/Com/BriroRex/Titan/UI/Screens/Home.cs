/*
 * Hub screen that calls FonduNoir.Instance.StartOut on start and wires four buttons. Play calls
 * FonduNoir.Instance.StartIn, plays the click sound and calls UIManager.LaunchGame after
 * _matchMakingCallDelay seconds. Settings and tasks open popups, and collection loads a screen.
 * The prefab set comes from UIManager.Instance.UIPrefabs and is cached in Start. OnDestroy clears
 * the play, settings and tasks listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{ 
        public class Home : MonoBehaviour
        {
                [SerializeField] 
                private Button _PlayButton;
                [SerializeField] 
                private Button _SettingsButton;
                [SerializeField] 
                private Button _TasksButton;
                [SerializeField] 
                private Button _CollectionButton; 
                        private void StartMatchMaking()
                        {
                            FonduNoir.Instance.StartIn();
                            // LaunchGame is delayed so the transition started by StartIn can run
                            // first. The click sound below plays at once, without waiting for the
                            // delay.
                            DOVirtual.DelayedCall(_matchMakingCallDelay,UIManager.LaunchGame);
                            
                            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton,1f,1f,0.05f,false);
                        }
                                
                        [SerializeField]
                        private float _matchMakingCallDelay = .5f;

                        /// <summary>
                        /// Cached in Start; the settings, tasks and collection handlers read it
                        /// when clicked.
                        /// </summary>
                        Com.BriroRex.Titan.SO.UIPrefabsSO _uiPrefabsSO;

                                void Start()
                                {
                                        _uiPrefabsSO = UIManager.Instance.UIPrefabs;
                                        FonduNoir.Instance.StartOut();
                                        // Each button gets a lambda, so these listeners can only
                                        // be removed with RemoveAllListeners.
                                        _PlayButton.onClick.AddListener(() => { StartMatchMaking(); });
                                        _SettingsButton.onClick.AddListener(() =>
                                        {
                                                UIManager.LoadPopup(_uiPrefabsSO.SettingsPopup);
                                        });
                                        _TasksButton.onClick.AddListener(() =>
                                        {
                                                UIManager.LoadPopup(_uiPrefabsSO.TasksPopup);
                                        });
                                        _CollectionButton.onClick.AddListener(() =>
                                        {
                                                UIManager.LoadScreen(_uiPrefabsSO.CollectionScreen);
                                        });
                                }

                                void OnDestroy()
                                {
                                        _PlayButton.onClick.RemoveAllListeners();
                                        _SettingsButton.onClick.RemoveAllListeners();
                                        _TasksButton.onClick.RemoveAllListeners();
                                }
        }
}
