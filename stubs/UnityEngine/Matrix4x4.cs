// Part of the Unity engine stand-in: UnityEngine.Matrix4x4 (column vectors, m<row><column>).
using System;

namespace UnityEngine {
	public struct Matrix4x4 {
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int _row, int _column] { get { return this[_row + _column * 4]; } set { this[_row + _column * 4] = value; } }
		public float this[int _index] {
			get {
				switch(_index) {
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set {
				switch(_index) {
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

		public Vector4 GetColumn(int _i) { return new Vector4(this[0, _i], this[1, _i], this[2, _i], this[3, _i]); }

		public static Matrix4x4 Scale(Vector3 _v) {
			Matrix4x4 m = identity;
			m.m00 = _v.x; m.m11 = _v.y; m.m22 = _v.z;
			return m;
		}

		/// <summary>
		/// Compares all 16 entries exactly; Unity's == compares the four columns through Vector4's
		/// ==, which allows a tiny tolerance, so nearly equal matrices differ here.
		/// </summary>
		public static bool operator ==(Matrix4x4 _a, Matrix4x4 _b) {
			for(int i = 0; i < 16; i++) if(_a[i] != _b[i]) return false;
			return true;
		}
		public static bool operator !=(Matrix4x4 _a, Matrix4x4 _b) { return !(_a == _b); }
		public override bool Equals(object _other) { return _other is Matrix4x4 && this == (Matrix4x4)_other; }
		public override int GetHashCode() { return GetColumn(0).GetHashCode() ^ GetColumn(1).GetHashCode() << 2 ^ GetColumn(2).GetHashCode() >> 2 ^ GetColumn(3).GetHashCode() >> 1; }
		public override string ToString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int r = 0; r < 4; r++) {
				for(int c = 0; c < 4; c++) sb.Append(Mathf.Str(this[r, c], "F5")).Append(c < 3 ? "\t" : "\n");
			}
			return sb.ToString();
		}
	}
}
