// Part of the Unity engine stand-in: Renderer, MeshRenderer, MeshFilter, Mesh, Material, textures, RenderTexture, ParticleSystem (nothing is drawn; each keeps what it is given).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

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
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = f.sharedMesh.bounds;
				return Physics.WorldBounds(transform, b.center, b.size);
			}
		}
		/// <summary>No camera culls here: an enabled renderer on an active object counts as visible.</summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		int[] m_triangles = new int[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			bounds = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) bounds.Encapsulate(v);
		}
		public void Clear() { m_vertices = new Vector3[0]; m_triangles = new int[0]; bounds = new Bounds(); }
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
		public bool HasProperty(string _name) { return m_props.ContainsKey(_name); }
		public void SetColor(string _name, Color _color) { m_props[_name] = _color; }
		public Color GetColor(string _name) { object v; return m_props.TryGetValue(_name, out v) && v is Color ? (Color)v : Color.white; }
		public void SetTexture(string _name, Texture _texture) { m_props[_name] = _texture; }
		public Texture GetTexture(string _name) { object v; return m_props.TryGetValue(_name, out v) ? v as Texture : null; }
		public void SetFloat(string _name, float _value) { m_props[_name] = _value; }
		public float GetFloat(string _name) { object v; return m_props.TryGetValue(_name, out v) && v is float ? (float)v : 0f; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	/// <summary>A blank texture; LoadImage reads only a PNG's size and keeps its bytes.</summary>
	public class Texture2D : Texture
	{
		byte[] m_png;

		public Texture2D(int _width, int _height) { width = _width; height = _height; }

		public bool LoadImage(byte[] _data)
		{
			if (_data == null || _data.Length < 24 || _data[0] != 0x89 || _data[1] != (byte)'P' || _data[2] != (byte)'N' || _data[3] != (byte)'G') return false;
			width = BigEndian(_data, 16);
			height = BigEndian(_data, 20);
			m_png = (byte[])_data.Clone();
			return true;
		}
		public void Apply() { }
		public byte[] EncodeToPNG() { return m_png != null ? (byte[])m_png.Clone() : BlankPng(width, height); }

		static int BigEndian(byte[] _b, int _at) { return _b[_at] << 24 | _b[_at + 1] << 16 | _b[_at + 2] << 8 | _b[_at + 3]; }

		// A fully transparent RGBA image of that size.
		static byte[] BlankPng(int _w, int _h)
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			Put(ihdr, 0, _w); Put(ihdr, 4, _h); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(ms, "IHDR", ihdr);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(new byte[_h * (1 + _w * 4)], 0, _h * (1 + _w * 4));
			Chunk(ms, "IDAT", z.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}
		static void Put(byte[] _b, int _at, int _v) { _b[_at] = (byte)(_v >> 24); _b[_at + 1] = (byte)(_v >> 16); _b[_at + 2] = (byte)(_v >> 8); _b[_at + 3] = (byte)_v; }
		static void Chunk(Stream _s, string _type, byte[] _data)
		{
			var b = new byte[12 + _data.Length];
			Put(b, 0, _data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)_type[i];
			Buffer.BlockCopy(_data, 0, b, 8, _data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + _data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Put(b, 8 + _data.Length, (int)~crc);
			_s.Write(b, 0, b.Length);
		}
	}

	public class RenderTexture : Texture
	{
		bool m_created;
		public int depth;
		public RenderTextureFormat format;
		public static RenderTexture active;
		static RenderTexture() { Engine.onReset += () => active = null; }

		public RenderTexture(int _width, int _height, int _depth) : this(_width, _height, _depth, RenderTextureFormat.Default) { }
		public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format) { width = _width; height = _height; depth = _depth; format = _format; }
		public bool Create() { m_created = true; return true; }
		public bool IsCreated() { return m_created; }
		public void Release() { m_created = false; }
		public void DiscardContents() { }
	}

	/// <summary>Nothing is simulated: it keeps its settings, its playing state and how many particles were emitted.</summary>
	public class ParticleSystem : Component
	{
		bool m_playing, m_paused;
		int m_alive;
		public bool enableEmission = true, loop = true, playOnAwake = true;
		public float emissionRate = 10f, startSize = 1f, startSpeed = 5f, startLifetime = 5f;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		/// <summary>Host side: every particle Emit was asked for.</summary>
		public int emittedCount;

		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !m_playing; } }
		public int particleCount { get { return Math.Min(m_alive, maxParticles); } }

		public void Play(bool _withChildren = true) { Each(_withChildren, p => { p.m_playing = true; p.m_paused = false; }); }
		public void Stop(bool _withChildren = true) { Each(_withChildren, p => { p.m_playing = p.m_paused = false; }); }
		public void Pause(bool _withChildren = true) { Each(_withChildren, p => p.m_paused = p.m_playing); }
		public void Clear(bool _withChildren = true) { Each(_withChildren, p => p.m_alive = 0); }
		public void Emit(int _count) { emittedCount += _count; m_alive += _count; }
		void Each(bool _withChildren, Action<ParticleSystem> _do)
		{
			if (!_withChildren) { _do(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) _do(p);
		}
	}
}
