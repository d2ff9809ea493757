/*
 * Declares shared constants: opcodes for a stack-based instruction set, a State severity scale,
 * and numeric Token codes for grammar terminals.
 */
using QUT.GplexBuffers;
using QUT.Gppg;

namespace Compiler{
    public enum EInstruction {
        /// <summary>
        /// Numbering starts at 1 and the rest follow on, so PushVar is 2 and Assign is 3.
        /// </summary>
        Push = 1,
        PushVar,
        Assign,

        Add,
        Substract,
        Multiply,
        Divide,
        
        EQ,     //  ==
        NE,     //  !=
        LT,     //  <
        LE,     //  <=
        GT,     //  >
        GE,     //  >=

        Minus,
        Not,

        Function,   // call
        PopVar,     // remove variable from stack

        And,    // &&
        OR,     // ||

        If,
        Jump,
        Return
    }

public enum State {
    Ok = 1,
    Warning,
    Error,
    Information
}
}

namespace Compiler{
    using System.Linq;
    using QUT.Gppg;

/// <summary>
/// Codes start at 2 with error and 3 for EOF, and every terminal keeps an explicit fixed number.
/// </summary>
internal enum Token {error=2,EOF=3,EQ=4,NE=5,LT=6,LE=7
	,GT=8,GE=9,NOT=10,AND=11,OR=12,PLUS=13,MINUS=14,DOT=15
	,MULT=16,DIVIDE=17,RPAREN=18,LPAREN=19,ASSIGN=20,SEMICOLON=21,COMMA=22,BLOCKOPEN=23
	,BLOCKCLOSE=24,IF=25,ELSE=26,RETURN=27,NAME=28,NUMBER=29,FUNCTION=30,STRING=31
	,TRUE=32,FALSE=33};
}
