// Part of the Unity engine stand-in: Renderer, MeshRenderer, MeshFilter, Mesh, Material, textures, RenderTexture, ParticleSystem (nothing is drawn; each keeps what it is given).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); } }
		/// <summary>This renderer's own copy of its shared material, made on first use as Unity does.</summary>
		public Material material
		{
			get { if (m_materials.Length == 0) m_materials = new[] { new Material(Shader.Find("Diffuse")) }; return materials[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_materials.Length; i++)
					if (m_materials[i] != null && m_materials[i].m_owner != this)
						m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)", m_owner = this };
				return (Material[])m_materials.Clone();
			}
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Gives back the shared mesh itself, creating a new one if none is set, unlike Unity,
		/// which duplicates an assigned shared mesh on first access and gives this filter its own
		/// copy.
		/// </summary>
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds;
	}

	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		internal Renderer m_owner;
		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader _shader) { shader = _shader; }
		public Material(Material _source)
		{
			shader = _source.shader;
			renderQueue = _source.renderQueue;
			m_props = new Dictionary<string, object>(_source.m_props);
			name = _source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string _name, Color _color) { m_props[_name] = _color; }
		public Color GetColor(string _name) { object v; return m_props.TryGetValue(_name, out v) && v is Color ? (Color)v : Color.white; }
		public void SetTexture(string _name, Texture _texture) { m_props[_name] = _texture; }
		public Texture GetTexture(string _name) { object v; return m_props.TryGetValue(_name, out v) ? v as Texture : null; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	/// <summary>A blank texture; LoadImage reads only a PNG's size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int _width, int _height) { width = _width; height = _height; }

		/// <summary>
		/// JPG data gives false here, unlike Unity, which loads both PNG and JPG, and no pixels are
		/// ever decoded.
		/// </summary>
		public bool LoadImage(byte[] _data)
		{
			if (_data == null || _data.Length < 24 || _data[0] != 0x89 || _data[1] != (byte)'P' || _data[2] != (byte)'N' || _data[3] != (byte)'G') return false;
			width = BigEndian(_data, 16);
			height = BigEndian(_data, 20);
			return true;
		}

		static int BigEndian(byte[] _b, int _at) { return _b[_at] << 24 | _b[_at + 1] << 16 | _b[_at + 2] << 8 | _b[_at + 3]; }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public static RenderTexture active;
		static RenderTexture() { Engine.onReset += () => active = null; }

		public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format) { width = _width; height = _height; depth = _depth; format = _format; }
		/// <summary>
		/// Create allocates nothing and always gives true, and Release and DiscardContents do
		/// nothing, unlike Unity, which creates and frees the texture on the GPU.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
	}

	/// <summary>Nothing is simulated: it keeps its settings and its playing state.</summary>
	public class ParticleSystem : Component
	{
		bool m_playing;
		public bool enableEmission = true;

		public bool isPlaying { get { return m_playing; } }

		public void Play(bool _withChildren = true) { Each(_withChildren, p => p.m_playing = true); }
		void Each(bool _withChildren, Action<ParticleSystem> _do)
		{
			if (!_withChildren) { _do(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) _do(p);
		}
	}
}
