/*
 * Turns one typed command line into a byte array: ParseCmd strips whitespace, zeroes the array and
 * routes text containing a dot to ConfigCmd and anything else to SystemCmd. A configuration
 * command is split at its first ':' or '=' into a dotted left part of up to three
 * keyword-plus-number words, which ParseLeftPart turns into indices, and a right part that
 * ParseRightPart encodes as a value, string, condition or logic expression into the bytes from
 * position 6 on. ConfigCmd then shifts several fields between 1-based and 0-based numbering.
 * Static tables keep PWM timer settings, PWM function choices and defined-condition flags between
 * calls, so a frequency must be set before a duty cycle, and a condition before any logic that
 * names it. Every failure prints a message through Messages and returns false, and the array may
 * then be partly filled.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MP8036multi
    {
        class CmdLine
        {
            /// <summary>
            /// The index constants name positions in the command array: the even positions 0, 2 and
            /// 4 get keyword indices from ParseLeftPart, and positions 1, 3 and 5 mostly get the
            /// numbers typed after those keywords. From position 6 on, the value encoders reuse the
            /// same bytes in layouts that depend on the property being set, so one position can
            /// mean different things in different commands.
            /// </summary>
            const byte NumOfLeftPartWordsMAX = 3;
            const byte NumOfDigitsInParamMAX = 2;
            const byte TypeOfLineIndex = 0;
            const byte NumOfLineIndex = 1;
            const byte TypeOfPropertyIndex = 2;
            const byte NumOfPropertyIndex = 3;
            const byte NumOfModePropertyIndex = 4;
            const byte NumOfConditionIndex = 5;
            const byte ModePropertyDataIndex = 6;
            const byte LineNumInConditionIndex = 7;
            const byte ConditionOperatorIndex = 8;
            const byte ConditionDataIndex = 9;
            const byte LinePropertyFlag = 0;
            const byte ModePropertyFlag = 1;
            const byte TimePropDataLength = 4;
            const byte Language = ConstValues.RUS;
            /// <summary>
            /// Rows are line type indices 0..6 and columns are the lowest and highest line number
            /// that IsParamNumCorrect accepts at position 1; type 5 accepts 1..7 and type 6 accepts
            /// only 1. ParseConditionLeftPart reuses the rows with a condition type in place of the
            /// line type.
            /// </summary>
            static sbyte[,] LineNumMINsMAXs = new sbyte[7, 2] { { 1, 4 }, { 1, 4 }, { 1, 4 }, { 1, 4 }, { 1, 4 }, { 1, 7 }, { 1, 1 } };
            /// <summary>
            /// Allowed property numbers per line type. Rows 5 and 6 hold -1..-1, and numbers parsed
            /// from trailing digits are never negative, so those two types accept no property
            /// number at all.
            /// </summary>
            static sbyte[,] TypeOfPropMINsMAXs = new sbyte[7, 2] { { 1, 8 }, { 1, 8 }, { 1, 8 }, { 0, 1 }, { 0, 1 }, { -1, -1 }, { -1, -1 } };
            /// <summary>
            /// Multipliers indexed by units row and units index. SetPropertyValue picks the row
            /// (the mode property number, or 0 for line types 5 and 6), and GetUnitsIndex picks the
            /// column. For example, row 4 with units index 2 gives 60000, so a value of 2 becomes
            /// 120000. A 0 entry turns any value into 0.
            /// </summary>
            static double[,] MeasUnitsCast = new double[6, 5] { { 1, 60, 3600, 0, 0 }, { 1, 1000, 1000000, 0.001, 0 }, { 0, 0.000001, 0.000001, 0.001, 1 }, { 0, 0.000001, 0.000001, 0.001, 1 }, { 1000, 1, 60000, 3600000, 0 }, { 1000, 1, 60000, 3600000, 0 } };
            /// <summary>
            /// Value range per line property index 0..4, checked in SetValueWithoutUnits: index 0
            /// allows 1..8, indices 1 and 2 allow 0..4095, and indices 3 and 4 allow 0..24.
            /// </summary>
            static double[,] NumValuesMINsMAXs = new double[5, 2] { { 1, 8 }, { 0, 4095 }, { 0, 4095 }, { 0, 24 }, { 0, 24 } };
            /// <summary>
            /// Ranges for the parts of a time (first row 0..23, second row 0..59) and of a date
            /// (1..31, 1..12, 0..99), used part by part in SetTimeDateConditionValue.
            /// </summary>
            static byte[,] TimeMINsMAXs = new byte[2, 2] { { 0, 23 }, { 0, 59 } };
            static byte[,] DateMINsMAXs = new byte[3, 2] { { 1, 31 }, { 1, 12 }, { 0, 99 } };
            /// <summary>
            /// The three PWM tables are indexed [line number - 1, channel number - 1] from the raw
            /// 1-based numbers and keep their contents for the life of the process. A period of 0
            /// means no frequency has been set for that channel yet.
            /// </summary>
            static double[,] PWMPeriods = new double[4, 8];
            /// <summary>
            /// The counter value chosen by SetFREQUENCYPropertyValue, which
            /// SetDUTYCYCLEPropertyValue later scales by a percentage.
            /// </summary>
            static UInt16[,] PWMArrValues = new UInt16[4, 8];
            /// <summary>
            /// The function value index stored by ParseCharValue for a type-2 line. ParseLeftPart
            /// reads it later to decide which mode keyword table applies.
            /// </summary>
            static byte[,] PWMFunctions = new byte[4, 8];
            /// <summary>
            /// Set in ParseLeftPart when a channel's stored function is 2, and cleared by ConfigCmd
            /// after it restores line type 2. ConfigCmd also resets it at the start of each
            /// command.
            /// </summary>
            static bool PWM_FLAG = false;
            /// <summary>
            /// Indexed [line type, line - 1, mode - 1, condition - 1] from the raw numbers.
            /// ParseCondition sets an entry once a condition has been parsed, and ParseLogic
            /// refuses any condition whose entry is still false.
            /// </summary>
            static bool[, , ,] InsOUTsModesConditions = new bool[3, 4, 8, 16];

            /// <summary>
            /// Returns true when the command was fully encoded into CmdArray. The array is cleared
            /// first because later steps leave unused positions untouched and SetDAYSConditionValue
            /// adds bits onto the existing byte.
            /// </summary>
            public static bool ParseCmd(string InputCmd, byte[] CmdArray)
            {
                StringBuilder InputCmdLine = new StringBuilder(InputCmd);
                // All whitespace is dropped before any parsing, so "a . b = 1" and "a.b=1" parse
                // alike, and string values reach ParseString with their spaces removed.
                RemoveWhiteSpaces(InputCmdLine);

                for (int i = 0; i < CmdArray.Length; i++)
                {
                    CmdArray[i] = 0;
                }

                // Any dot anywhere routes to the configuration parser, so a system command is only
                // recognized in text that has no dot.
                if (InputCmdLine.ToString().IndexOf(".") != -1)
                    return ConfigCmd(InputCmdLine, CmdArray);
                else
                    return SystemCmd(InputCmdLine, CmdArray);

            }
            /// <summary>
            /// Returns the position of the first exact match, or -1 when no element matches.
            /// </summary>
            static int GetIndexOf(string[] StringArray, string SWord)
            {
                for (int i = 0; i < StringArray.Length; i++)
                {
                    if (StringArray[i] == SWord)
                        return i;
                }
                return -1;
            }
            /// <summary>
            /// Searches only the one row StringArrayIndex of a 2-D keyword table and returns the
            /// column of the first match, or -1.
            /// </summary>
            static int GetIndexOf(string[,] StringArray, byte StringArrayIndex, string SWord)
            {
                for (int i = 0; i < StringArray.GetLength(1); i++)
                {
                    if (StringArray[StringArrayIndex, i] == SWord)
                        return i;
                }
                return -1;
            }
            /// <summary>
            /// The index advances only when nothing was removed, so runs of adjacent whitespace
            /// characters are all deleted.
            /// </summary>
            public static void RemoveWhiteSpaces(StringBuilder InputString)
            {
                int i = 0;
                while (i < InputString.Length)
                {
                    if (Char.IsWhiteSpace(InputString[i]))
                        InputString.Remove(i, 1);
                    else i++;
                }
            }
            private static bool SystemCmd(StringBuilder InputCmdLine, byte[] InArray)
            {
                string[] SWords = KeyWords.GetSystemCommands(Language);
                byte resSW = 0xFF;
                // Keywords are tried in table order, and the first one the line starts with wins;
                // if one keyword is a prefix of another, the one listed first takes the match.
                for (byte i = 0; i < SWords.Length; i++)
                {
                    if (InputCmdLine.ToString().IndexOf(SWords[i]) == 0)
                    {
                        resSW = i;
                        break;
                    }
                }
                if (resSW != 0xFF)
                {
                    // The rest of the line after the keyword is what the reset, time and date
                    // handlers validate; the time and date handlers reject any leftover text.
                    string InputCmdLineWOSysCmd = InputCmdLine.ToString().Substring(SWords[resSW].Length);
                    switch (resSW)
                    {
                        // Exit succeeds without writing anything, so the array stays all zero.
                        case KeyWords.SysExitIndex: return true;
                        case KeyWords.SysResetConfigIndex: return ResetCMD(InputCmdLineWOSysCmd, InArray);
                        case KeyWords.SysSetTimeIndex: return SetTime(InputCmdLineWOSysCmd, InArray);
                        case KeyWords.SysSetDateIndex: return SetDate(InputCmdLineWOSysCmd, InArray);
                        default: Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                            return false;
                    }
                }
                else
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    return false;
                }
            }
            private static Boolean ConfigCmd(StringBuilder InputCmdLine, byte[] InArray)
            {
                string[] CmdParts;
                PWM_FLAG = false;
                // The line is split at whichever of ':' and '=' comes first. Further separators of
                // the same kind are joined back into the right part, so "a.b:12:30" yields "a.b"
                // and "12:30". Only CmdParts[0] and CmdParts[1] are used afterwards.
                int SeparatorIndex = InputCmdLine.ToString().IndexOfAny(new char[] { ':', '=' });
                if (SeparatorIndex != -1 && InputCmdLine[SeparatorIndex] == ':')
                {
                    CmdParts = InputCmdLine.ToString().Split(':');
                    if (CmdParts.Length > 2)
                        CmdParts[1] = String.Join(":", CmdParts, 1, CmdParts.Length - 1);
                }
                else if (InputCmdLine.ToString().IndexOf("=") != -1)
                {
                    CmdParts = InputCmdLine.ToString().Split('=');
                    if (CmdParts.Length > 2)
                        CmdParts[1] = String.Join("=", CmdParts, 1, CmdParts.Length - 1);
                }
                else
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    return false;
                }


                // The left part must be parsed first because ParseRightPart and every encoder read
                // the indices it wrote. The || short-circuits, so the right part is not parsed
                // when the left part fails.
                if (!ParseLeftPart(CmdParts[0], InArray) || !ParseRightPart(CmdParts[1], InArray))
                    return false;
                else
                {
                    if (PWM_FLAG == true)
                    {
                        // Puts back line type 2, which ParseLeftPart replaced with 0 for the mode
                        // lookup. The loop below then raises it to 3 like any other type.
                        InArray[TypeOfLineIndex] = 2;
                        PWM_FLAG = false;
                    }
                    for (byte i = 0; i <= LineNumInConditionIndex; i++)
                    {
                        if (i == TypeOfLineIndex || (i == ModePropertyDataIndex && InArray[NumOfModePropertyIndex] == 7))
                            InArray[i]++;
                        else
                        {
                            if (i == NumOfLineIndex ||
                            (i == NumOfConditionIndex && InArray[i] > 0) ||
                                (i == NumOfPropertyIndex && InArray[TypeOfPropertyIndex] == 1 && InArray[TypeOfLineIndex] >= 1 && InArray[TypeOfLineIndex] <= 3) ||
                                (i == LineNumInConditionIndex && InArray[NumOfModePropertyIndex] == 7 && InArray[i] > 0))
                                InArray[i]--;
                        }

                    }
                    return true;
                }
            }
            /// <summary>
            /// Fills SearchedParams with two entries per dotted word: a keyword index followed by
            /// the number written after that keyword. For a word that names a line property, the
            /// index goes directly into position 3. Position 0 is the line type and position 2
            /// chooses between the line property table and the mode property table.
            /// </summary>
            private static bool ParseLeftPart(string LeftPartString, byte[] InArray)
            {
                string[] SearchWords = LeftPartString.Split('.');
                // More than three words is an error. Fewer words leave the later positions of the
                // array at the zero set by ParseCmd.
                if (!(SearchWords.Length > NumOfLeftPartWordsMAX))
                {
                    int[] SearchedParams = new int[2 * SearchWords.Length];
                    for (int i = 0; i < SearchWords.Length; i++)
                    {
                        int numbersInTheEnd = NumOfDigitsAtEnd(SearchWords[i]);
                        // Even j handles the keyword part of word i and odd j handles its trailing
                        // number. The loop has at most six steps, so the default case below is
                        // reached only if j goes outside 0..5.
                        for (int j = 2 * i; j <= 2 * i + 1; j++)
                        {
                            if (j % 2 == 0)
                            {
                                switch (j) 
                                {
                                    case 0:
                                        SearchedParams[j] = GetIndexOf(KeyWords.GetINsOUTs(Language), SearchWords[i].Substring(0, SearchWords[i].Length - numbersInTheEnd));
                                        break;
                                    case 2:
                                        // The second word is compared with column 1 of this line
                                        // type's row. A match sets flag 1, and a number is then
                                        // expected in the odd step.
                                        if (SearchWords[i].Substring(0, SearchWords[i].Length - numbersInTheEnd) == KeyWords.GetTypeOfProperties(Language)[SearchedParams[0], 1])
                                            SearchedParams[j] = 1;
                                        else
                                        {
                                            // Otherwise the word is a line property. The whole
                                            // word, digits included, is looked up in the line
                                            // property row, and the index goes to position 3. The
                                            // j++ makes the -1 check below test position 3, and
                                            // the loop then ends without an odd step for this
                                            // word.
                                            SearchedParams[j] = 0;
                                            j++;
                                            SearchedParams[j] = GetIndexOf(KeyWords.GetLineProperties(Language), (byte)SearchedParams[0], SearchWords[i].Substring(0, SearchWords[i].Length));
                                        }
                                        break;
                                    case 4:
                                        // If the PWM channel's stored function is 2, the mode
                                        // keyword is looked up in the type-0 table, and PWM_FLAG
                                        // asks ConfigCmd to restore the type.
                                        if (SearchedParams[TypeOfLineIndex] == 2 && PWMFunctions[SearchedParams[NumOfLineIndex] - 1, SearchedParams[NumOfPropertyIndex] - 1] == 2)
                                        {
                                            SearchedParams[TypeOfLineIndex] = 0;
                                            PWM_FLAG = true;
                                        }
                                        // The mode keyword is looked up in the row of the line
                                        // type as it stands now, which is row 0 when the PWM
                                        // branch above has just changed it.
                                        SearchedParams[j] = GetIndexOf(KeyWords.GetModeProperties(Language), (byte)SearchedParams[0], SearchWords[i].Substring(0, SearchWords[i].Length - numbersInTheEnd));
                                        break;
                                    default: SearchedParams[j] = -1;
                                        break;
                                }
                                if (SearchedParams[j] == -1)
                                {
                                    Messages.ErrorParam(Language, SearchWords[i].Substring(0, SearchWords[i].Length - numbersInTheEnd));
                                    return false;
                                }
                            }
                            else
                            {
                                // A number is accepted only where IsNumRequired says one belongs,
                                // and it must be one or two digits long and within the range from
                                // IsParamNumCorrect. Where a number is required, leaving it out is
                                // also an error.
                                String WordWONum = SearchWords[i].Substring(0, SearchWords[i].Length - numbersInTheEnd);
                                if (numbersInTheEnd != 0)
                                {
                                    if (numbersInTheEnd <= NumOfDigitsInParamMAX && IsNumRequired(WordWONum, j))
                                    {
                                        SearchedParams[j] = Convert.ToInt32(SearchWords[i].Substring(SearchWords[i].Length - numbersInTheEnd, numbersInTheEnd));
                                        if (!IsParamNumCorrect(WordWONum, SearchedParams[j], SearchedParams[0], j))
                                        {
                                            Messages.ErrorParamNum(Language, WordWONum);
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        Messages.ErrorParamNum(Language, WordWONum);
                                        return false;
                                    }
                                }
                                else
                                {
                                    if (IsNumRequired(WordWONum, j))
                                    {
                                        Messages.ErrorParamNum(Language, WordWONum);
                                        return false;
                                    }
                                }
                            }

                        }
                    }
                    // Every entry written here is a valid index or number, because a -1 lookup
                    // returns before this point.
                    for (int i = 0; i < SearchedParams.Length; i++)
                        InArray[i] = (byte)SearchedParams[i];
                    return true;
                }
                else
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    return false;
                }
            }
            private static bool ParseRightPart(string RightPartString, byte[] InArray)
            {
                // The right part is empty for input such as "a.b=".
                if (RightPartString.Length == 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.ValueIsAbscentErrorIndex, Language));
                    return false;
                }
                // Dispatch is on the mode property number at position 4. For a two-word left part
                // it stays 0, which leads to ParsePropertyValue.
                switch (InArray[NumOfModePropertyIndex])
                {
                    case 6: return ParseString(RightPartString, InArray, 6);
                    case 7: return ParseCondition(RightPartString, InArray);
                    case 8: return ParseLogic(RightPartString, InArray);
                    default: return ParsePropertyValue(RightPartString, InArray);
                }
            }
            private static bool ParsePropertyValue(string RightPartString, byte[] InArray)
            {
                // A word value is expected when the property is the function keyword, as a line
                // property or as a mode property, or when a relay's state mode property is given
                // text that starts with a letter. Everything else is parsed as a number.
                if ((InArray[TypeOfPropertyIndex] == LinePropertyFlag &&
                    InArray[NumOfPropertyIndex] == GetIndexOf(KeyWords.GetLineProperties(Language), InArray[TypeOfLineIndex], KeyWords.GetFunctionWord(Language))) ||
                    (InArray[TypeOfPropertyIndex] == ModePropertyFlag && InArray[NumOfModePropertyIndex] == GetIndexOf(KeyWords.GetModeProperties(Language), InArray[TypeOfLineIndex], KeyWords.GetFunctionWord(Language))) ||

                    (InArray[TypeOfLineIndex] == GetIndexOf(KeyWords.GetINsOUTs(Language), KeyWords.GetRelayWord(Language)) && InArray[TypeOfPropertyIndex] == ModePropertyFlag &&
                    InArray[NumOfModePropertyIndex] == GetIndexOf(KeyWords.GetModeProperties(Language), InArray[TypeOfLineIndex], KeyWords.GetStateWord(Language)) && Char.IsLetter(RightPartString[0])))

                    return ParseCharValue(RightPartString, InArray);

                else return ParseNumericValue(RightPartString, InArray);
            }
            private static bool ParseCharValue(string InString, byte[] InArray)
            {
                int Index;
                // Relay values come from the row of the relay's own line number (raw, so minus 1);
                // other line types use the row of their type. The chosen index becomes the single
                // data byte at position 6.
                if (InArray[TypeOfLineIndex] == GetIndexOf(KeyWords.GetINsOUTs(Language), KeyWords.GetRelayWord(Language)))
                    Index = GetIndexOf(KeyWords.GetRelayCharValues(Language), (byte)(InArray[NumOfLineIndex] - 1), InString);
                else
                {
                    Index = GetIndexOf(KeyWords.GetFunctionCharValues(Language), InArray[TypeOfLineIndex], InString);
                    // The function chosen for a type-2 line is remembered per channel, and
                    // ParseLeftPart checks it for later commands on the same channel.
                    if (InArray[TypeOfLineIndex] == 2)
                        PWMFunctions[InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1] = (byte)Index;
                }

                if (Index == -1)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                InArray[ModePropertyDataIndex] = (byte)Index;
                return true;
            }
            private static bool ParseNumericValue(string InString, byte[] InArray)
            {
                string StrValue = InString;
                string StrUnits = "";
                // A value may carry units in parentheses, as in "250(x)", which gives value "250"
                // and units "x"; text after ')' is ignored. Without both brackets the whole string
                // is the value and the units are empty.
                if (InString.IndexOf("(") != -1 && InString.IndexOf(")") != -1)
                {
                    StrValue = InString.Substring(0, InString.IndexOf("("));
                    StrUnits = InString.Substring(InString.IndexOf("(") + 1, InString.IndexOf(")") - InString.IndexOf("(") - 1);
                }
                double NumericalValue;
                try
                {
                    NumericalValue = Convert.ToDouble(StrValue);
                }
                catch (FormatException)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                if (NumericalValue < 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                return SetPropertyValue(NumericalValue, StrUnits, InArray);
            }
            static private bool SetPropertyValue(double InValue, string Units, byte[] InArray)
            {
                byte ArrayOfUnitsIndex = 0;
                // Line types 5 and 6 always use units row 0; other types use the row of their mode
                // property number.
                if ((InArray[TypeOfLineIndex] != 5) && (InArray[TypeOfLineIndex] != 6))
                    ArrayOfUnitsIndex = InArray[NumOfModePropertyIndex];
                // Empty units give index 0, so the first units column is the default. Unknown
                // units fail here, before any range check.
                int IndexOfUnits = GetUnitsIndex(Language, ArrayOfUnitsIndex, Units);
                if (IndexOfUnits == -1)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongUnitsErrorIndex, Language));
                    return false;
                }
                // The routing order matters: mode properties 4 and 5, or type 5 property 0, are
                // times; on type 2, mode 1 is a frequency and modes 2 and 3 are duty cycles;
                // everything else is stored without units, except type 1 mode 3, which is refused.
                if (InArray[NumOfModePropertyIndex] == 4 || InArray[NumOfModePropertyIndex] == 5 || (InArray[TypeOfLineIndex] == 5 && InArray[NumOfPropertyIndex] == 0))
                    return SetTIMEPropertyValue(InValue, ArrayOfUnitsIndex, IndexOfUnits, InArray);
                else if (InArray[NumOfModePropertyIndex] == 1 && InArray[TypeOfLineIndex] == 2)
                    return SetFREQUENCYPropertyValue(InValue, ArrayOfUnitsIndex, IndexOfUnits, InArray);
                else if ((InArray[NumOfModePropertyIndex] == 2 || InArray[NumOfModePropertyIndex] == 3) && InArray[TypeOfLineIndex] == 2)
                    return SetDUTYCYCLEPropertyValue(InValue, ArrayOfUnitsIndex, IndexOfUnits, InArray);
                else
                {
                    if ((InArray[TypeOfLineIndex] == 1) && (InArray[NumOfModePropertyIndex] == 3))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                        return false;
                    }
                    return SetValueWithoutUnits(InValue, InArray);
                }
            }
            static private bool SetTIMEPropertyValue(double InValue, byte ArrayOfUnitsIndex, int UnitsIndex, byte[] InArray)
            {
                // The value is scaled into the units whose factor is 1. For example, 2 with units
                // index 2 in row 4 becomes 120000.
                InValue = InValue * MeasUnitsCast[ArrayOfUnitsIndex, UnitsIndex];
                uint TIMEMax = UInt32.MaxValue;
                // Type 5 has its own upper limit, ConstValues.DTPollTimeMax; other types may use
                // the whole uint range.
                if (InArray[TypeOfLineIndex] == 5)
                    TIMEMax = ConstValues.DTPollTimeMax;
                if (!(InValue >= 0 && InValue <= TIMEMax))
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }

                // A fractional part after scaling is dropped toward zero with a warning, so 1.7
                // becomes 1 rather than 2.
                if (InValue - Math.Truncate(InValue) != 0)
                {
                    Messages.Warning(Language, KeyWords.GetWarningMessage(KeyWords.FracPartWarnIndex, Language));

                    double DoubleValToRoundUp = InValue - Math.Truncate(InValue);
                    InValue = InValue - DoubleValToRoundUp;
                }
                uint TIMEValue = Convert.ToUInt32(InValue);

                // The value goes into positions 6..9, least significant byte first; 120000
                // (0x0001D4C0) gives C0 D4 01 00.
                for (byte i = 0; i < TimePropDataLength; i++)
                    InArray[ModePropertyDataIndex + i] = (byte)((TIMEValue >> 8 * i));

                return true;
            }
            static private bool SetFREQUENCYPropertyValue(double InValue, byte ArrayOfUnitsIndex, int UnitsIndex, byte[] InArray)
            {
                // The scaled frequency must lie within the PWM limits before any timer values are
                // worked out.
                InValue = InValue * MeasUnitsCast[ArrayOfUnitsIndex, UnitsIndex];
                if (!(InValue >= ConstValues.PWMFrequencyMin && InValue <= ConstValues.PWMFrequencyMax))
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }

                // DSum is the number of core clock ticks in one period. It is split into
                // (prescaler + 1) × (counter + 1), where each factor must fit 16 bits.
                double DSum = Math.Round(ConstValues.MCUCoreFrequency / InValue);
                double DPrescalerValue = 0;
                double DCounterValue = 0;
                // A small DSum needs no prescaler; for DSum 1000 the prescaler is 0 and the
                // counter is 999.
                if (DSum <= 65534)
                    DCounterValue = DSum - 1;
                else
                {
                    // The search takes the smallest prescaler whose quotient fits and divides DSum
                    // exactly. For DSum 100000, i = 1 gives 50000 with no remainder, so the
                    // prescaler is 1 and the counter is 49999. The bound caps i at 65535 and at
                    // half of DSum.
                    double nMaxVal = DSum / 2;
                    if (nMaxVal > 65535)
                        nMaxVal = 65535;
                    for (int i = 1; i <= nMaxVal; i++)
                        if (((DSum / (i + 1)) <= 65536) && ((DSum % (i + 1)) == 0))
                        {
                            DPrescalerValue = i;
                            DCounterValue = (DSum / (i + 1)) - 1;
                            break;
                        }

                    // When no exact divisor was found, the second pass takes the first prescaler
                    // whose quotient fits. The counter is then fractional and is rounded below, so
                    // the real frequency differs slightly from the one asked for.
                    if ((DPrescalerValue + 1) * (DCounterValue + 1) != DSum)
                        for (int i = 1; i <= nMaxVal; i++)
                            if (((DSum / (i + 1)) <= 65536))
                            {
                                DPrescalerValue = i;
                                DCounterValue = (DSum / (i + 1)) - 1;
                                break;
                            }
                }
                UInt16 UInt16PrescalerValue = Convert.ToUInt16(DPrescalerValue);
                UInt16 UInt16CounterValue = Convert.ToUInt16(Math.Round(DCounterValue));

                // The period and counter of the frequency actually reached are kept for later
                // duty-cycle commands on this channel.
                PWMPeriods[InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1] = 1 / (ConstValues.MCUCoreFrequency / (UInt16PrescalerValue + 1) / (UInt16CounterValue + 1));
                PWMArrValues[InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1] = UInt16CounterValue;

                Messages.PWMFrequencySet(Language, ConstValues.MCUCoreFrequency / (UInt16PrescalerValue + 1) / (UInt16CounterValue + 1));
                // The reported error is relative: a request of 1000 that gives 1001 reports 0.001.
                Messages.PWMFrequencyError(Language, PWMFrequencyError(InValue, ConstValues.MCUCoreFrequency / (UInt16PrescalerValue + 1) / (UInt16CounterValue + 1)));

                // The prescaler goes to positions 6–7 and the counter to 8–9, each least
                // significant byte first.
                for (byte i = 0; i < 2; i++)
                {
                    InArray[i + ModePropertyDataIndex] = (byte)((UInt16PrescalerValue >> 8 * i));
                    InArray[i + ModePropertyDataIndex + 2] = (byte)((UInt16CounterValue >> 8 * i));
                }
                return true;
            }
            static private bool SetDUTYCYCLEPropertyValue(double InValue, byte ArrayOfUnitsIndex, int UnitsIndex, byte[] InArray)
            {
                // A period of 0 means no frequency has been set on this channel since the program
                // started, so there is no counter value to scale.
                if (PWMPeriods[InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1] == 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.PWMFreqIsAbscentErrorIndex, Language));
                    return false;
                }
                UInt16 FilVal = 0;
                // Only the default units, empty or the first column, are accepted for a duty
                // cycle.
                if (UnitsIndex == 0)
                {
                    if (InValue > ConstValues.PWMDutyCyclePercentMax)
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                        return false;
                    }
                    // The percentage is applied to the full count, counter + 1, and rounded. With
                    // counter 49999, 25 gives 50000 × 25 / 100 = 12500, stored as two bytes at
                    // positions 6–7.
                    FilVal = Convert.ToUInt16(Math.Round((PWMArrValues[InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1] + 1) * InValue / 100));
                    for (byte i = 0; i < 2; i++)
                        InArray[i + ModePropertyDataIndex] = (byte)((FilVal >> 8 * i));
                    return true;
                }
                else
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongUnitsErrorIndex, Language));
                    return false;
                }


            }
            static private bool SetValueWithoutUnits(double InValue, byte[] InArray)
            {
                if (InArray[TypeOfPropertyIndex] == 0)
                {
                    // Line type 6 takes a value between ConstValues.BaudrateMin and BaudrateMax,
                    // stored as four bytes at 6..9, least significant byte first.
                    if (InArray[TypeOfLineIndex] == 6)
                    {
                        if (!(InValue >= ConstValues.BaudrateMin && InValue <= ConstValues.BaudrateMax))
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                        uint BaudRateValue = Convert.ToUInt32(InValue);
                        for (byte i = 0; i < TimePropDataLength; i++)
                            InArray[ModePropertyDataIndex + i] = (byte)((BaudRateValue >> 8 * i));
                    }
                    else
                    {
                        // Other line types are checked against the row of their line property
                        // index in NumValuesMINsMAXs.
                        if (!(InValue >= NumValuesMINsMAXs[InArray[NumOfPropertyIndex], 0] && InValue <= NumValuesMINsMAXs[InArray[NumOfPropertyIndex], 1]))
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                        switch (InArray[NumOfPropertyIndex])
                        {
                            case 0:
                                if (InValue - Math.Truncate(InValue) != 0)
                                {
                                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                                    return false;
                                }
                                // The property with index 0 must be a whole number from 1 to 8 and
                                // is stored minus one, so 8 is sent as 7.
                                InArray[ModePropertyDataIndex] = (byte)(Convert.ToByte(InValue) - 1);
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                                int IntPart;
                                int FracPart;
                                // By default the integer and fraction parts take two bytes each,
                                // at 6–7 and 8–9. For the ConstValues.ADCMinPhysIndex and
                                // ADCMaxPhysIndex properties, they take one byte each, at 6 and 7,
                                // and the fraction uses the ADCPhysFracSignsMaxNum digit count.
                                byte Factor = ConstValues.ADCFracSignsMaxNum;
                                byte NumOfBytes = 2;
                                if (InArray[NumOfPropertyIndex] == ConstValues.ADCMinPhysIndex || InArray[NumOfPropertyIndex] == ConstValues.ADCMaxPhysIndex)
                                {
                                    Factor = ConstValues.ADCPhysFracSignsMaxNum;
                                    NumOfBytes = 1;
                                }
                                SplitValueForIntFracParts(InValue, Factor, out IntPart, out FracPart);
                                for (byte i = 0; i < NumOfBytes; i++)
                                {
                                    InArray[i + ModePropertyDataIndex] = (byte)((IntPart >> 8 * i));
                                    InArray[i + ModePropertyDataIndex + NumOfBytes] = (byte)((FracPart >> 8 * i));
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // For a mode property, only number 3 carries a value here, either 0 or 1 in
                    // one byte. Any other mode number returns true with its data bytes left at
                    // zero.
                    if (InArray[NumOfModePropertyIndex] == 3)
                    {
                        if (!(InValue == 0 || InValue == 1))
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                        InArray[ModePropertyDataIndex] = Convert.ToByte(InValue);
                    }
                }
                return true;
            }

            /// <summary>
            /// Empty units give 0 without a search; otherwise the result is the column in row
            /// ArrayNumToSearchIn, or -1 when the units are not found.
            /// </summary>
            static private int GetUnitsIndex(byte CurLanguage, byte ArrayNumToSearchIn, string UnitsString)
            {
                int Res = 0;
                if (UnitsString.Length != 0)
                    Res = GetIndexOf(KeyWords.GetMeasureUnits(CurLanguage), ArrayNumToSearchIn, UnitsString);
                return Res;
            }
            static double PWMFrequencyError(double NeededFreq, double RealFreq)
            {
                // The result is the relative difference between the real and requested frequency,
                // so 0 means an exact match.
                return Math.Abs(1 - RealFreq / NeededFreq);
            }
            /// <summary>
            /// The length byte goes at StrtIndexInArray and the characters follow it, so the array
            /// needs StrtIndexInArray + 1 + ConstValues.MesLenMax bytes. Longer text is cut to that
            /// maximum with a warning.
            /// </summary>
            private static bool ParseString(string InputString, byte[] InArray, uint StrtIndexInArray)
            {
                int StrtLen = InputString.Length;
                if (InputString.Length > ConstValues.MesLenMax)
                {
                    StrtLen = ConstValues.MesLenMax;
                    Messages.WarningMesLen(Language, KeyWords.GetWarningMessage(KeyWords.LongStringWarnIndex, Language));
                }
                byte[] ASCIIStr = ConvertToAsciiBytes(InputString);
                InArray[StrtIndexInArray] = (byte)StrtLen;
                for (int i = 0; i < StrtLen; i++)
                    InArray[StrtIndexInArray + 1 + i] = ASCIIStr[i];

                return true;
            }
            private static byte[] ConvertToAsciiBytes(string UnicodeString)
            {
                Encoding Unicode = Encoding.Unicode;
                // Characters that the ASCII encoding cannot represent come out as '?', so the
                // length of the byte array always matches the length of the string.
                return Encoding.Convert(Unicode, Encoding.ASCII, Unicode.GetBytes(UnicodeString));
            }
            static private void SplitValueForIntFracParts(double DoubleValue, uint NumOfFracSigns, out int IntPart, out int FracPart)
            {
                IntPart = 0; FracPart = 0;
                // The integer part is truncated toward zero. The scaled fraction below is rounded
                // by Convert.ToInt32, with ties going to even.
                double ForIntPart = Math.Truncate(DoubleValue);
                double ForFracPart = DoubleValue - ForIntPart;

                IntPart = Convert.ToInt32(ForIntPart);
                // The fraction is scaled to the given digit count. For example 0.5 with 4 digits
                // gives 5000 and 0.05 gives 500.
                FracPart = Convert.ToInt32(ForFracPart * Math.Pow(10, NumOfFracSigns));

            }
            private static bool ParseCondition(string RightPartString, byte[] InArray)
            {
                int DelimiterIndex = -1;
                string[] Condition = new string[2];
                // Operators are tried in list order, and the last entry is left out because it is
                // the range separator that ParseConditionRightPart handles. The first operator
                // found anywhere in the text wins, so an operator that contains a shorter one must
                // come before it in the list. Its list position becomes the operator byte at
                // position 8.
                for (byte i = 0; i < KeyWords.GetConditionOperator().Length - 1; i++)
                {
                    DelimiterIndex = RightPartString.IndexOf(KeyWords.GetConditionOperator()[i]);
                    if (DelimiterIndex != -1)
                    {
                        InArray[ConditionOperatorIndex] = i;
                        Condition[0] = RightPartString.Substring(0, DelimiterIndex);
                        Condition[1] = RightPartString.Substring(DelimiterIndex + KeyWords.GetConditionOperator()[i].Length);
                        break;
                    }
                }
                if (DelimiterIndex == -1)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongConditionErrorIndex, Language));
                    return false;
                }
                // The left part sets the condition type and line number that the right part then
                // checks against.
                if (!(ParseConditionLeftPart(Condition[0], InArray)) || !(ParseConditionRightPart(Condition[1], InArray)))
                    return false;

                // The condition is only marked as defined after both parts succeed, so ParseLogic
                // can rely on the flag.
                InsOUTsModesConditions[InArray[TypeOfLineIndex], InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1, InArray[NumOfConditionIndex] - 1] = true;

                return true;
            }
            static private bool ParseConditionLeftPart(string ConLeftPart, byte[] InArray)
            {
                int numbersInTheEnd = NumOfDigitsAtEnd(ConLeftPart);
                string ParWONum = ConLeftPart.Substring(0, ConLeftPart.Length - numbersInTheEnd);
                // The condition keyword, without its digits, gives the condition type, which is
                // stored at position 6.
                int ConTypeInd = GetIndexOf(KeyWords.GetConditionType(Language), ParWONum);
                if (ConTypeInd == -1)
                {
                    Messages.ErrorParam(Language, ConLeftPart.Substring(0, ConLeftPart.Length - numbersInTheEnd));
                    return false;
                }
                InArray[ModePropertyDataIndex] = (byte)ConTypeInd;

                int ConLineInd = 0;
                if (numbersInTheEnd != 0)
                {
                    // Only condition types 0..5 and 9 may carry a number. Types 0..5 are checked
                    // against LineNumMINsMAXs, using the condition type as the row; type 9 accepts
                    // only 1 or 2.
                    if (numbersInTheEnd <= NumOfDigitsInParamMAX && ((ConTypeInd <= 5) || (ConTypeInd == 9)))
                    {
                        ConLineInd = Convert.ToInt32(ConLeftPart.Substring(ConLeftPart.Length - numbersInTheEnd, numbersInTheEnd));
                        if (InArray[ModePropertyDataIndex] != 9)
                        {
                            if (!IsParamNumCorrect(null, ConLineInd, InArray[ModePropertyDataIndex], 1))
                            {
                                Messages.ErrorParamNum(Language, ParWONum);
                                return false;
                            }
                        }
                        else
                            if (ConLineInd < 1 || ConLineInd > 2)
                            {
                                Messages.ErrorParamNum(Language, ParWONum);
                                return false;
                            }
                    }
                    else
                    {
                        Messages.ErrorParamNum(Language, ParWONum);
                        return false;
                    }
                }
                else
                {
                    // A missing number is refused when the word is an input/output line name, and
                    // also for type 9.
                    if (IsNumRequired(ParWONum, 1) || InArray[ModePropertyDataIndex] == 9)
                    {
                        Messages.ErrorParamNum(Language, ParWONum);
                        return false;
                    }
                }

                // The number is stored raw, 0 when absent. ConfigCmd decrements it later only when
                // it is above 0.
                InArray[LineNumInConditionIndex] = (byte)ConLineInd;
                return true;
            }
            static private bool ParseConditionRightPart(string ConRightPart, byte[] InArray)
            {
                if (ConRightPart.Length == 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongConditionErrorIndex, Language));
                    return false;
                }
                // Condition types 0, 1, 4 and 9 accept only operator 3.
                if ((InArray[ConditionOperatorIndex] != 3) && (InArray[ModePropertyDataIndex] == 0 || InArray[ModePropertyDataIndex] == 1 || InArray[ModePropertyDataIndex] == 4 || InArray[ModePropertyDataIndex] == 9))
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCondOperatorErrorIndex, Language));
                    return false;
                }
                string[] CondCmdParts;
                byte Counter = 1;
                string[] StrArr = { ConRightPart, null };
                CondCmdParts = StrArr;
                // The range separator, entry 6 of the operator list, splits the value in two. It
                // is allowed only with operators 2 and 3, which become 8 and 9, so later steps
                // read 8 or 9 as a range.
                if (ConRightPart.IndexOf(KeyWords.GetConditionOperator()[6]) != -1)
                {
                    if ((InArray[ConditionOperatorIndex] != 3) && (InArray[ConditionOperatorIndex] != 2))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCondOperatorErrorIndex, Language));
                        return false;
                    }
                    string[] ST = { KeyWords.GetConditionOperator()[6] };
                    CondCmdParts = ConRightPart.Split(ST, StringSplitOptions.None);
                    Counter = 2;
                    InArray[ConditionOperatorIndex] = (byte)(InArray[ConditionOperatorIndex] + 6);
                }

                double[] ValToStore = new double[Counter];
                // Together the tests pass only condition types 0, 2, 3, 4 and 5, which are the
                // ones converted to numbers. Other types keep their text parts, and ValToStore
                // stays at zero.
                if ((InArray[ModePropertyDataIndex] != 1) && (InArray[ModePropertyDataIndex] < 6 && InArray[ModePropertyDataIndex] <= 9))
                {
                    for (int i = 0; i < Counter; i++)
                    {
                        try
                        {
                            ValToStore[i] = Convert.ToDouble(CondCmdParts[i]);
                        }
                        catch (FormatException)
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                    }
                }
                // Types 6 and 8 are time and date text, 7 is a day list and 9 is a string; the
                // default case takes type 5 and any type index above 9.
                switch (InArray[ModePropertyDataIndex])
                {
                    case 0:
                    case 4:
                        return SetINsOUTsConditionValue(ValToStore[0], InArray);
                    case 1:
                        return SetRELAYConditionValue(CondCmdParts[0], InArray);
                    case 2:
                        return SetPWMADCConditionValue(ValToStore, InArray, ConstValues.PWMDutyCyclePercentMin, ConstValues.PWMDutyCyclePercentMax, ConstValues.PWMFracSignsMaxNum);
                    case 3:
                        return SetPWMADCConditionValue(ValToStore, InArray, ConstValues.ADCMin, ConstValues.ADCMax, ConstValues.ADCFracSignsMaxNum);
                    case 6:
                    case 8:
                        return SetTimeDateConditionValue(CondCmdParts, InArray);
                    case 7:
                        return SetDAYSConditionValue(CondCmdParts, InArray);
                    case 9:
                        return ParseString(CondCmdParts[0], InArray, 9);
                    default:
                        return SetDTConditionValue(ValToStore, InArray);
                }
            }
            static private bool SetINsOUTsConditionValue(double InValue, byte[] InArray)
            {
                // Only 0 or 1 is accepted for these types, stored as one byte at position 9.
                if (InValue != 0 && InValue != 1)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                InArray[ConditionDataIndex] = Convert.ToByte(InValue);
                return true;
            }
            static private bool SetRELAYConditionValue(string InString, byte[] InArray)
            {
                // The value word is looked up in the row of the line named in the condition (raw
                // number minus 1), and its index becomes the byte at position 9.
                int Ind = GetIndexOf(KeyWords.GetRelayCharValues(Language), (byte)(InArray[LineNumInConditionIndex] - 1), InString);
                if (Ind == -1)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                InArray[ConditionDataIndex] = (byte)Ind;
                return true;
            }
            static private bool SetPWMADCConditionValue(double[] ValuesArray, byte[] InArray, double MinVal, double MaxVal, byte FracSignsNum)
            {
                byte Counter = 1;
                // Operators 8 and 9 mark a range, so two values are checked and encoded instead of
                // one.
                if (InArray[ConditionOperatorIndex] == 9 || InArray[ConditionOperatorIndex] == 8) Counter = 2;
                for (byte i = 0; i < Counter; i++)
                {
                    if (!(ValuesArray[i] >= MinVal && ValuesArray[i] <= MaxVal))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                        return false;
                    }
                    int IntPart, FracPart;
                    SplitValueForIntFracParts(ValuesArray[i], FracSignsNum, out IntPart, out FracPart);
                    for (byte j = 0; j < 2; j++)
                    {
                        // Each value takes four bytes starting at 9 + 4i: the integer part in two
                        // bytes, then the fraction in two. With two fraction digits, 12.5 as the
                        // first value gives 12 at 9–10 and 50 at 11–12.
                        InArray[4 * i + j + ConditionDataIndex] = (byte)((IntPart >> 8 * j));
                        InArray[4 * i + j + ConditionDataIndex + 2] = (byte)((FracPart >> 8 * j));
                    }

                }
                return true;
            }
            static private bool SetTimeDateConditionValue(string[] ValuesArray, byte[] InArray)
            {
                // A time has two ':'-separated parts checked against TimeMINsMAXs, and a date
                // (type 8) has three '.'-separated parts checked against DateMINsMAXs. Value i
                // takes NumOfVals bytes starting at 9 + NumOfVals·i.
                byte NumOfVals = 2;
                char ValsDelimiter = ':';
                byte[,] DividedDataMINsMAXs = TimeMINsMAXs;
                if (InArray[ModePropertyDataIndex] == 8)
                {
                    NumOfVals = 3;
                    ValsDelimiter = '.';
                    DividedDataMINsMAXs = DateMINsMAXs;
                }
                for (int i = 0; i < ValuesArray.Length; i++)
                {
                    if (ValuesArray[i] != null)
                    {
                        // Every value must contain the separator, so a bare "12" is refused for
                        // both time and date.
                        if (ValuesArray[i].IndexOf(ValsDelimiter) != -1)
                        {
                            string[] DividedData = ValuesArray[i].Split(ValsDelimiter);
                            if (DividedData.Length > NumOfVals)
                            {
                                Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                                return false;
                            }
                            for (int j = 0; j < NumOfVals; j++)
                            {
                                byte Val = 0;
                                if (j < DividedData.Length)
                                {
                                    if (!ParseByteValue(DividedData[j], DividedDataMINsMAXs[j, 0], DividedDataMINsMAXs[j, 1], out Val))
                                        return false;
                                    InArray[ConditionDataIndex + NumOfVals * i + j] = Val;

                                    // When a range's start has 0xAA in this slot, the end's slot
                                    // becomes 0xAA as well.
                                    if (i == ValuesArray.Length - 1 && j == NumOfVals - 1 && InArray[ConditionDataIndex + j] == 0xAA)
                                        InArray[ConditionDataIndex + NumOfVals * i + j] = 0xAA;

                                }
                                else
                                    if (InArray[ModePropertyDataIndex] == 8)
                                {
                                    InArray[ConditionDataIndex + NumOfVals * i + j] = 0xAA;
                                    if (i == ValuesArray.Length - 1 && InArray[ConditionDataIndex + j] != 0xAA)
                                        InArray[ConditionDataIndex + j] = 0xAA;
                                }

                            }


                        }
                        else
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                    }
                }
                return true;
            }
            static private bool SetDAYSConditionValue(string[] ValuesArray, byte[] InArray)
            {
                // Day lists accept only operators 2 and 3 or their range forms. The range forms
                // are turned back into 2 and 3 because the range is written into the bitmask
                // itself.
                if (!(InArray[ConditionOperatorIndex] == 2 || InArray[ConditionOperatorIndex] == 3 || InArray[ConditionOperatorIndex] == 8 || InArray[ConditionOperatorIndex] == 9))
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCondOperatorErrorIndex, Language));
                    return false;
                }
                if (InArray[ConditionOperatorIndex] == 8 || InArray[ConditionOperatorIndex] == 9)
                    InArray[ConditionOperatorIndex] = (byte)(InArray[ConditionOperatorIndex] - 6);
                // For a range, both ends are parsed and sorted, and every day between them,
                // inclusive, sets its own bit. Days 4 and 2 set bits 2, 3 and 4, giving 28.
                if (ValuesArray[1] != null)
                {
                    byte[] Nums = new byte[2];
                    for (int i = 0; i < ValuesArray.Length; i++)
                    {
                        if (!ParseByteValue(ValuesArray[i], ConstValues.DaysMin, ConstValues.DaysMax, out Nums[i]))
                            return false;
                    }
                    Array.Sort(Nums);
                    for (byte i = Nums[0]; i <= Nums[1]; i++)
                        InArray[ConditionDataIndex] = (byte)(InArray[ConditionDataIndex] + (1 << i));
                }
                else
                {
                    // A comma list of up to seven days sets one bit for each day listed; "1,3"
                    // gives 10.
                    if (ValuesArray[0].IndexOf(",") != -1)
                    {
                        string[] NumsStrWSep;
                        NumsStrWSep = ValuesArray[0].Split(',');
                        if (NumsStrWSep.Length > 7)
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                            return false;
                        }
                        byte[] Nums = new byte[NumsStrWSep.Length];
                        for (int i = 0; i < NumsStrWSep.Length; i++)
                        {
                            if (!ParseByteValue(NumsStrWSep[i], ConstValues.DaysMin, ConstValues.DaysMax, out Nums[i]))
                                return false;
                            // A day given twice sets its bit once.
                            InArray[ConditionDataIndex] = (byte)(InArray[ConditionDataIndex] | (1 << Nums[i]));
                        }
                    }
                    else
                    {
                        byte Num;
                        if (!ParseByteValue(ValuesArray[0], ConstValues.DaysMin, ConstValues.DaysMax, out Num))
                            return false;
                        else InArray[ConditionDataIndex] = (byte)(InArray[ConditionDataIndex] + (1 << Num));

                    }
                }
                return true;
            }
            static private bool SetDTConditionValue(double[] InValues, byte[] InArray)
            {
                byte NumsOfVals = 1;
                // As for PWM and ADC conditions, operators 8 and 9 mean two values. Each value
                // takes two bytes starting at 9 + 2i.
                if (InArray[ConditionOperatorIndex] == 9 || InArray[ConditionOperatorIndex] == 8) NumsOfVals = 2;
                for (byte i = 0; i < NumsOfVals; i++)
                {
                    if (!(InValues[i] >= ConstValues.DTMin && InValues[i] <= ConstValues.DTMax))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                        return false;
                    }
                    // The value is divided by ConstValues.DS18B20TemStep and rounded. With a step
                    // of 0.5, 25.5 gives 51 and -10 gives -20, which is stored as EC FF in two's
                    // complement.
                    int DS18B20Value = ConvertToDS18B20Value(InValues[i]);
                    for (byte j = 0; j < 2; j++)
                        InArray[2 * i + j + ConditionDataIndex] = (byte)((DS18B20Value >> 8 * j));
                }
                return true;
            }
            static private int ConvertToDS18B20Value(double InValue)
            {
                return Convert.ToInt32(InValue / ConstValues.DS18B20TemStep);
            }
            /// <summary>
            /// Text that is not a number, or that lies outside 0..255, is caught as a conversion
            /// failure. The parsed value must then also be within MinValue..MaxValue. On any
            /// failure the message is printed and VarToStore is 0.
            /// </summary>
            static private bool ParseByteValue(string StringValue, byte MinValue, byte MaxValue, out byte VarToStore)
            {
                VarToStore = 0;
                try
                {
                    VarToStore = Convert.ToByte(StringValue);
                }
                catch (FormatException)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                catch (OverflowException)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }

                if (VarToStore < MinValue || VarToStore > MaxValue)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongValueErrorIndex, Language));
                    return false;
                }
                return true;
            }
            static private bool ParseLogic(string LogicString, byte[] InArray)
            {
                List<string> OutList = new List<string>();
                List<string> ListOfOp = new List<string>(KeyWords.GetCurrentOperatorList(Language));

                byte ResOPN = 0;

                // Brackets are checked only by count before the expression goes to
                // RPN.ConvertToRPN. Each known RPN error code maps to its own message.
                if (!IsNumOfOpenCloseBracketsEqual(LogicString))
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongNumOfBracketsErrorIndex, Language));
                    return false;
                }

                ResOPN = RPN.ConvertToRPN(LogicString, ListOfOp, out OutList);
                switch (ResOPN)
                {
                    case RPN.RPNNoOperAndCondError: Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoOperAndCondErrorIndex, Language)); return false;
                    case RPN.RPNNoConditionError: Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoConditionErrorIndex, Language)); return false;
                    case RPN.RPNNoSecondCondError: Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoSecondConditionErrorIndex, Language)); return false;
                    case RPN.RPNNoOperatorsError: Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoOperatorsErrorIndex, Language)); return false;
                }
                // The token count goes at position 6 and the tokens at 7 onward in postfix order,
                // so the array needs room for 7 + count bytes.
                InArray[ModePropertyDataIndex] = (byte)OutList.Count;
                for (byte i = 0; i < InArray[ModePropertyDataIndex]; i++)
                {
                    int NumInCond = 0;
                    if (ListOfOp.Contains(OutList[i]))
                        NumInCond = ConstValues.LogicOperatorFlag + ListOfOp.IndexOf(OutList[i]);
                    else
                    {
                        int numOfDigitsAtEnd = NumOfDigitsAtEnd(OutList[i]);
                        string CondStr = OutList[i].Substring(0, OutList[i].Length - numOfDigitsAtEnd);
                        // Any other token must be the condition symbol followed by a one- or
                        // two-digit number in the allowed condition range.
                        if (CondStr != KeyWords.GetConditionSymbol(Language))
                        {
                            Messages.ErrorParam(Language, CondStr);
                            return false;
                        }
                        if (numOfDigitsAtEnd == 0 || numOfDigitsAtEnd > NumOfDigitsInParamMAX)
                        {
                            Messages.ErrorParamNum(Language, CondStr);
                            return false;
                        }
                        NumInCond = Convert.ToInt32(OutList[i].Substring(OutList[i].Length - numOfDigitsAtEnd, numOfDigitsAtEnd));
                        if (!IsParamNumCorrect(KeyWords.GetConditionWord(Language), NumInCond, 0, 5))
                        {
                            Messages.ErrorParamNum(Language, CondStr);
                            return false;
                        }
                        // The number is made 0-based. The condition must already have been defined
                        // by ParseCondition for the same line type, line and mode; otherwise the
                        // error message reports the 1-based number.
                        NumInCond--;
                        if (!InsOUTsModesConditions[InArray[TypeOfLineIndex], InArray[NumOfLineIndex] - 1, InArray[NumOfPropertyIndex] - 1, NumInCond])
                        {
                            Messages.ErrorNotSetCondition(Language, NumInCond = NumInCond + 1, InArray[NumOfPropertyIndex]);
                            return false;
                        }
                    }

                    InArray[NumOfConditionIndex + 2 + i] = (byte)NumInCond;
                }
                return true;
            }
            static private bool IsNumOfOpenCloseBracketsEqual(string InputString)
            {
                int NumOfOpenBr = 0;
                int NumOfCloseBr = 0;
                // Only the totals of '(' and ')' are compared, once the last character has been
                // reached. An empty string passes.
                for (int i = 0; i < InputString.Length; i++)
                {
                    if (InputString[i] == '(')
                        NumOfOpenBr++;
                    if (InputString[i] == ')')
                        NumOfCloseBr++;
                    if (i == InputString.Length - 1)
                        if (NumOfOpenBr != NumOfCloseBr)
                            return false;
                }
                return true;
            }

            /// <summary>
            /// Counts the consecutive digits at the end of the string: "Port12" gives 2, "12" gives
            /// 2 and "" gives 0.
            /// </summary>
            static int NumOfDigitsAtEnd(String InputString)
            {
                int Counter = 0;
                int j = InputString.Length - 1;
                while (j >= 0 && Char.IsDigit(InputString[j])) { Counter++; j--; }
                return Counter;
            }
            /// <summary>
            /// NumOfParamInCmd is the parameter position: 1 checks a line number per line type, 3
            /// checks a property number per line type, and 5 accepts port or condition numbers
            /// within the ConstValues limits for the matching keyword. Any other position returns
            /// false.
            /// </summary>
            static bool IsParamNumCorrect(String InParam, int InValue, int TypeOfLine, int NumOfParamInCmd)
            {
                switch (NumOfParamInCmd)
                {
                    case 1:
                        if (InValue >= LineNumMINsMAXs[TypeOfLine, 0] && InValue <= LineNumMINsMAXs[TypeOfLine, 1])
                            return true;
                        break;
                    case 3:
                        if (InValue >= TypeOfPropMINsMAXs[TypeOfLine, 0] && InValue <= TypeOfPropMINsMAXs[TypeOfLine, 1])
                            return true;
                        break;
                    case 5:
                        if ((InParam == KeyWords.GetPortWord(Language) && InValue >= ConstValues.PortNumMin && InValue <= ConstValues.PortNumMax) ||
                        (InParam == KeyWords.GetConditionWord(Language) && InValue >= ConstValues.ConditionNumMin && InValue <= ConstValues.ConditionNumMax))
                            return true;
                        break;
                }
                return false;
            }
            /// <summary>
            /// Tells, by position, whether a keyword must carry a number: 1 for any input/output
            /// line name, 3 for column 1 of the property type table, and 5 for columns 6 and 7 of
            /// any mode property row. Other positions never take a number.
            /// </summary>
            static private bool IsNumRequired(string InParam, int NumOfParamInCmd)
            {
                switch (NumOfParamInCmd)
                {
                    case 1:
                        for (int i = 0; i < KeyWords.GetINsOUTs(Language).Length; i++)
                        {
                            if (InParam == KeyWords.GetINsOUTs(Language)[i])
                                return true;
                        }
                        break;
                    case 3:
                        for (int i = 0; i < KeyWords.GetTypeOfProperties(Language).GetLength(0); i++)
                        {
                            if (InParam == KeyWords.GetTypeOfProperties(Language)[i, 1])
                                return true;
                        }
                        break;
                    case 5:
                        {
                            for (int i = 0; i < KeyWords.GetModeProperties(Language).GetLength(0); i++)
                            {
                                if (InParam == KeyWords.GetModeProperties(Language)[i, 6] || InParam == KeyWords.GetModeProperties(Language)[i, 7])
                                    return true;
                            }
                            break;
                        }
                }
                return false;
            }
            static private bool ResetCMD(string CMDString, byte[] InArray)
            {
                // The first two bytes mark a system reset. With no argument the command is just
                // this header, with the rest of the array left at zero.
                InArray[0] = ConstValues.SystemCMD;
                InArray[1] = ConstValues.ResetCMD;
                if (CMDString.Length != 0)
                {
                    int numbersInTheEnd = NumOfDigitsAtEnd(CMDString);
                    string WordWONum = CMDString.Substring(0, CMDString.Length - numbersInTheEnd);
                    int TypeOfLine = GetIndexOf(KeyWords.GetINsOUTs(Language), WordWONum);
                    if (TypeOfLine == -1)
                    {
                        Messages.ErrorParam(Language, WordWONum);
                        return false;
                    }
                    int NumOfLine;
                    // A line name must be followed by a one- or two-digit line number within that
                    // type's range.
                    if (numbersInTheEnd != 0 && numbersInTheEnd <= NumOfDigitsInParamMAX)
                    {
                        NumOfLine = Convert.ToInt32(CMDString.Substring(WordWONum.Length));
                        if (!IsParamNumCorrect(WordWONum, NumOfLine, TypeOfLine, 1))
                        {
                            Messages.ErrorParamNum(Language, WordWONum);
                            return false;
                        }
                    }
                    else
                    {
                        Messages.ErrorParamNum(Language, WordWONum);
                        return false;
                    }
                    // The line type is stored plus one and the line number minus one. For example,
                    // line type index 2 with number 3 stores 3 and 2 at positions 6 and 7.
                    InArray[6] = (byte)(TypeOfLine + 1);
                    InArray[7] = (byte)(NumOfLine - 1);
                }
                return true;
            }
            static private bool SetTime(string CMDString, byte[] InArray)
            {
                InArray[0] = ConstValues.SystemCMD;
                InArray[1] = ConstValues.TimeDateCMD;
                InArray[2] = 0x00;
                InArray[3] = ConstValues.TimeCMD;
                if (CMDString.Length != 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    return false;
                }
                // The time sent is the local clock plus one second.
                DateTime SysDT = DateTime.Now;
                int ss = SysDT.Second;
                int mm = SysDT.Minute;
                int hh = SysDT.Hour;
                // The extra second is skipped at 23:59:59, so the hour never reaches 24; otherwise
                // it carries over, as in 10:59:59 becoming 11:00:00.
                if (!(hh == 23 && mm == 59 && ss == 59))
                {
                    ss = ss + 1;
                    if (ss > 59)
                    {
                        ss = ss - 60;
                        mm = mm + 1;
                        if (mm > 59)
                        {
                            mm = mm - 60;
                            hh = hh + 1;
                        }
                    }
                }
                int[] Arr = { hh, 0, mm, 0, ss, 0 };

                // Each of hours, minutes and seconds is split into tens and units digits in place:
                // 14 becomes 1, 4.
                for (int i = 0; i < 5; i = i + 2)
                {
                    int Val = Arr[i] / 10;
                    Arr[i + 1] = Arr[i] - 10 * Val;
                    Arr[i] = Val;
                }
                // The six digits are packed as 4-bit fields, hour tens highest. 14:07:40 gives
                // 0x140740, stored as 40 07 14 00 at positions 6..9.
                uint TimeRegDataToStore = Convert.ToUInt32((Arr[0] << 20) | (Arr[1] << 16) | (Arr[2] << 12) | (Arr[3] << 8) | (Arr[4] << 4) | (Arr[5] << 0));
                for (byte i = 0; i < 4; i++)
                    InArray[6 + i] = (byte)((TimeRegDataToStore >> 8 * i));
                Messages.Info("Установлено системное время");
                return true;
            }
            static private bool SetDate(string CMDString, byte[] InArray)
            {
                InArray[0] = ConstValues.SystemCMD;
                InArray[1] = ConstValues.TimeDateCMD;
                InArray[2] = 0x00;
                InArray[3] = ConstValues.DateCMD;
                if (CMDString.Length != 0)
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    return false;
                }
                DateTime SysDT = DateTime.Now;
                int dd = SysDT.Day;
                int mm = SysDT.Month;
                // The year is kept as two digits, so only years 2000–2099 give a two-digit value.
                int yy = SysDT.Year - 2000;
                int wd = (int)SysDT.DayOfWeek;
                // DayOfWeek counts Sunday as 0. It is mapped to 7, so the weekdays run from 1 to 7
                // starting with Monday.
                if (wd == 0) wd = 7;
                int[] Arr = { yy, 0, mm, 0, dd, 0 };

                for (int i = 0; i < 5; i = i + 2)
                {
                    int Val = Arr[i] / 10;
                    Arr[i + 1] = Arr[i] - 10 * Val;
                    Arr[i] = Val;
                }
                // Year tens take bits 20–23 and units 16–19, the weekday takes 13–15, month tens
                // take bit 12 (a month's tens digit is 0 or 1) and units 8–11, and day tens take
                // 4–7 and units 0–3. The result goes into positions 6..9, least significant byte
                // first.
                uint TimeRegDataToStore = Convert.ToUInt32((Arr[0] << 20) | (Arr[1] << 16) | (wd << 13) | (Arr[2] << 12) | (Arr[3] << 8) | (Arr[4] << 4) | (Arr[5] << 0));
                for (byte i = 0; i < 4; i++)
                    InArray[6 + i] = (byte)((TimeRegDataToStore >> 8 * i));
                Messages.Info("Установлена системная дата");
                return true;
            }

        }
    }
