/*
 * Wraps a multiplicative congruential generator (seed times 16807, modulo 2^31 − 1) as a script
 * object. Its script functions Next and Range draw from the same sequence as the C# members Range
 * and RandomSeed, so every call from either side advances the one shared seed.
 */
using System;
using System.Collections.Generic;
using ScriptLanguage.VirtualMachine;
using ScriptLanguage.Shared;

namespace TurnBattleSimulation
{
	public class Random : ScriptObject
	{
		private static ScriptObjectDefinition staticDefinition;
		public const uint MaxValue = 2147483647;
		private ulong seed;
		
		public Random (int seed)
		{
			// A seed of 0 stays 0, so every later value is 0.
			this.seed = (ulong)seed;
		}
		
		public static ScriptObjectDefinition GetStaticDefinition()
		{
			if (staticDefinition == null)
			{
				var variableDefinitions = new List<VariableDefinition>();
				var functions = new List<Function>();
				var constants = new List<ConstantDefinition>();
				
				functions.Add(Function.CreateObjectFunction("int Next()", null));
				functions.Add(Function.CreateObjectFunction("int Range(int min, int max)", null));

				staticDefinition = new ScriptObjectDefinition("Random", variableDefinitions, functions, constants);
			}
			
			return staticDefinition;
		}
		
		/// <summary>
		/// Returns null until GetStaticDefinition has run once.
		/// </summary>
		public ScriptObjectDefinition GetScriptObjectDefinition ()
		{
			return staticDefinition;
		}
		
		public void GetVariableValue (string name, Variable returnValue)
		{
		}
		
		public void SetVariableValue (string name, Variable value)
		{
		}
		
		public void CallFunction (string name, Process process, Stack stack, Variable returnValue)
		{
			switch (name)
			{
			case "Next": returnValue.SetInt(NextInt()); break;
			case "Range": returnValue.SetInt(Range(stack.GetVarInt(0), stack.GetVarInt(1))); break;
			}
		}

		/// <summary>
		/// Return a random number in the interval [0, 2^31)
		/// </summary>
		private int NextInt()
		{
			// After this step the seed is below M, so the cast to int cannot overflow.
			this.seed = A * this.seed % M;
			return (int)this.seed;
		}
		
		/// <summary>
		/// Return a random number in the interval [0, 2^31)
		/// </summary>
		public int RandomSeed
		{
			// Reading this property advances the generator just as Next does.
			get { return NextInt(); }
		}

		public int Range(int min, int max)
		{
			// Example: val = 1073741823 with min 0 and max 100 gives 107374182300 / 2147483647 =
			// 49. Since val is below M, the result lies in [min, max) whenever max > min.
			long val = NextInt();
			int newVal = (int)(min + val * (max - min) / (long)M);
            return newVal;
		}
		
		private const ulong A = 16807;
		private const ulong M = int.MaxValue;
	}
}
