using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using QUT.Gppg;

namespace Compiler
{
    /// <summary>
    /// The parser class of the RulesParser
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Gardens Point Parser Generator", "1.5.2")]
    internal class RulesParser: ShiftReduceParser<LexValue, QUT.Gppg.LexLocation>
    {
        private static Dictionary<int, string> aliases;
        private static Rule[] rules = new Rule[53];
        private static QUT.Gppg.State[] states = new QUT.Gppg.State[110];
        private static string[] nonTerms = new string[] {
            "ROOT", "$accept", "rule", "arguments", "statements", "stmtseq", "returnstmt", "expression",
            "statement", "property", "expr0", "expr1", "expr2", "expr3", "expr4", "function",
            "bool", "params" };

        static RulesParser()
        {
            states[0] = new QUT.Gppg.State(new int[] { 30, 4 }, new int[] { -1, 1, -3, 3 });
            states[1] = new QUT.Gppg.State(new int[] { 3, 2 });
            states[2] = new QUT.Gppg.State(-1);
            states[3] = new QUT.Gppg.State(-2);
            states[4] = new QUT.Gppg.State(new int[] { 19, 5, 28, 99 });
            states[5] = new QUT.Gppg.State(new int[] { 18, 94, 28, 98 }, new int[] { -4, 6 });
            states[6] = new QUT.Gppg.State(new int[] { 18, 7, 22, 92 });
            states[7] = new QUT.Gppg.State(new int[] { 23, 8 });
            states[8] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85, 27, 15 }, new int[] { -5, 9, -6, 11, -9, 89, -10, 74, -7, 90 });
            states[9] = new QUT.Gppg.State(new int[] { 24, 10 });
            states[10] = new QUT.Gppg.State(-3);
            states[11] = new QUT.Gppg.State(new int[] { 27, 15, 28, 70, 25, 78, 23, 85 }, new int[] { -7, 12, -9, 14, -10, 74 });
            states[12] = new QUT.Gppg.State(new int[] { 21, 13 });
            states[13] = new QUT.Gppg.State(-9);
            states[14] = new QUT.Gppg.State(-12);
            states[15] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 16, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[16] = new QUT.Gppg.State(-11);
            states[17] = new QUT.Gppg.State(new int[] { 12, 18, 21, -20, 18, -20 });
            states[18] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 19, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[19] = new QUT.Gppg.State(-21);
            states[20] = new QUT.Gppg.State(new int[] { 11, 21, 12, -22, 21, -22, 18, -22 });
            states[21] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -11, 22, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[22] = new QUT.Gppg.State(-23);
            states[23] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 4, 58, 5, 60, 6, 62, 7, 64, 8, 66, 9, 68, 11, -24, 12, -24, 21, -24, 18, -24 });
            states[24] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -14, 25, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[25] = new QUT.Gppg.State(new int[] { 16, 26, 17, 36, 13, -32, 14, -32, 4, -32, 5, -32, 6, -32, 7, -32, 8, -32, 9, -32, 11, -32, 12, -32, 21, -32, 18, -32, 22, -32 });
            states[26] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -15, 27, -10, 52, -16, 53, -17, 54 });
            states[27] = new QUT.Gppg.State(-35);
            states[28] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -15, 29, -10, 52, -16, 53, -17, 54 });
            states[29] = new QUT.Gppg.State(-37);
            states[30] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -15, 31, -10, 52, -16, 53, -17, 54 });
            states[31] = new QUT.Gppg.State(-38);
            states[32] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 33, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[33] = new QUT.Gppg.State(new int[] { 18, 34 });
            states[34] = new QUT.Gppg.State(-39);
            states[35] = new QUT.Gppg.State(new int[] { 16, 26, 17, 36, 13, -31, 14, -31, 4, -31, 5, -31, 6, -31, 7, -31, 8, -31, 9, -31, 11, -31, 12, -31, 21, -31, 18, -31, 22, -31 });
            states[36] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -15, 37, -10, 52, -16, 53, -17, 54 });
            states[37] = new QUT.Gppg.State(-36);
            states[38] = new QUT.Gppg.State(-40);
            states[39] = new QUT.Gppg.State(-41);
            states[40] = new QUT.Gppg.State(new int[] { 15, 41, 19, 43, 16, -42, 17, -42, 13, -42, 14, -42, 4, -42, 5, -42, 6, -42, 7, -42, 8, -42, 9, -42, 11, -42, 12, -42, 21, -42, 18, -42, 22, -42 });
            states[41] = new QUT.Gppg.State(new int[] { 28, 42 });
            states[42] = new QUT.Gppg.State(-46);
            states[43] = new QUT.Gppg.State(new int[] { 18, 44, 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -18, 45, -13, 57, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[44] = new QUT.Gppg.State(-47);
            states[45] = new QUT.Gppg.State(new int[] { 18, 46, 22, 47 });
            states[46] = new QUT.Gppg.State(-48);
            states[47] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 48, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[48] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 18, -52, 22, -52 });
            states[49] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -14, 50, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[50] = new QUT.Gppg.State(new int[] { 16, 26, 17, 36, 13, -33, 14, -33, 4, -33, 5, -33, 6, -33, 7, -33, 8, -33, 9, -33, 11, -33, 12, -33, 21, -33, 18, -33, 22, -33 });
            states[51] = new QUT.Gppg.State(-34);
            states[52] = new QUT.Gppg.State(-43);
            states[53] = new QUT.Gppg.State(-44);
            states[54] = new QUT.Gppg.State(-45);
            states[55] = new QUT.Gppg.State(-49);
            states[56] = new QUT.Gppg.State(-50);
            states[57] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 18, -51, 22, -51 });
            states[58] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 59, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[59] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -25, 12, -25, 21, -25, 18, -25 });
            states[60] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 61, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[61] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -26, 12, -26, 21, -26, 18, -26 });
            states[62] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 63, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[63] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -27, 12, -27, 21, -27, 18, -27 });
            states[64] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 65, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[65] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -28, 12, -28, 21, -28, 18, -28 });
            states[66] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 67, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[67] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -29, 12, -29, 21, -29, 18, -29 });
            states[68] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -13, 69, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[69] = new QUT.Gppg.State(new int[] { 13, 24, 14, 49, 11, -30, 12, -30, 21, -30, 18, -30 });
            states[70] = new QUT.Gppg.State(new int[] { 20, 71, 15, 41 });
            states[71] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 72, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[72] = new QUT.Gppg.State(new int[] { 21, 73 });
            states[73] = new QUT.Gppg.State(-14);
            states[74] = new QUT.Gppg.State(new int[] { 20, 75 });
            states[75] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 76, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[76] = new QUT.Gppg.State(new int[] { 21, 77 });
            states[77] = new QUT.Gppg.State(-15);
            states[78] = new QUT.Gppg.State(new int[] { 19, 79 });
            states[79] = new QUT.Gppg.State(new int[] { 13, 28, 14, 30, 19, 32, 29, 38, 31, 39, 28, 40, 32, 55, 33, 56 }, new int[] { -8, 80, -11, 17, -12, 20, -13, 23, -14, 35, -15, 51, -10, 52, -16, 53, -17, 54 });
            states[80] = new QUT.Gppg.State(new int[] { 18, 81 });
            states[81] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85 }, new int[] { -9, 82, -10, 74 });
            states[82] = new QUT.Gppg.State(new int[] { 26, 83, 27, -17, 28, -17, 25, -17, 23, -17, 24, -17 });
            states[83] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85 }, new int[] { -9, 84, -10, 74 });
            states[84] = new QUT.Gppg.State(-16);
            states[85] = new QUT.Gppg.State(new int[] { 24, 86, 28, 70, 25, 78, 23, 85 }, new int[] { -6, 87, -9, 89, -10, 74 });
            states[86] = new QUT.Gppg.State(-18);
            states[87] = new QUT.Gppg.State(new int[] { 24, 88, 28, 70, 25, 78, 23, 85 }, new int[] { -9, 14, -10, 74 });
            states[88] = new QUT.Gppg.State(-19);
            states[89] = new QUT.Gppg.State(-13);
            states[90] = new QUT.Gppg.State(new int[] { 21, 91 });
            states[91] = new QUT.Gppg.State(-10);
            states[92] = new QUT.Gppg.State(new int[] { 28, 93 });
            states[93] = new QUT.Gppg.State(-8);
            states[94] = new QUT.Gppg.State(new int[] { 23, 95 });
            states[95] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85, 27, 15 }, new int[] { -5, 96, -6, 11, -9, 89, -10, 74, -7, 90 });
            states[96] = new QUT.Gppg.State(new int[] { 24, 97 });
            states[97] = new QUT.Gppg.State(-4);
            states[98] = new QUT.Gppg.State(-7);
            states[99] = new QUT.Gppg.State(new int[] { 19, 100 });
            states[100] = new QUT.Gppg.State(new int[] { 18, 106, 28, 98 }, new int[] { -4, 101 });
            states[101] = new QUT.Gppg.State(new int[] { 18, 102, 22, 92 });
            states[102] = new QUT.Gppg.State(new int[] { 23, 103 });
            states[103] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85, 27, 15 }, new int[] { -5, 104, -6, 11, -9, 89, -10, 74, -7, 90 });
            states[104] = new QUT.Gppg.State(new int[] { 24, 105 });
            states[105] = new QUT.Gppg.State(-5);
            states[106] = new QUT.Gppg.State(new int[] { 23, 107 });
            states[107] = new QUT.Gppg.State(new int[] { 28, 70, 25, 78, 23, 85, 27, 15 }, new int[] { -5, 108, -6, 11, -9, 89, -10, 74, -7, 90 });
            states[108] = new QUT.Gppg.State(new int[] { 24, 109 });
            states[109] = new QUT.Gppg.State(-6);

            for (int index = 0; index < states.Length; index++)
            {
                states[index].number = index;
            }

            rules[1] = new Rule(-2, new int[] { -1, 3 });
            rules[2] = new Rule(-1, new int[] { -3 });
            rules[3] = new Rule(-3, new int[] { 30, 19, -4, 18, 23, -5, 24 });
            rules[4] = new Rule(-3, new int[] { 30, 19, 18, 23, -5, 24 });
            rules[5] = new Rule(-3, new int[] { 30, 28, 19, -4, 18, 23, -5, 24 });
            rules[6] = new Rule(-3, new int[] { 30, 28, 19, 18, 23, -5, 24 });
            rules[7] = new Rule(-4, new int[] { 28 });
            rules[8] = new Rule(-4, new int[] { -4, 22, 28 });
            rules[9] = new Rule(-5, new int[] { -6, -7, 21 });
            rules[10] = new Rule(-5, new int[] { -7, 21 });
            rules[11] = new Rule(-7, new int[] { 27, -8 });
            rules[12] = new Rule(-6, new int[] { -6, -9 });
            rules[13] = new Rule(-6, new int[] { -9 });
            rules[14] = new Rule(-9, new int[] { 28, 20, -8, 21 });
            rules[15] = new Rule(-9, new int[] { -10, 20, -8, 21 });
            rules[16] = new Rule(-9, new int[] { 25, 19, -8, 18, -9, 26, -9 });
            rules[17] = new Rule(-9, new int[] { 25, 19, -8, 18, -9 });
            rules[18] = new Rule(-9, new int[] { 23, 24 });
            rules[19] = new Rule(-9, new int[] { 23, -6, 24 });
            rules[20] = new Rule(-8, new int[] { -11 });
            rules[21] = new Rule(-8, new int[] { -11, 12, -8 });
            rules[22] = new Rule(-11, new int[] { -12 });
            rules[23] = new Rule(-11, new int[] { -12, 11, -11 });
            rules[24] = new Rule(-12, new int[] { -13 });
            rules[25] = new Rule(-12, new int[] { -13, 4, -13 });
            rules[26] = new Rule(-12, new int[] { -13, 5, -13 });
            rules[27] = new Rule(-12, new int[] { -13, 6, -13 });
            rules[28] = new Rule(-12, new int[] { -13, 7, -13 });
            rules[29] = new Rule(-12, new int[] { -13, 8, -13 });
            rules[30] = new Rule(-12, new int[] { -13, 9, -13 });
            rules[31] = new Rule(-13, new int[] { -14 });
            rules[32] = new Rule(-13, new int[] { -13, 13, -14 });
            rules[33] = new Rule(-13, new int[] { -13, 14, -14 });
            rules[34] = new Rule(-14, new int[] { -15 });
            rules[35] = new Rule(-14, new int[] { -14, 16, -15 });
            rules[36] = new Rule(-14, new int[] { -14, 17, -15 });
            rules[37] = new Rule(-15, new int[] { 13, -15 });
            rules[38] = new Rule(-15, new int[] { 14, -15 });
            rules[39] = new Rule(-15, new int[] { 19, -8, 18 });
            rules[40] = new Rule(-15, new int[] { 29 });
            rules[41] = new Rule(-15, new int[] { 31 });
            rules[42] = new Rule(-15, new int[] { 28 });
            rules[43] = new Rule(-15, new int[] { -10 });
            rules[44] = new Rule(-15, new int[] { -16 });
            rules[45] = new Rule(-15, new int[] { -17 });
            rules[46] = new Rule(-10, new int[] { 28, 15, 28 });
            rules[47] = new Rule(-16, new int[] { 28, 19, 18 });
            rules[48] = new Rule(-16, new int[] { 28, 19, -18, 18 });
            rules[49] = new Rule(-17, new int[] { 32 });
            rules[50] = new Rule(-17, new int[] { 33 });
            rules[51] = new Rule(-18, new int[] { -13 });
            rules[52] = new Rule(-18, new int[] { -18, 22, -13 });
        }

        public RulesParser() : base(null)
        {
        }

        protected override void Initialize()
        {
            this.InitSpecialTokens(2, 3);
            this.InitStates(states);
            this.InitRules(rules);
            this.InitNonTerminals(nonTerms);
        }

        protected override void DoAction(int action)
        {
            switch (action)
            {
                case 2: // ROOT -> rule
                    compile(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 3:
                    CurrentSemanticValue = rule(ValueStack[ValueStack.Depth - 5], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 4:
                    CurrentSemanticValue = rule(empty(), ValueStack[ValueStack.Depth - 2]);
                    break;
                case 5:
                    CurrentSemanticValue = rule(ValueStack[ValueStack.Depth - 5], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 6:
                    CurrentSemanticValue = rule(empty(), ValueStack[ValueStack.Depth - 2]);
                    break;
                case 7:
                    CurrentSemanticValue = argument(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 8:
                    CurrentSemanticValue = arguments(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 9:
                    CurrentSemanticValue = prog(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 10:
                    CurrentSemanticValue = prog(empty(), ValueStack[ValueStack.Depth - 2]);
                    break;
                case 11:
                    CurrentSemanticValue = returnValue(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 12:
                    CurrentSemanticValue = seq(ValueStack[ValueStack.Depth - 2], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 13:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 14:
                    CurrentSemanticValue = assignment(ValueStack[ValueStack.Depth - 4], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 15:
                    CurrentSemanticValue = assignment(ValueStack[ValueStack.Depth - 4], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 16:
                    CurrentSemanticValue = ifstmt(ValueStack[ValueStack.Depth - 5], ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 17:
                    CurrentSemanticValue = ifstmt(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1], empty());
                    break;
                case 18:
                    CurrentSemanticValue = new LexValue { Instructions = new List<Instruction>() };
                    break;
                case 19:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 2];
                    break;
                case 20:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 21:
                    CurrentSemanticValue = or(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 22:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 23:
                    CurrentSemanticValue = and(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 24:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 25:
                    CurrentSemanticValue = eq(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 26:
                    CurrentSemanticValue = ne(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 27:
                    CurrentSemanticValue = lt(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 28:
                    CurrentSemanticValue = le(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 29:
                    CurrentSemanticValue = gt(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 30:
                    CurrentSemanticValue = ge(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 31:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 32:
                    CurrentSemanticValue = plus(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 33:
                    CurrentSemanticValue = minus(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 34:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 35:
                    CurrentSemanticValue = mult(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 36:
                    CurrentSemanticValue = divide(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 37:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 38:
                    CurrentSemanticValue = neg(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 39:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 2];
                    break;
                case 40:
                    CurrentSemanticValue = number(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 41:
                    CurrentSemanticValue = stringg(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 42:
                    CurrentSemanticValue = pushVar(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 43:
                    CurrentSemanticValue = pushVar(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 44:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 45:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 46:
                    CurrentSemanticValue = property(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
                case 47:
                    CurrentSemanticValue = function(ValueStack[ValueStack.Depth - 3], empty());
                    break;
                case 48:
                    CurrentSemanticValue = function(ValueStack[ValueStack.Depth - 4], ValueStack[ValueStack.Depth - 2]);
                    break;
                case 49:
                    CurrentSemanticValue = booll(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 50:
                    CurrentSemanticValue = booll(ValueStack[ValueStack.Depth - 1]);
                    break;
                case 51:
                    CurrentSemanticValue = ValueStack[ValueStack.Depth - 1];
                    break;
                case 52:
                    CurrentSemanticValue = param(ValueStack[ValueStack.Depth - 3], ValueStack[ValueStack.Depth - 1]);
                    break;
            }
        }

        protected override string TerminalToString(int terminal)
        {
            if (aliases != null && aliases.ContainsKey(terminal))
                return aliases[terminal];
            else if (((Token)terminal).ToString() != terminal.ToString(CultureInfo.InvariantCulture))
                return ((Token)terminal).ToString();
            else
                return CharToString((char)terminal);
        }

        /// <summary>
        /// Gets or sets the parse error.
        /// </summary>
        /// <value>
        /// The parse error.
        /// </value>
        public string parseError { get; set; }

        /// <summary>
        /// Gets or sets the parse result.
        /// </summary>
        /// <value>
        /// The parse result.
        /// </value>
        public bool parseResult { get; set; }

        public List<Instruction> InstructionList { get; set; }

        /// <summary>
        /// Parses the specified s.
        /// </summary>
        /// <param name="s">The s.</param>
        public void Parse(string s)
        {
            RulesScanner  scanner = new RulesScanner();
            scanner.SetSource(s, 0);
            this.Scanner = scanner;
            this.parseResult = this.Parse();

            this.parseError = String.Join("\n", scanner.LeerError().ToArray());

        }

        /// <summary>
        /// Generates the stream from string.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        public static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private LexValue compile(LexValue s)
        {
            this.InstructionList = s.Instructions;
            debugInstruction();

            return s;
        }

        #region Sentencia

        private LexValue prog(LexValue s1, LexValue s2)
        {
            if (s1 == null) return s2;
            if (s1.Instructions == null) return s2;

            s1.Instructions.AddRange(s2.Instructions);
            return s1;
        }

        #endregion

        private LexValue empty()
        {
            return null;
        }

        private LexValue returnValue(LexValue s1)
        {
            Instruction ret = new Instruction(EInstruction.Return, 1);
            s1.Instructions.Add(ret);
            return s1;
        }

        private LexValue returnValue2(LexValue s1, LexValue s2)
        {
            Instruction ret = new Instruction(EInstruction.Return, 2);
            Instruction pushVarUno = new Instruction(EInstruction.PushVar, s2.Name);

            s1.Instructions.Add(pushVarUno);
            s1.Instructions.Add(ret);
            return s1;
        }

        private LexValue returnValue3(LexValue s1, LexValue s2, LexValue s3)
        {
            Instruction ret = new Instruction(EInstruction.Return, 3);
            Instruction pushVarUno = new Instruction(EInstruction.PushVar, s2.Name);
            Instruction pushVarDos = new Instruction(EInstruction.PushVar, s3.Name);

            s1.Instructions.Add(pushVarUno);
            s1.Instructions.Add(pushVarDos);
            s1.Instructions.Add(ret);
            return s1;
        }

        private LexValue seq(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            return s1;
        }
        
        private LexValue assignment(LexValue s1, LexValue s2)
        {
            Instruction assignment = null;
            if (s1.Property != null)
            {
                assignment = new Instruction(EInstruction.Assign, s1.Name, s1.Property);
            }
            else
            {
                assignment = new Instruction(EInstruction.Assign, s1.Name);
            }
            s2.Instructions.Add(assignment);
            return s2;
        }

        private LexValue ifstmt(LexValue s1, LexValue s2, LexValue s3)
        {
            if (s3 != null)
            {
                s1.Instructions.Add(new Instruction(EInstruction.If, (s2.Instructions.Count + 2)));
                s2.Instructions.Add(new Instruction(EInstruction.Jump, (s3.Instructions.Count + 1)));
                s1.Instructions.AddRange(s2.Instructions);
                s1.Instructions.AddRange(s3.Instructions);
            }
            else
            {
                s1.Instructions.Add(new Instruction(EInstruction.If, (s2.Instructions.Count + 1)));
                s1.Instructions.AddRange(s2.Instructions);
            }
            return s1;
        }

        private LexValue eq(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction eq = new Instruction(EInstruction.EQ);
            s1.Instructions.Add(eq);

            return s1;
        }

        private LexValue ne(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction ne = new Instruction(EInstruction.NE);
            s1.Instructions.Add(ne);

            return s1;
        }

        private LexValue lt(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            s1.Instructions.Add(new Instruction(EInstruction.LT));
            return s1;
        }

        private LexValue le(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction le = new Instruction(EInstruction.LE);
            s1.Instructions.Add(le);

            return s1;
        }

        private LexValue gt(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction gt = new Instruction(EInstruction.GT);
            s1.Instructions.Add(gt);

            return s1;
        }

        private LexValue ge(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            s1.Instructions.Add(new Instruction(EInstruction.GE));
            return s1;
        }

        private LexValue plus(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction plus = new Instruction(EInstruction.Add);
            s1.Instructions.Add(plus);

            return s1;
        }

        private LexValue minus(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction minus = new Instruction(EInstruction.Substract);
            s1.Instructions.Add(minus);

            return s1;
        }

        private LexValue mult(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction mult = new Instruction(EInstruction.Multiply);
            s1.Instructions.Add(mult);

            return s1;
        }

        private LexValue divide(LexValue s1, LexValue s2)
        {
            s1.Instructions.AddRange(s2.Instructions);
            Instruction divide = new Instruction(EInstruction.Divide);
            s1.Instructions.Add(divide);

            return s1;
        }

        private LexValue neg(LexValue s1)
        {
            Instruction minus = new Instruction(EInstruction.Minus);
            s1.Instructions.Add(minus);
            return s1;
        }

        private LexValue number(LexValue s1)
        {
            LexValue retorno = new LexValue { Instructions = new List<Instruction>() };
            Instruction push = null;
            if (s1.IntegerValue != null)
            {
                push = new Instruction(EInstruction.Push, s1.IntegerValue.Value);
            }
            else if (s1.FloatValue != null)
            {
                push = new Instruction(EInstruction.Push, s1.FloatValue.Value);
            }

            retorno.Instructions.Add(push);
            return retorno;
        }

        private LexValue pushVar(LexValue s1)
        {
            LexValue retorno = new LexValue { Instructions = new List<Instruction>() };
            Instruction push = new Instruction(EInstruction.PushVar, s1.Name, s1.Property);
            retorno.Instructions.Add(push);
            return retorno;
        }
        
        private LexValue function(LexValue s1, LexValue s3)
        {
            LexValue retorno = new LexValue();
            retorno.Instructions = new List<Instruction>();

            Instruction push = null;

            int counter = 0;
            if (s3 != null)
            {
                retorno.Instructions.AddRange(s3.Instructions);
                counter = s3.Counter;
            }

            push = new Instruction(EInstruction.Push, counter);
            retorno.Instructions.Add(push);

            push = new Instruction(EInstruction.Function, s1.Name);
            retorno.Instructions.Add(push);

            return retorno;
        }

        private LexValue param(LexValue s1, LexValue s3)
        {
            s3.Instructions.AddRange(s1.Instructions);
            s3.Counter += s1.Counter;
            
            return s3;
        }
        
        private LexValue rule(LexValue s3, LexValue s6)
        {
            if (s3 != null)
            {
                if (s3.Instructions == null)
                {
                    s3.Instructions = new List<Instruction>();
                }
                s3.Instructions.AddRange(s6.Instructions);
                return s3;
            }
            else
            {
                return s6;
            }
        }
        //G:arguments
        private LexValue arguments(LexValue s1, LexValue s3)
        {
            if (s3.Instructions == null)
            {
                s3.Instructions = new List<Instruction>();
            }
            s3.Instructions.AddRange(s1.Instructions);
            Instruction pop = new Instruction(EInstruction.PopVar, s3.Name);
            s3.Instructions.Add(pop);
            return s3;
        }

        //G:arguments
        private LexValue argument(LexValue s1)
        {
            Instruction pop = null;
            if (s1.Instructions == null)
            {
                s1.Instructions = new List<Instruction>();
            }

            pop = new Instruction(EInstruction.PopVar, s1.Name);
            s1.Instructions.Add(pop);

            return s1;
        }
        
        #region Lógica
        private LexValue or(LexValue s1, LexValue s3)
        {
            s1.Instructions.AddRange(s3.Instructions);
            Instruction or = new Instruction(EInstruction.OR);
            s1.Instructions.Add(or);

            return s1;
        }

        private LexValue and(LexValue s1, LexValue s3)
        {
            s1.Instructions.AddRange(s3.Instructions);
            Instruction and = new Instruction(EInstruction.And);
            s1.Instructions.Add(and);

            return s1;
        }

        #endregion

        private LexValue property(LexValue s1, LexValue s3)
        {
            s1.Property = s3.Name;
            return s1;
        }

        private LexValue stringg(LexValue s1)
        {
            LexValue retorno = new LexValue { Instructions = new List<Instruction>() };
            Instruction push = new Instruction(EInstruction.Push, s1.StringValue.Trim('\''));
            retorno.Instructions.Add(push);
            return retorno;
        }

        private LexValue booll(LexValue s1)
        {
            LexValue retorno = new LexValue { Instructions = new List<Instruction>() };
            Instruction push = new Instruction(EInstruction.Push, s1.BoolValue.Value);
            retorno.Instructions.Add(push);
            return retorno;
        }

        private void debugInstruction()
        {
            foreach (var instruction in InstructionList)
            {
                if (instruction != null)
                {
                    string[] instrucciones = new string[] {instruction.Code.ToString(), instruction.Item != null ? instruction.Item.ToString() : "null", instruction.Property != null ? instruction.Property.ToString() : "null"};
                    string.Join(" ", instrucciones);
                }
            }
        }
    }
}
#pragma warning restore 162, 219, 628, 1591
