/*
 * Formats digits into the pattern (XXX) XXX-XXXX as they are typed, always appending at the end of
 * the text; a non-digit returns 0 and leaves text unchanged.
 */
using UnityEngine;
using TMPro;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function for US Phone Number
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9')
                return (char)0;

            // Only the iteration where i equals the current length appends, and it runs last, so
            // its pos wins over the values the earlier iterations wrote. Example: text "(55" has
            // length 3, so case 3 appends the digit plus ") ", giving "(555) " with pos 6.
            int length = text.Length;

            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length)
                            text += "(" + ch;
                        pos = 2;
                        break;

                    case 1:
                        if (i == length)
                            text += ch;
                        pos = 2;
                        break;

                    case 2:
                        if (i == length)
                            text += ch;
                        pos = 3;
                        break;

                    case 3:
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;

                    // Cases 4, 5 and 9 handle text that reached that length without its separator,
                    // adding the missing ") ", space or dash before the digit.
                    case 4:
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;

                    case 5:
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;

                    case 6:
                        if (i == length)
                            text += ch;
                        pos = 7;
                        break;

                    case 7:
                        if (i == length)
                            text += ch;
                        pos = 8;
                        break;

                    case 8:
                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        break;

                    case 9:
                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        break;

                    case 10:
                        if (i == length)
                            text += ch;
                        pos = 11;
                        break;

                    case 11:
                        if (i == length)
                            text += ch;
                        pos = 12;
                        break;

                    case 12:
                        if (i == length)
                            text += ch;
                        pos = 13;
                        break;

                    // At length 14 or more, no case matches the last iteration, so nothing is
                    // appended and pos is left at 14.
                    case 13:
                        if (i == length)
                            text += ch;
                        pos = 14;
                        break;
                }
            }
            return ch;
        }
    }
}
