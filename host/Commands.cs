using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.Host
{
    /// <summary>
    /// The player's typed commands, one a line; each returns its answer.
    /// </summary>
    public static class Commands
    {
        #region Methods

        public static string Execute(string pLine)
        {
            string[] lWords = pLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (lWords.Length == 0) return null;
            string lRest = pLine.Trim().Substring(lWords[0].Length).Trim();
            switch (lWords[0])
            {
                case "wait":
                    Game.Run(Number(lWords, 1));
                    return "waited " + lWords[1] + " s";
                case "show":
                    return Show();
                case "until":
                    return Until(lWords);
                case "click":
                    return Click(lRest);
                case "swipe":
                    return Swipe(lWords[1], Number(lWords, 2));
                case "drag":
                    return Drag(new Vector2(Number(lWords, 1), Number(lWords, 2)), new Vector2(Number(lWords, 3), Number(lWords, 4)));
                case "set":
                    return SetValue(lWords[1], Number(lWords, 2));
                case "quit":
                    Game.Quit();
                    return "bye";
                default:
                    return "unknown command: " + lWords[0];
            }
        }

        /// <summary>Runs frames until TEXT shows (what `show` prints), for at most S seconds of game time.</summary>
        private static string Until(string[] pWords)
        {
            bool lTimed = pWords.Length > 2 && float.TryParse(pWords[pWords.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
            string lText = string.Join(" ", pWords.Skip(1).Take(pWords.Length - (lTimed ? 2 : 1)));
            float lSeconds = lTimed ? Number(pWords, pWords.Length - 1) : 600f;
            int lFrame = 0;
            Game.Run(lSeconds, () => lFrame++ % 6 == 0 && Show().Contains(lText));
            return Show().Contains(lText) ? "found " + lText : "timeout";
        }

        private static float Number(string[] pWords, int pIndex) => float.Parse(pWords[pIndex], CultureInfo.InvariantCulture);

        /// <summary>
        /// The first active object called pName, depth first through the roots; else the first
        /// button whose label reads pName.
        /// </summary>
        public static GameObject Find(string pName)
        {
            return Find(o => o.name == pName) ?? Find(o => o.GetComponent<Button>() != null && o.GetComponentsInChildren<Text>().Any(t => t.text == pName));
        }

        private static GameObject Find(Func<GameObject, bool> pMatch)
        {
            foreach (GameObject lRoot in EngineLoop.Roots.ToArray())
            {
                GameObject lFound = Find(lRoot, pMatch);
                if (lFound != null) return lFound;
            }
            return null;
        }

        private static GameObject Find(GameObject pObject, Func<GameObject, bool> pMatch)
        {
            if (!pObject.activeInHierarchy) return null;
            if (pMatch(pObject)) return pObject;
            foreach (Transform lChild in pObject.transform)
            {
                GameObject lFound = Find(lChild.gameObject, pMatch);
                if (lFound != null) return lFound;
            }
            return null;
        }

        /// <summary>Begin-drag, a drag of pDelta pixels over a few frames, end-drag on the object's handlers.</summary>
        private static string Swipe(string pName, float pDelta)
        {
            GameObject lObject = Find(pName);
            if (lObject == null) return "no active object called " + pName;
            Vector2 lStart = new Vector2(Screen.width / 2f, Screen.height / 2f);
            PointerEventData lData = new PointerEventData(null) { position = lStart };
            foreach (IBeginDragHandler lHandler in lObject.GetComponents<IBeginDragHandler>()) lHandler.OnBeginDrag(lData);
            const int STEPS = 5;
            for (int i = 1; i <= STEPS; i++)
            {
                lData.position = lStart + new Vector2(pDelta * i / STEPS, 0f);
                foreach (IDragHandler lHandler in lObject.GetComponents<IDragHandler>()) lHandler.OnDrag(lData);
                Game.Run(Game.FRAME);
            }
            foreach (IEndDragHandler lHandler in lObject.GetComponents<IEndDragHandler>()) lHandler.OnEndDrag(lData);
            return "swiped " + pName;
        }

        /// <summary>Touches the screen at pFrom, moves to pTo over a few frames, releases.</summary>
        public static string Drag(Vector2 pFrom, Vector2 pTo)
        {
            const int STEPS = 10;
            for (int i = 0; i <= STEPS; i++)
            {
                Input.SetPointer(pFrom + (pTo - pFrom) * ((float)i / STEPS), true);
                Game.Run(Game.FRAME);
            }
            Input.SetPointer(pTo, false);
            Game.Run(Game.FRAME);
            return "dragged";
        }

        /// <summary>Moves a slider or picks a dropdown entry, as a player would.</summary>
        private static string SetValue(string pName, float pValue)
        {
            GameObject lObject = Find(pName);
            if (lObject == null) return "no active object called " + pName;
            if (lObject.TryGetComponent(out Slider lSlider)) lSlider.value = pValue;
            else if (lObject.TryGetComponent(out TMP_Dropdown lDropdown)) lDropdown.value = (int)pValue;
            else return pName + " has no slider or dropdown";
            return "set " + pName + " to " + pValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Its button; else a tap on its collider; else its pointer-down and pointer-up handlers. A tap lasts a frame.</summary>
        private static string Click(string pName)
        {
            GameObject lObject = Find(pName);
            if (lObject == null) return "no active object called " + pName;
            Button lButton = lObject.GetComponent<Button>();
            if (lButton != null)
            {
                if (!lButton.interactable) return pName + " is not interactable";
                lButton.Press();
                Game.Run(Game.FRAME);
            }
            else if (lObject.GetComponent<Collider>() != null && Camera.main != null)
            {
                Vector2 lPoint = ScreenPoint(lObject);
                Input.SetPointer(lPoint, true);
                Game.Run(Game.FRAME);
                Input.SetPointer(lPoint, false);
                Game.Run(Game.FRAME);
            }
            else
            {
                // As Unity's event system does, only active and enabled handlers get the events.
                PointerEventData lData = new PointerEventData(null) { position = ScreenPoint(lObject) };
                foreach (IPointerDownHandler lHandler in lObject.GetComponents<IPointerDownHandler>())
                    if (((Behaviour)lHandler).isActiveAndEnabled) lHandler.OnPointerDown(lData);
                foreach (IPointerUpHandler lHandler in lObject.GetComponents<IPointerUpHandler>())
                    if (((Behaviour)lHandler).isActiveAndEnabled) lHandler.OnPointerUp(lData);
                Game.Run(Game.FRAME);
            }
            return "clicked " + pName;
        }

        /// <summary>Where the object is on the screen: its collider's centre, else its position.</summary>
        public static Vector2 ScreenPoint(GameObject pObject)
        {
            Collider lCollider = pObject.GetComponent<Collider>();
            if (Camera.main == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
            return Camera.main.WorldToScreenPoint(lCollider != null ? lCollider.bounds.center : pObject.transform.position);
        }

        /// <summary>What a player can point at on the board: tappable objects, cards and slots.</summary>
        private static bool OnBoard(GameObject pObject) =>
            pObject.GetComponent<Collider>() is Collider c && c.enabled || pObject.GetComponent<PlayerScripts.Card>() != null || pObject.GetComponent<LevelManager.Slot>() != null;

        #endregion

        #region Show

        /// <summary>The scene's name, then every active object with what a player sees on it.</summary>
        public static string Show()
        {
            StringBuilder lText = new StringBuilder("scene " + Game.SceneName);
            foreach (GameObject lRoot in EngineLoop.Roots.ToArray()) Show(lRoot, 0, lText);
            return lText.ToString();
        }

        private static void Show(GameObject pObject, int pDepth, StringBuilder pText)
        {
            if (!pObject.activeInHierarchy || pObject.name.StartsWith("[")) return;
            pText.Append('\n').Append(' ', pDepth * 2).Append(pObject.name);
            foreach (string lPart in Describe(pObject)) pText.Append("  ").Append(lPart);
            foreach (Transform lChild in pObject.transform) Show(lChild.gameObject, pDepth + 1, pText);
        }

        private static IEnumerable<string> Describe(GameObject pObject)
        {
            foreach (Component lComponent in pObject.GetComponents<Component>())
            {
                switch (lComponent)
                {
                    case TMP_Text lText:
                        yield return "\"" + new string(lText.text.Take(Math.Max(0, lText.maxVisibleCharacters)).ToArray()) + "\"";
                        break;
                    case Text lText:
                        yield return "\"" + lText.text + "\"";
                        break;
                    case Image lImage:
                        if (lImage.sprite != null) yield return "image " + lImage.sprite.name;
                        if (lImage.fillAmount < 1f) yield return "fill " + lImage.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
                        if (lImage.color.a < 1f) yield return "alpha " + lImage.color.a.ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case SpriteRenderer lSprite:
                        if (lSprite.sprite != null) yield return "sprite " + lSprite.sprite.name;
                        break;
                    case Button lButton:
                        yield return lButton.interactable ? "[button]" : "[button, disabled]";
                        break;
                    case Slider lSlider:
                        yield return "slider " + lSlider.value.ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case Scrollbar lScrollbar:
                        yield return "scrollbar " + lScrollbar.value.ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case TMP_Dropdown lDropdown:
                        yield return "dropdown " + lDropdown.value;
                        break;
                    case CanvasGroup lGroup:
                        if (lGroup.alpha < 1f) yield return "alpha " + lGroup.alpha.ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case Animator lAnimator:
                        if (lAnimator.currentStateName != null) yield return "state " + lAnimator.currentStateName;
                        break;
                }
            }
            if (Camera.main != null && OnBoard(pObject))
            {
                Vector2 lPoint = ScreenPoint(pObject);
                yield return "at " + lPoint.x.ToString("0", CultureInfo.InvariantCulture) + " " + lPoint.y.ToString("0", CultureInfo.InvariantCulture);
            }
        }

        #endregion
    }
}
