/*
 * A ghost round-trips through ToBytes and FromBytes; Save and Load wrap them with a file,
 * LoadFromBase64String with a base64 string, and each load answers null instead of throwing for a
 * missing file, bad base64, a wrong header or a truncated stream.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A recorded run: the car it was driven with, its race time and timed samples of its motion.
/// Stored as bytes in a file or as a base64 string.
/// </summary>
public class GhostData
{
	/// <summary>
	/// Every ghost starts with these four bytes; FromBytes rejects data that does not.
	/// </summary>
	const int MAGIC = 0x47485354;
	
	public struct Sample
	{
		public float time;
		public Vector3 position;
		public Quaternion rotation;
	}
	
	public float raceTime;
	public Dictionary<string, int> carData = new Dictionary<string, int>();
	public float speed;
	public float accel;
	public float stiffness;
	public List<Sample> samples = new List<Sample>();
	
	public static GhostData Load(string _path)
	{
		if(string.IsNullOrEmpty(_path) || !File.Exists(_path))
		{
			return null;
		}
		return FromBytes(File.ReadAllBytes(_path));
	}
	
	public static GhostData LoadFromBase64String(string _data)
	{
		if(string.IsNullOrEmpty(_data))
		{
			return null;
		}
		try
		{
			return FromBytes(Convert.FromBase64String(_data));
		}
		catch(FormatException)
		{
			return null;
		}
	}
	
	public void Save(string _path)
	{
		// Creates the parent folders first, since WriteAllBytes fails on a missing directory.
		string dir = Path.GetDirectoryName(_path);
		if(!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllBytes(_path, ToBytes());
	}
	
	public byte[] ToBytes()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		// Layout, little-endian: magic, four floats, a part count with a length-prefixed key and
		// an int per part, then a sample count with eight floats (32 bytes) per sample, so 600
		// samples take 19200 bytes.
		w.Write(MAGIC);
		w.Write(raceTime);
		w.Write(speed);
		w.Write(accel);
		w.Write(stiffness);
		w.Write(carData.Count);
		foreach(KeyValuePair<string, int> pair in carData)
		{
			w.Write(pair.Key);
			w.Write(pair.Value);
		}
		w.Write(samples.Count);
		foreach(Sample s in samples)
		{
			w.Write(s.time);
			w.Write(s.position.x); w.Write(s.position.y); w.Write(s.position.z);
			w.Write(s.rotation.x); w.Write(s.rotation.y); w.Write(s.rotation.z); w.Write(s.rotation.w);
		}
		w.Flush();
		return stream.ToArray();
	}
	
	/// <summary>
	/// Null when the bytes are not a ghost.
	/// </summary>
	public static GhostData FromBytes(byte[] _bytes)
	{
		try
		{
			BinaryReader r = new BinaryReader(new MemoryStream(_bytes));
			// Only a short stream is caught below; any other reader exception reaches the caller.
			if(r.ReadInt32() != MAGIC)
			{
				return null;
			}
			GhostData data = new GhostData();
			data.raceTime = r.ReadSingle();
			data.speed = r.ReadSingle();
			data.accel = r.ReadSingle();
			data.stiffness = r.ReadSingle();
			int nParts = r.ReadInt32();
			for(int i = 0; i < nParts; i++)
			{
				string key = r.ReadString();
				// A repeated key keeps its last value.
				data.carData[key] = r.ReadInt32();
			}
			int nSamples = r.ReadInt32();
			for(int i = 0; i < nSamples; i++)
			{
				Sample s;
				s.time = r.ReadSingle();
				s.position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				s.rotation = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				data.samples.Add(s);
			}
			return data;
		}
		catch(EndOfStreamException)
		{
			return null;
		}
	}
}
