// Part of the Unity engine stand-in: UnityEngine.Color and Color32.
namespace UnityEngine {
	public struct Color {
		public float r, g, b, a;

		public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
		public Color(float _r, float _g, float _b) { r = _r; g = _g; b = _b; a = 1f; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }

		public static Color Lerp(Color _a, Color _b, float _t) {
			_t = Mathf.Clamp01(_t);
			return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
		}

		public static Color operator +(Color _a, Color _b) { return new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a); }
		public static Color operator -(Color _a, Color _b) { return new Color(_a.r - _b.r, _a.g - _b.g, _a.b - _b.b, _a.a - _b.a); }
		public static Color operator *(Color _a, Color _b) { return new Color(_a.r * _b.r, _a.g * _b.g, _a.b * _b.b, _a.a * _b.a); }
		public static Color operator *(Color _a, float _f) { return new Color(_a.r * _f, _a.g * _f, _a.b * _f, _a.a * _f); }
		public static Color operator *(float _f, Color _a) { return _a * _f; }
		public static Color operator /(Color _a, float _f) { return new Color(_a.r / _f, _a.g / _f, _a.b / _f, _a.a / _f); }
		public static bool operator ==(Color _a, Color _b) { return (Vector4)_a == (Vector4)_b; }
		public static bool operator !=(Color _a, Color _b) { return !(_a == _b); }
		public static implicit operator Vector4(Color _c) { return new Vector4(_c.r, _c.g, _c.b, _c.a); }
		public static implicit operator Color(Vector4 _v) { return new Color(_v.x, _v.y, _v.z, _v.w); }

		public override bool Equals(object _other) {
			if(!(_other is Color)) return false;
			Color c = (Color)_other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() {
			return "RGBA(" + Mathf.Str(r, "F3") + ", " + Mathf.Str(g, "F3") + ", " + Mathf.Str(b, "F3") + ", " + Mathf.Str(a, "F3") + ")";
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }

		public static Color32 Lerp(Color32 _a, Color32 _b, float _t) {
			_t = Mathf.Clamp01(_t);
			return new Color32((byte)(_a.r + (_b.r - _a.r) * _t), (byte)(_a.g + (_b.g - _a.g) * _t), (byte)(_a.b + (_b.b - _a.b) * _t), (byte)(_a.a + (_b.a - _a.a) * _t));
		}
		public static implicit operator Color32(Color _c) {
			return new Color32((byte)(Mathf.Clamp01(_c.r) * 255f), (byte)(Mathf.Clamp01(_c.g) * 255f), (byte)(Mathf.Clamp01(_c.b) * 255f), (byte)(Mathf.Clamp01(_c.a) * 255f));
		}
		public static implicit operator Color(Color32 _c) { return new Color(_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f); }

		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}
}
