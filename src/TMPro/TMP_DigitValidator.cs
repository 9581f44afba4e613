/*
 * Accepts only the characters '0' to '9' and appends each at the end of the text, advancing pos by
 * one. Any other character returns (char)0 and leaves text and pos unchanged.
 */
using UnityEngine;

namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0; 
        }
    }
}
