/*
 * Base class for full screens. Start caches the Animator, the UI prefab set and a CanvasScaler,
 * then calls Open. Open and Close fire the UIManager triggers when an Animator exists; without
 * one, Close plays the slide sound and destroys the object at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public abstract class UIScreen : MonoBehaviour
    {
        public Vector2 ReferenceResolution
        {
            // Reads the CanvasScaler cached in Start, so it needs Start to have run first.
            get { return m_CanvasScaler.referenceResolution; }
            private set {}
        }
        protected Animator _Animator;
        protected Com.BriroRex.Titan.SO.UIPrefabsSO m_ScreensPrefabs;
        protected CanvasScaler m_CanvasScaler;

        protected virtual void Start()
        {
            _Animator = GetComponent<Animator>();
            m_ScreensPrefabs = UIManager.Instance.UIPrefabs;
            // GetComponentInChildren also checks this object itself and returns the first
            // CanvasScaler it finds.
            m_CanvasScaler = GetComponentInChildren<CanvasScaler>();
            Open();
        }

        public void Open()
        {
            if (_Animator != null)
            {
                _Animator.SetTrigger(UIManager.OPEN_TRIGGER);
            }
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.WhooshUISlide,1f,1f,0.05f,false);

        }

        public void Close()
        {
            if (_Animator != null)
            {
                _Animator.SetTrigger(UIManager.CLOSE_TRIGGER);
            }else
            {
                AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.WhooshUISlide,1f,1f,0.05f,false);
                Destroy(gameObject);
            }
        }
    }
}
