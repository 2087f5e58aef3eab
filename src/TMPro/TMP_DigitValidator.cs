/*
 * Accepts only the characters '0' to '9' (codes 48 to 57), appending each one to the end of the
 * text and advancing pos by one.
 */
using UnityEngine;
using UnityEngine.Events;



namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if(ch < 48 || ch > 57)
            {
                return '\0';
            }

            text += ch;
            pos += 1;
            return ch;
        }
    }
}
