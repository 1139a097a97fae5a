using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Splits one CSV line into fields with a table-driven state machine; on a malformed line the
    /// error state clears the list.
    /// </summary>
    public static class CSVParser
    {
        public static string[] Parse(string strInputString)
        {
            #region Declarations

            // *** For FSM Definition Table
            // *** Rows => States
            // *** Columns => Input chars

            //State Description
            //000     => State 0 => Start
            //001     => State 1 => Inside Quote
            //002     => State 2 => Inside Normal text without comma
            //003     => State 3 => Maybe End of single or double quote. In both cases element ends when the quote is immediately followed by comma
            //004     => State 4 => Inside Normal text with comma, This state is reached when anywhere inside non-quoted string a comma comes.
            //005     => State 5 => Create Normal Element without ending Quote. At this state add the strElement.ToString() into the element collections
            //006     => State 6 => Error State
            //007     => State 7 => Create Normal Element with ending Quote (Moves back to State 5 i.e Create Element) 
            //008     => State 8 => Create Quote Element with ending quote (Moves back to State 0 i.e Start)

            // *** Different types of Input Characters

            // *** 000 - "     => Quote
            // *** 001 - ,     => Comma
            // *** 002 - ?     => Any Other

            #endregion Declarations

            int I = 0, N;

            // The builder is replaced after each field, so it is passed by ref to PerformAction.
            StringBuilder strElem = new StringBuilder();
            List<string> alParsedCsv = new List<string>();

            //*** Initializing Loop Counters
            N = strInputString.Length;
            strElem = strElem.Append("");
            int intCurrState = 0;

            //*** FSM Transition Table
            //*** Initialize the (9 * 4) FSM Table
            int[][] FSMTable = new int[][]
            {
                //State Transitioning Matrix
                //                         Quote, Comma,  Else, EOF       ---> Input Chars
                new int[] {2, 0, 1, 5},     //000  ---> State 0 --> Start
                new int[] {6, 0, 1, 5},     //001  ---> State 1 --> Inside Quote
                new int[] {4, 3, 3, 6},     //002  ---> State 2 --> Inside Normal text without comma
                new int[] {4, 3, 3, 6},     //003  ---> State 3 --> Maybe End of Quoted Element / Quote in NonQuoted String
                new int[] {2, 8, 6, 7},     //004  ---> State 4 --> Inside Normal text with comma
                new int[] {5, 5, 5, 5},     //005  ---> State 5 --> Create Normal Element without ending Quote
                new int[] {6, 6, 6, 6},     //006  ---> State 6 --> Error State
                new int[] {5, 5, 5, 5},     //007  ---> State 7 --> Create Normal Element with ending Quote
                new int[] {0, 0, 0, 0}      //008  ---> State 8 --> Create Quote Element
            };

            //*** Start Processing.
            //*** I points to the current character for operation           
            for (I = 0; I < N; I++)
            {
                // intCurrState is in the range of 0-8
                // GetInputID returns int in the range of 0-2
                intCurrState = FSMTable[intCurrState][GetInputID(strInputString[I])];

                PerformAction(ref intCurrState, strInputString[I], ref strElem, ref alParsedCsv);
            }

            // *** Getting Current State
            intCurrState = FSMTable[intCurrState][3];
            PerformAction(ref intCurrState, '\0', ref strElem, ref alParsedCsv);


            // *** Parsing Completed
            return alParsedCsv.ToArray();
        }
       
        private static int GetInputID(char chrInput)
        {
            if (chrInput == '"')
                return 0;
            else if (chrInput == ',')
                return 1;
            else
                return 2;
        }
        
        private static void PerformAction(ref int intCurrState, char chrInputChar, ref StringBuilder strElem, ref List<string> alParsedCsv)
        {
            string strTemp = null;

            // The state can be changed here, so actions 7 and 8 move the machine on to state 5 or
            // 0.
            switch (intCurrState)
            {
                // State 0 follows a plain comma: the field built so far is emitted and a new one
                // started.
                case 0: // 000 ---> Start State

                    // *** Change strElem from StringBulder to String
                    strTemp = strElem.ToString();

                    // *** Add to ParsedCSV ArrayList
                    alParsedCsv.Add(strTemp);

                    // *** Reset strElem

                    strElem = new StringBuilder();

                    break;

                case 1: // 001 ---> Inside Quote
                case 3: // 003 ---> Maybe End of quoted Element / Quote in QuotedString
                case 4: // 004 ---> Inside Normal text with comma

                    // *** Add the character to the String Buffer
                    strElem.Append(chrInputChar);

                    // *** Do Nothing
                    break;
                
                // Emits the field but keeps the builder, so any later text is added to the same
                // buffer.
                case 5:  // 005 Normal Element without ending Quote
                    
                    // *** Change strElem from StringBulder to String
                    strTemp = strElem.ToString();

                    // *** Add to ParsedCSV List
                    alParsedCsv.Add(strTemp);

                    break;

                case 6: // 006 Error
                    // *** Clear off the ParsedCSV ArrayList

                    alParsedCsv.Clear();

                    break;

                // The closing quote was appended as a character, so it is removed before the field
                // is emitted.
                case 7: // 007 Create Normal Element with ending quote

                    // *** Remove the ending quote character
                    strElem.Remove(strElem.Length - 1, 1);

                    // *** Change strElem from StringBulder to String
                    strTemp = strElem.ToString();

                    // *** Add to ParsedCSV ArrayList
                    alParsedCsv.Add(strTemp);

                    // *** Reset strElem
                    strElem = new StringBuilder();

                    // *** Change the current state to "5"
                    // *** i.e. Create Normal Element
                    intCurrState = 5;

                    break;

                case 8: // 008 Create Quote Element

                    // *** Remove the ending Quote Char
                    strElem.Remove(strElem.Length - 1, 1);

                    // *** Change strElem from StringBulder to String
                    strTemp = strElem.ToString();

                    // *** Add to ParsedCSV ArrayList
                    alParsedCsv.Add(strTemp);

                    // *** Reset strElem
                    strElem = new StringBuilder();

                    // *** Change the current state to "0"
                    // *** i.e. Start State
                    intCurrState = 0;

                    break;
            }
        }
    }
}
