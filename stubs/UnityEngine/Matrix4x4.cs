// Stand-in for UnityEngine.Matrix4x4 (Unity engine): 4x4 (value type) with TRS, product, inverse and point/vector transforms.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		System.Numerics.Matrix4x4 m;
		[System.Diagnostics.CodeAnalysis.UnscopedRef] ref float At(int i) { return ref System.Runtime.CompilerServices.Unsafe.Add(ref m.M11, i); }
		public float this[int row, int column] { get { return At(row * 4 + column); } set { At(row * 4 + column) = value; } }
		public float this[int index] { get { return At((index % 4) * 4 + index / 4); } set { At((index % 4) * 4 + index / 4) = value; } }
		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { var r = zero; r[0, 0] = r[1, 1] = r[2, 2] = r[3, 3] = 1; return r; } }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			var r = identity;
			Vector3 x = q * new Vector3(s.x, 0, 0), y = q * new Vector3(0, s.y, 0), z = q * new Vector3(0, 0, s.z);
			r[0, 0] = x.x; r[1, 0] = x.y; r[2, 0] = x.z;
			r[0, 1] = y.x; r[1, 1] = y.y; r[2, 1] = y.z;
			r[0, 2] = z.x; r[1, 2] = z.y; r[2, 2] = z.z;
			r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
			return r;
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = zero;
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { float s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j]; r[i, j] = s; }
			return r;
		}
		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
		public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
		public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3], this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3], this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]); }
		/// <summary>
		/// Unity divides by w unconditionally, giving infinities or NaN when w is 0; this stub
		/// leaves the point undivided when w is 0 or 1.
		/// </summary>
		public Vector3 MultiplyPoint(Vector3 p) { Vector3 v = MultiplyPoint3x4(p); float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3]; return w != 0 && w != 1 ? v / w : v; }
		public Vector3 MultiplyVector(Vector3 p) { return new Vector3(this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z, this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z, this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z); }
		// Gauss-Jordan inverse.
		public Matrix4x4 inverse
		{
			get
			{
				var a = new double[4, 8];
				for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (System.Math.Abs(a[i, c]) > System.Math.Abs(a[p, c])) p = i;
					if (System.Math.Abs(a[p, c]) < 1e-12) return zero;
					for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
					double d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int i = 0; i < 4; i++) if (i != c) { double f = a[i, c]; for (int j = 0; j < 8; j++) a[i, j] -= f * a[c, j]; }
				}
				var r = zero;
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = (float)a[i, j + 4];
				return r;
			}
		}
	}
}
