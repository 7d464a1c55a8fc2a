// Stand-in for Unity's Hash128: a 128-bit hash written as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Hash128
	{
		readonly string m_Hex;

		Hash128(string hex) { m_Hex = hex; }

		internal static Hash128 Parse(string hashString)
		{
			string hex = (hashString ?? "").Trim().ToLowerInvariant();
			foreach (char c in hex)
				if (!Uri.IsHexDigit(c))
					return new Hash128(new string('0', 32));
			return new Hash128(hex.PadLeft(32, '0'));
		}

		public override string ToString() { return m_Hex ?? new string('0', 32); }
		public override bool Equals(object obj) { return obj is Hash128 && ToString() == obj.ToString(); }
		public override int GetHashCode() { return ToString().GetHashCode(); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}
}
