/*
 * Compiles source text by running a RulesParser over it and wrapping the outcome in a
 * CompilerResult: the parser's instruction list with an Ok state, or its error text with an Error
 * state. Instruction pairs an operation code with an optional operand and property name, and
 * LexValue carries a token's typed values.
 */
using System.Collections.Generic;
using System.Text.Json;
using Compiler;





namespace Compiler
{
	public class Compiler
	{
		/// <summary>
		/// Instructions is null on failure, so callers check State before reading the list.
		/// </summary>
		public static CompilerResult Compile(string code)
		{
			CompilerResult result = new CompilerResult();
			RulesParser parser = new RulesParser();
			parser.Parse(code);
			if (parser.parseResult == true)
			{
				result.Instructions = parser.InstructionList;
				result.State = State.Ok;
				result.Message = "";
			}
			else
			{
				result.Instructions = null;
				result.State = State.Error;
				result.Message = parser.parseError;
			}
			return result;
		}
	}

	public class CompilerResult
	{
		public State State { get; set; }
		public string Message { get; set; }
		public List<Instruction> Instructions { get; set; }
	}

	public class Instruction
	{
		public Instruction(EInstruction code)
		{
			this.Code = code;
		}
		public Instruction(EInstruction code, object item)
		{
			this.Code = code;
			this.Item = item;
		}
		public Instruction(EInstruction code, object item, string property)
		{
			this.Code = code;
			this.Item = item;
			this.Property = property;
		}
		public Instruction(EInstruction code, object item, int counter)
		{
			this.Code = code;
			this.Item = item;
		}
		public EInstruction Code { get; set; }
		public object Item { get; set; }
		public string Property { get; set; }
	}

	public class LexValue
	{
		/// <summary>
		/// Typed values start null, so an unset value stays distinct from zero or false; Counter
		/// starts at 1.
		/// </summary>
		public LexValue()
		{
			this.IntegerValue = null;
			this.FloatValue = null;
			this.BoolValue = null;
			this.Counter = 1;
		}
		public List<Instruction> Instructions { get; set;}
		public int? IntegerValue {get; set;}
		public float? FloatValue{get; set;}
		public string StringValue{get; set;}
		public bool? BoolValue{get; set;}
		public string Name{get; set;}
		public string Property{get; set;}
		public int Counter{get; set;}
	}
}
