/*
 * Runs a horizontal swipe carousel over an ordered list of SwipingScreen menus. The current menu
 * sits in the display container, earlier menus in the left container and later ones in the right.
 * Dragging moves the current menu and its neighbours together; releasing past a threshold hands
 * the display to a neighbour, otherwise everything eases back to zero. The selector buttons built
 * in InitScreen and SwipingScreen.OnSwipe both lead into SwitchMenu, which reparents the menus and
 * starts the reset animation. While the menus move, top containers are scaled by how far the
 * current menu is off centre.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Com.BriroRex.Titan.Utils.Ease;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class SwipingMenu : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        [SerializeField]
        private List<SwipingScreen> _MenuScreens;

        [SerializeField]
        private float _ResetTime = 0.2f;

        [SerializeField]
        private float _dragDivisor = 2f;

        [SerializeField]
        private GameObject _SelectorButton;

        [SerializeField]
        [Header("Containers")]
        private GameObject _LeftContainer;

        [SerializeField]
        private GameObject _DisplayContainer;

        [SerializeField]
        private GameObject _RightContainer;

        [SerializeField]
        [Space]
        private GameObject _SelectorContainer;

        /// <summary>
        /// The menu in the display container. _LeftMenu and _RightMenu are its neighbours in
        /// _MenuScreens, and either is null at an end of the list.
        /// </summary>
        private SwipingScreen _CurrentMenu;
        private SwipingScreen _LeftMenu;
        private SwipingScreen _RightMenu;

        private Vector2 _StartDragPosition = Vector2.zero;
        private Vector2 _ScreenStartDragPosition = Vector2.zero;
        /// <summary>
        /// Canvas reference resolution of the current UIScreen, refreshed at each drag start. Its x
        /// is the unit for drag resistance, the switch threshold and top container scaling.
        /// </summary>
        private Vector2 _ReferenceResolution = Vector2.zero;

        private void Start()
        {
            InitScreen();
            SwipingScreen.OnSwipe.AddListener(SwitchMenu);
            _ReferenceResolution = UIManager.CurrentScreen.GetComponent<UIScreen>().ReferenceResolution;
        }

        void InitScreen()
        {
            // With an empty display container no current menu or neighbours are set here.
            if (_DisplayContainer.transform.childCount > 0)
            {
                _CurrentMenu = _DisplayContainer.transform.GetChild(0).GetComponent<SwipingScreen>();
                UpdateMenusReferences();
            }
            
            // Subscribes to the static event shared by all selector buttons.
            SelectorButton.onClick.AddListener(SwitchMenu);
            for (int i = 0; i < _MenuScreens.Count; i++)
            {
                SwipingScreen lScreen = _MenuScreens[i].GetComponent<SwipingScreen>();
                SelectorButton lButton = Instantiate(_SelectorButton, _SelectorContainer.transform).GetComponent<SelectorButton>();
                lButton.Icon = lScreen.SelectorIcon;
                lButton.Text = lScreen.Name;
                lButton.MenuScreen = lScreen.gameObject;
            }
        }

        private void UpdateMenusReferences()
        {
            // Example with three menus: index 0 gives no left menu and [1] as right; index 2 gives
            // [1] as left and no right. An index of -1, when the current menu is not in the list,
            // gives no left menu and [0] as right.
            int currentMenuIndex = _MenuScreens.IndexOf(_CurrentMenu);

            if (currentMenuIndex > 0)
                _LeftMenu = _MenuScreens[currentMenuIndex - 1];
            else
                _LeftMenu = null;

            if (currentMenuIndex < _MenuScreens.Count - 1)
                _RightMenu = _MenuScreens[currentMenuIndex + 1];
            else
                _RightMenu = null;
        }

        private void ReorganizeMenusParents()
        {
            int currentMenuIndex = _MenuScreens.IndexOf(_CurrentMenu);

            // Example with four menus and current index 2: menus 0 and 1 go to the left container
            // and menu 3 to the right.
            for (int i = 0; i < _MenuScreens.Count; i++)
            {
                if (i != currentMenuIndex)
                {
                    SwipingScreen lMenu = _MenuScreens[i];

                    if (i < currentMenuIndex)
                        lMenu.transform.SetParent(_LeftContainer.transform);
                    else
                        lMenu.transform.SetParent(_RightContainer.transform);
                }
            }
        }

        private void SwitchMenu(SwipingScreen pScreen)
        {
            // Only the old current menu is sent to the side opposite the new menu's origin;
            // ReorganizeMenusParents then reparents every other menu by index, which matters when
            // a selector jumps more than one place. Choosing the menu already shown moves it to
            // the left container and straight back to the display container.
            _CurrentMenu.transform.SetParent(pScreen.transform.parent.gameObject == _LeftContainer ? _RightContainer.transform : _LeftContainer.transform);
            pScreen.transform.SetParent(_DisplayContainer.transform);
            _CurrentMenu = pScreen;
            // Neighbours must be updated before ResetPositions, because the coroutine runs up to
            // its first yield at once and moves whichever menus are referenced then.
            UpdateMenusReferences();
            // SetParent keeps world positions, so the new menu starts where it was on screen and
            // is eased to local zero in the display container.
            ResetPositions();
            ReorganizeMenusParents();
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.WhooshUISlide,1f,1f,0.05f,false);
        }

        /// <summary>
        /// Overload used by the GameObject events of SelectorButton and SwipingScreen; the object
        /// must carry a SwipingScreen.
        /// </summary>
        private void SwitchMenu(GameObject pScreen)
        {
            SwitchMenu(pScreen.GetComponent<SwipingScreen>());
        }

        public void OnBeginDrag(PointerEventData pData)
        {
            // OnDrag offsets from these recorded start positions rather than adding up per-frame
            // deltas.
            _StartDragPosition = pData.position;
            _ScreenStartDragPosition = _CurrentMenu.transform.localPosition;
            _ReferenceResolution = UIManager.CurrentScreen.GetComponent<UIScreen>().ReferenceResolution;
        }

        public void OnDrag(PointerEventData pData)
        {
            Vector2 lScreenNewPos = _CurrentMenu.transform.localPosition;
            float lMult = 1;

            // Resisted only when dragging toward a side that has no menu.
            if ((pData.position.x > _StartDragPosition.x && _LeftMenu == null) || (pData.position.x < _StartDragPosition.x && _RightMenu == null))
                lMult = 1f - Mathf.Abs(pData.position.x - _StartDragPosition.x)/(_ReferenceResolution.x * 2f);
            
            // Example with reference width 1080 and no left menu: a 540 px drag to the right gives
            // lMult = 1 - 540/2160 = 0.75, so the menu moves 405 px.
            lScreenNewPos.x = _ScreenStartDragPosition.x + (pData.position.x - _StartDragPosition.x) * lMult;
            SetMenusPositions(lScreenNewPos);

            // Top containers are rescaled only for unresisted drags, so pulling against an end of
            // the list leaves their scale unchanged.
            if (lMult >= 1)
                UpdateTopContainers();
        }

        public void OnEndDrag(PointerEventData pData)
        {
            // With the default divisor 2 and width 1080, the menu must end more than 540 from
            // centre to switch; at or below that it eases back.
            if (Mathf.Abs(_CurrentMenu.transform.localPosition.x) <= (_ReferenceResolution.x)/_dragDivisor)
            {
                ResetPositions();
                return;
            }

            // A negative x means the menu was dragged left, which reveals the right neighbour.
            if (_CurrentMenu.transform.localPosition.x < 0)
            {
                if (_RightMenu != null)
                    SwitchMenu(_RightMenu);
                else
                    ResetPositions();
            }
            else{
                if (_LeftMenu != null)
                    SwitchMenu(_LeftMenu);
                else
                    ResetPositions();
            }
        }

        private void ResetPositions()
        {
            // Stopping first leaves a single reset coroutine moving the menus.
            StopAllCoroutines();
            StartCoroutine(SmoothReset());
        }

        /// <summary>
        /// Eases the current menu and its neighbours from their start position to zero over
        /// _ResetTime, rescaling the top containers each frame.
        /// </summary>
        private IEnumerator SmoothReset()
        {
            Vector2 lStartPosition = _CurrentMenu.transform.localPosition;
            float lTime = 0;

            while (lTime <= _ResetTime)
            {
                float lMult = EasingTools.EaseOutCubic(lTime / _ResetTime);
                SetMenusPositions(lStartPosition - (lStartPosition * lMult));
                lTime += Time.deltaTime;
                UpdateTopContainers();
                yield return null;
            }

            // The loop can end before the eased factor reaches 1, so every menu, including those
            // that are not neighbours, is set to exactly zero.
            foreach (SwipingScreen lMenu in _MenuScreens)
                lMenu.transform.localPosition = Vector2.zero;
        }

        private void UpdateTopContainers()
        {
            // Example with width 1080 and x = -270: lDif is 0.25, so the current top container
            // scales to 0.75 and each neighbour's to 0.25.
            float lDif = Mathf.Abs(_CurrentMenu.transform.localPosition.x) / _ReferenceResolution.x;

            _CurrentMenu.TopContainer.transform.localScale = Vector3.one * (1f - lDif);
            if (_LeftMenu != null)
                _LeftMenu.TopContainer.transform.localScale = Vector3.one * lDif;
            if (_RightMenu != null)
                _RightMenu.TopContainer.transform.localScale = Vector3.one * lDif;
        }

        /// <summary>
        /// Each neighbour gets the same local position as the current menu within its own
        /// container, so all of them move in step.
        /// </summary>
        private void SetMenusPositions(Vector2 pNewPosition)
        {
            _CurrentMenu.transform.localPosition = pNewPosition;
            if (_RightMenu != null)
                _RightMenu.transform.localPosition = pNewPosition;
            if (_LeftMenu != null)
                _LeftMenu.transform.localPosition = pNewPosition;
        }
        private void OnDestroy()
        {
            // RemoveAllListeners clears every subscriber of the static selector event, not only
            // this menu's.
            SelectorButton.onClick.RemoveAllListeners();
            SwipingScreen.OnSwipe.RemoveListener(SwitchMenu);
        }
    }
}
