/*
 * Converts a condition expression to reverse Polish notation and checks that its operands and
 * operators balance. The caller's operator list drives everything: only its first four entries are
 * searched for when the text is split, and each entry's list position sets its priority.
 * ConvertToRPN splits the text, reorders the tokens with an operator stack, then counts them and
 * returns one of the error codes below. The converted list comes back through its out parameter.
 */
namespace MP8036multi
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class RPN
    {
        private const byte NumOfLogicOperators = 4;
        public const byte RPNNoError = 0;
        public const byte RPNNoOperAndCondError = 1;
        public const byte RPNNoConditionError = 2;
        public const byte RPNNoSecondCondError = 3;
        public const byte RPNNoOperatorsError = 4;

        public static byte ConvertToRPN(string InputString, List<string> OPERATORS, out List<string> CovertedString)
        {
            CovertedString = RPNConvertion(SplitToParts(new StringBuilder(InputString), OPERATORS), OPERATORS);
            return RPNStringTest(CovertedString, OPERATORS);
        }

        /// <summary>
        /// A shunting-yard pass. Operands go straight to the output. An operator is pushed over a
        /// lower-priority top; otherwise every top of equal or higher priority is popped first, so
        /// equal priorities group left to right. With X at index 2 and Y at index 3, a X b Y c
        /// gives a b c Y X.
        /// </summary>
        private static List<string> RPNConvertion(List<string> StringToConvert, List<string> OpersList)
        {
            List<string> Out = new List<string>();
            Stack<string> LocalOperStack = new Stack<string>();
            string Oper;
            foreach (string CurStrPart in StringToConvert)
            {
                if (OpersList.Contains(CurStrPart))
                {
                    // With an empty stack, or for "(", the priority checks are skipped and the
                    // token is simply pushed.
                    if ((LocalOperStack.Count > 0) && !CurStrPart.Equals("("))
                    {
                        if (CurStrPart.Equals(")"))
                        {
                            // Pops back to the matching "(". Without one, the stack simply empties,
                            // keeping every operator, and the missing bracket is not reported.
                            Oper = LocalOperStack.Pop();
                            while ((Oper != "(") && (LocalOperStack.Count > 0))
                            {
                                Out.Add(Oper);
                                Oper = LocalOperStack.Pop();
                            }
                            if (Oper != "(")
                            {
                                Out.Add(Oper);
                            }
                        }
                        else
                        {
                            if (GetOperatorPriority(CurStrPart, OpersList) > GetOperatorPriority(LocalOperStack.Peek(), OpersList))
                            {
                                LocalOperStack.Push(CurStrPart);
                            }
                            else
                            {
                                while ((LocalOperStack.Count > 0) && (GetOperatorPriority(CurStrPart, OpersList) <= GetOperatorPriority(LocalOperStack.Peek(), OpersList)))
                                {
                                    Out.Add(LocalOperStack.Pop());
                                }
                                LocalOperStack.Push(CurStrPart);
                            }
                        }
                    }
                    else
                    {
                        LocalOperStack.Push(CurStrPart);
                    }
                }
                else
                {
                    Out.Add(CurStrPart);
                }
            }
            if (LocalOperStack.Count > 0)
            {
                // Enumerating a Stack yields the top first, so the remaining operators come out in
                // pop order.
                foreach (string Oper2 in LocalOperStack)
                {
                    Out.Add(Oper2);
                }
            }
            return Out;
        }

        /// <summary>
        /// Priority is the list index minus one, with index 0 kept at 0, so the first two entries
        /// share priority 0 and later entries rank higher. A token not in the list gives -1, which
        /// Convert.ToByte rejects with OverflowException.
        /// </summary>
        private static byte GetOperatorPriority(string InputOperator, List<string> Operators)
        {
            int Result = Operators.IndexOf(InputOperator);
            if (Result > 0)
            {
                Result--;
            }
            return Convert.ToByte(Result);
        }

        /// <summary>
        /// Cuts the text into tokens from the left. Each pass removes the operator at the front,
        /// the text up to the nearest operator, or the whole rest when no operator is left. With
        /// &amp; as an operator, a&amp;b gives a, &amp;, b; spaces are kept inside operand tokens.
        /// </summary>
        private static List<string> SplitToParts(StringBuilder InputString, List<string> CurOpers)
        {
            List<string> OutList = new List<string>();
            int Offset = 0;
            int NearestIndex = 0;
            while (InputString.Length != 0)
            {
                // StartIndex is 0 on every pass because the consumed prefix has already been
                // removed.
                int NearestOperIndex = GetNearestOperator(InputString.ToString(), CurOpers, 0, out NearestIndex);
                if (NearestOperIndex == -1)
                {
                    OutList.Add(InputString.ToString());
                    Offset = InputString.Length;
                }
                else if (NearestOperIndex == 0)
                {
                    OutList.Add(InputString.ToString().Substring(0, CurOpers[NearestIndex].Length));
                    Offset = CurOpers[NearestIndex].Length;
                }
                else
                {
                    OutList.Add(InputString.ToString().Substring(0, NearestOperIndex));
                    Offset = NearestOperIndex;
                }
                InputString.Remove(0, Offset);
            }
            return OutList;
        }

        /// <summary>
        /// Returns the position of the earliest match among the first four operators, or -1 when
        /// none occurs, and gives that operator's list index through OperatorIndex. A list with
        /// fewer than four entries throws.
        /// </summary>
        private static int GetNearestOperator(string InputString, List<string> Operators, int StartIndex, out int OperatorIndex)
        {
            OperatorIndex = 0;
            int[] OperIndexList = new int[NumOfLogicOperators];
            int[] TmpIndexList = new int[NumOfLogicOperators];
            int NearestOperIndex = -1;
            for (int i = 0; i < NumOfLogicOperators; i++)
            {
                OperIndexList[i] = InputString.IndexOf(Operators[i], StartIndex);
            }
            // When operators 2 and 3 start at the same spot, operator 3 is searched again from
            // StartIndex plus the length of operator 2.
            if ((OperIndexList[3] == OperIndexList[2]) && (OperIndexList[3] != -1))
            {
                OperIndexList[3] = InputString.IndexOf(Operators[3], StartIndex + Operators[2].Length);
            }
            for (byte CurIndex = 0; CurIndex < NumOfLogicOperators; CurIndex++)
            {
                TmpIndexList[CurIndex] = OperIndexList[CurIndex];
            }
            // Sorting puts the -1 entries first. The first real position is then matched back to
            // its operator, and on equal positions the lowest index j wins. Setting j to 3 ends
            // the inner loop for a -1 entry.
            Array.Sort(TmpIndexList);
            for (int i = 0; i < NumOfLogicOperators; i++)
            {
                bool IsStop = false;
                for (int j = 0; j < NumOfLogicOperators; j++)
                {
                    if (TmpIndexList[i] == -1)
                    {
                        j = 3;
                    }
                    else if (TmpIndexList[i] == OperIndexList[j])
                    {
                        OperatorIndex = j;
                        NearestOperIndex = TmpIndexList[i];
                        IsStop = true;
                        break;
                    }
                }
                if (IsStop)
                {
                    break;
                }
            }
            return NearestOperIndex;
        }

        /// <summary>
        /// Short lists are judged by count. None gives RPNNoOperAndCondError, a lone operator gives
        /// RPNNoConditionError, a lone operand passes, and any two tokens give
        /// RPNNoSecondCondError. Longer lists are evaluated.
        /// </summary>
        private static byte RPNStringTest(List<string> StringToTest, List<string> Operators)
        {
            byte RPNStringTestError = RPNNoError;
            switch (StringToTest.Count)
            {
                case 0:
                    RPNStringTestError = RPNNoOperAndCondError;
                    break;

                case 1:
                    if (Operators.Contains(StringToTest[0]))
                    {
                        RPNStringTestError = RPNNoConditionError;
                    }
                    break;

                case 2:
                    RPNStringTestError = RPNNoSecondCondError;
                    break;

                default:
                    RPNStringTestError = RPNStringSolution(StringToTest, Operators);
                    break;
            }
            return RPNStringTestError;
        }

        /// <summary>
        /// Evaluates by counting only: operands are pushed, and each operator needs two of them and
        /// leaves one by popping one. a b X ends with one operand and passes; a b c X leaves two
        /// and gives RPNNoOperatorsError; a X b stops at X with RPNNoConditionError. The loop exits
        /// after the last token.
        /// </summary>
        private static byte RPNStringSolution(List<string> StringToSolve, List<string> Operators)
        {
            string temp;
            byte RPNSolveError = RPNNoError;
            Stack<string> Cond = new Stack<string>();
            Queue<string> Parser = new Queue<string>(StringToSolve);
            for (temp = Parser.Dequeue(); Parser.Count >= 0; temp = Parser.Dequeue())
            {
                if (!Operators.Contains(temp))
                {
                    Cond.Push(temp);
                }
                else
                {
                    if (Cond.Count < 2)
                    {
                        RPNSolveError = RPNNoConditionError;
                        break;
                    }
                    Cond.Pop();
                }
                if (Parser.Count <= 0)
                {
                    break;
                }
            }
            if (Cond.Count > 1)
            {
                RPNSolveError = RPNNoOperatorsError;
            }
            return RPNSolveError;
        }
    }
}
