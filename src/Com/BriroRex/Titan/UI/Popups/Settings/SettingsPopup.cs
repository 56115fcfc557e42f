/*
 * Binds one slider to AudioListener.volume and one to AudioManager.SFX_VOLUME, seeding each from
 * the current value. The tutorial button calls FonduNoir.Instance.StartIn and loads the tutorial
 * scene after a delay, at most once per popup. OnDestroy removes the three listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Popups.Settings
{
    public class SettingsPopup : MonoBehaviour
    {
        [SerializeField]
        private Slider _VolumeSetting;

        [SerializeField]
        private Slider _SFXSetting;
        
        [SerializeField]
        private Button _TutoButton;

        private bool _tutoed;

        private void Start()
        {
            // Values are assigned before the listeners are added, so seeding the sliders does not
            // call the update handlers.
            _VolumeSetting.value = AudioListener.volume;
            _SFXSetting.value = AudioManager.SFX_VOLUME;
            
            _VolumeSetting.onValueChanged.AddListener(UpdateVolume);
            _SFXSetting.onValueChanged.AddListener(UpdateSFX);
            _TutoButton.onClick.AddListener(LoadTuto);
        }

        private void UpdateVolume(float pNewValue)
        {
            AudioListener.volume = pNewValue;
        }

        private void UpdateSFX(float pNewValue)
        {
            AudioManager.SFX_VOLUME = pNewValue;
        }

        private void LoadTuto()
        {
            // _tutoed stops repeated clicks from queuing more than one StartIn and scene load.
            if (_tutoed)
                return;
            _tutoed = true;
            FonduNoir.Instance.StartIn();
            // The 0.6 s delay gives the transition started by StartIn time to run before the scene
            // loads.
            DOVirtual.DelayedCall(0.6f, LoadTutoInshallah);
        }

        void LoadTutoInshallah()
        {
			UIManager.LoadScene(UIManager.Instance.UIPrefabs.TutoSceneName);
        }

        private void OnDestroy()
        {
            _VolumeSetting.onValueChanged.RemoveListener(UpdateVolume);
            _SFXSetting.onValueChanged.RemoveListener(UpdateSFX);
            _TutoButton.onClick.RemoveListener(LoadTuto);
        }
    }
}
