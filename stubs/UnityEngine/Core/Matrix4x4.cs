// Stand-in for Unity's Matrix4x4: a 4x4 matrix kept as its four columns (it applies to column vectors).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		Vector4 c0, c1, c2, c3;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.c0.x = m.c1.y = m.c2.z = m.c3.w = 1f;
				return m;
			}
		}

		public void SetColumn(int i, Vector4 v)
		{
			switch (i)
			{
				case 0: c0 = v; break;
				case 1: c1 = v; break;
				case 2: c2 = v; break;
				case 3: c3 = v; break;
				default: throw new ArgumentOutOfRangeException("i", i, "a 4x4 matrix has columns 0 to 3");
			}
		}

		/// <summary>This matrix times v: the columns added up, each weighted by v's matching component.</summary>
		Vector4 Times(Vector4 v)
		{
			return new Vector4(
				c0.x * v.x + c1.x * v.y + c2.x * v.z + c3.x * v.w,
				c0.y * v.x + c1.y * v.y + c2.y * v.z + c3.y * v.w,
				c0.z * v.x + c1.z * v.y + c2.z * v.z + c3.z * v.w,
				c0.w * v.x + c1.w * v.y + c2.w * v.z + c3.w * v.w);
		}

		/// <summary>Scales by s, then rotates by q, then moves by pos.</summary>
		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 cx = q * new Vector3(s.x, 0f, 0f);
			Vector3 cy = q * new Vector3(0f, s.y, 0f);
			Vector3 cz = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.c0 = new Vector4(cx.x, cx.y, cx.z, 0f);
			m.c1 = new Vector4(cy.x, cy.y, cy.z, 0f);
			m.c2 = new Vector4(cz.x, cz.y, cz.z, 0f);
			m.c3 = new Vector4(pos.x, pos.y, pos.z, 1f);
			return m;
		}

		internal static Matrix4x4 Multiply(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			m.c0 = a.Times(b.c0);
			m.c1 = a.Times(b.c1);
			m.c2 = a.Times(b.c2);
			m.c3 = a.Times(b.c3);
			return m;
		}
	}
}
