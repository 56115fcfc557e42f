// Stand-in for TextMeshPro: texts with a colour and a count of visible characters, the dropdown and
// the input validator base class.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] int m_maxVisibleCharacters = 99999;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [SerializeField] int m_Value;
        public int value { get => m_Value; set => m_Value = value; }
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
