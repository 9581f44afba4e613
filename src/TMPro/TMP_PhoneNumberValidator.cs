/*
 * Builds a "(ddd) ddd-dddd" phone number one digit at a time. Non-digits are rejected with
 * (char)0. Each accepted digit is appended along with whatever bracket, space or dash belongs at
 * the current text length, and pos is moved past it. Example: typing ten 5s into empty text gives
 * "(555) 555-5555", and pos ends at 14.
 */
using UnityEngine;


#pragma warning disable 0105
namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Validate new char
            if (ch < '0' || ch > '9')
                return (char)0;

            // The switch is chosen by this original length. Text appended inside the loop does not
            // change it.
            int length = text.Length;

            // Valid char, allow for custom phone number formatting
            // Redundancy with desire to expand and customize validator for unique formatting. 
            for (int l = 0; l < length + 1; l++)
            {
                // Every case below the current length still runs and overwrites pos. Only the case
                // where l equals length appends text, so the last case reached sets the final
                // caret.
                switch (l)
                {
                    // From empty text the first digit becomes "(d", with pos 2.
                    case 0:
                        if (l == length) text = "(" + ch;
                        pos = 2;
                        continue;
                    case 1:
                        if (l == length) text += ch;
                        pos = 2;
                        continue;
                    case 2:
                        if (l == length) text += ch;
                        pos = 3;
                        continue;
                    case 3:
                        // The third digit closes the area code. "(55" plus '5' becomes "(555) ",
                        // and pos jumps to 6, past the space.
                        if (l == length) text += ch + ") ";
                        pos = 6;
                        continue;
                    case 4:
                        // Cases 4, 5 and 9 cover text that stops just before a separator. Example:
                        // "(555" becomes "(555) d".
                        if (l == length) text += ") " + ch;
                        pos = 7;
                        continue;
                    case 5:
                        if (l == length) text += " " + ch;
                        pos = 7;
                        continue;
                    case 6:
                        if (l == length) text += ch;
                        pos = 7;
                        continue;
                    case 7:
                        if (l == length) text += ch;
                        pos = 8;
                        continue;
                    case 8:
                        // After the sixth digit the dash is added: "(555) 55" becomes "(555)
                        // 555-", with pos 10.
                        if (l == length) text += ch + "-";
                        pos = 10;
                        continue;
                    case 9:
                        if (l == length) text += "-" + ch;
                        pos = 11;
                        continue;
                    case 10:
                        if (l == length) text += ch;
                        pos = 11;
                        continue;
                    case 11:
                        if (l == length) text += ch;
                        pos = 12;
                        continue;
                    case 12:
                        if (l == length) text += ch;
                        pos = 13;
                        continue;
                    case 13:
                        if (l == length) text += ch;
                        pos = 14;
                        // Lengths of 14 or more match no case, so nothing is appended.
                        continue;
                }
            }

            return ch;
        }
    }
}
