/*
 * Formats digits typed into an input field as a phone number of the form (ddd) ddd-dddd and
 * rejects any other character. Only the current length of the text decides what is appended and
 * where the caret goes. The characters already present are never checked, so the text is taken to
 * follow that pattern already.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            //If the character is not a number, return as invalid
            if(ch < 48 || ch > 57)
            {
                return '\0';
            }

            //get the length of the text
            //textLength is put into the for loop, i is a counter.
            //When comparing the length of text with the counter (i), it should match when text is empty
            for(int textLength = text.Length, i = 0; i < textLength + 1; i++)
            {
                // Each pass sets pos, but the text changes only on the pass where i equals the old
                // length. That is also the last pass, so the case matching the old length alone
                // decides the result.
                switch (i)
                {
                    // For empty text, typing 5 gives "(5" with the caret at 2.
                    case 0:
                        if(i == textLength)
                        {
                            text += "(" + ch;
                        }
                        pos = 2;
                        break;
                    case 1:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 2;
                        break;
                    case 2:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 3;
                        break;
                    // At length 3, e.g. "(555", the digit plus ") " gives "(555) " with the caret
                    // at 6, just past the space.
                    case 3:
                        if (i == textLength)
                        {
                            text += ch + ") ";
                        }
                        pos = 6;
                        break;
                    // Typing from empty never stops at lengths 1, 4, 5 or 9. These cases put back
                    // the missing separator, so "(555" plus 1 becomes "(555) 1" with the caret at
                    // 7.
                    case 4:
                        if (i == textLength)
                        {
                            text += ") " + ch;
                        }
                        pos = 7;
                        break;
                    case 5:
                        if (i == textLength)
                        {
                            text += " " + ch;
                        }
                        pos = 7;
                        break;
                    case 6:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 7;
                        break;
                    case 7:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 8;
                        break;
                    case 8:
                        if (i == textLength)
                        {
                            // At length 8 the dash is added straight after the digit, e.g. "(555)
                            // 555-", and the caret jumps to 10.
                            text += ch + "-";
                        }
                        pos = 10;
                        break;
                    case 9:
                        if (i == textLength)
                        {
                            text += "-" + ch;
                        }
                        pos = 11;
                        break;
                    case 10:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 11;
                        break;
                    case 11:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 12;
                        break;
                    case 12:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 13;
                        break;
                    // At 13 characters the next digit completes "(555) 555-5555". For longer text
                    // no case appends, and pos stays 14.
                    case 13:
                        if (i == textLength)
                        {
                            text += ch;
                        }
                        pos = 14;
                        break;
                }
            }
            // The accepted digit is returned even when nothing was appended.
            return ch;
        }
    }
}
