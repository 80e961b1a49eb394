/*
 * Accepts only digits and builds the text as a bracketed phone number, adding brackets, a space
 * and a dash as digits arrive and moving pos past them. The current text length picks the format
 * step, so ten digits typed into empty text give (555) 555-5555.
 */
using System;
using TMPro;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator 
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            
            // A non-digit returns the null character and leaves text and pos untouched.
            if (ch < '0' || ch > '9') return (char)0;
            
            int length = text.Length;

            // Runs every case from 0 up to the current length, but only the case equal to the
            // length appends. Each case overwrites pos, so the case reached last sets it.
            for (int i = 0; i <= length; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length)
                        {
                            text += "(" + ch;
                        }
                        pos = 2;
                        break;

                    case 1:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 2;
                        break;

                    case 2:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 3;
                        break;

                    case 3:
                        if (i == length)
                        {
                            // The third area digit closes the bracket and adds a space: (55
                            // becomes (555) plus a space, with length 6 and pos 6.
                            text += ch + ") ";
                        }
                        pos = 6;
                        break;

                    case 4:
                        if (i == length)
                        {
                            // Cases 1, 4, 5 and 9 handle lengths that stop before a separator;
                            // here a text of length 4 gets the bracket and space before the digit.
                            text += ") " + ch;
                        }
                        pos = 7;
                        break;

                    case 5:
                        if (i == length)
                        {
                            text += " " + ch;
                        }
                        pos = 7;
                        break;

                    case 6:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 7;
                        break;

                    case 7:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 8;
                        break;

                    case 8:
                        if (i == length)
                        {
                            // A dash follows the third local digit, taking the length from 8 to
                            // 10.
                            text += ch + "-";
                        }
                        pos = 10;
                        break;

                    case 9:
                        if (i == length)
                        {
                            text += "-" + ch;
                        }
                        pos = 11;
                        break;

                    case 10:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 11;
                        break;
                        
                    case 11:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 12;
                        break;
                    
                    case 12:
                        if (i == length)
                        {
                            text += ch;
                        }
                        pos = 13;
                        break;

                    case 13:
                        if (i == length)
                        {
                            text += ch;
                        }
                        // The last digit brings the length to 14. After that no case appends, pos
                        // stays 14 and the digit is still returned.
                        pos = 14;
                        break;
                }
            }
            
            return ch;
        }

    }
}
