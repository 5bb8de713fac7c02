// Stand-in for the Unity engine (not the engine): the components, assets and services this
// project calls, each holding what is set on it. The host sets Time.deltaTime, each
// renderer's bounds and each animator's current state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Writes to standard error instead of Unity's console and log file.
			Console.Error.WriteLine(message);
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Shader
	{
		private static Dictionary<string, int> _ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			if ( !_ids.ContainsKey(name) ) _ids[name] = _ids.Count;
			return _ids[name];
		}
	}

	public class Material : Object
	{
		private Dictionary<int, float> _floats = new Dictionary<int, float>();

		public void SetFloat(int id, float value)
		{
			_floats[id] = value;
		}

		public float GetFloat(int id)
		{
			float value;
			_floats.TryGetValue(id, out value);
			return value;
		}
	}

	public class Mesh : Object
	{
	}

	public class Flare : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Bounds bounds;
		private Material[] _materials = new Material[0];

		// The getter hands out a copy, so a change counts only once the array is assigned back.
		public Material[] sharedMaterials
		{
			get { return (Material[]) _materials.Clone(); }
			set { _materials = (Material[]) value.Clone(); }
		}
	}

	public class Light : Behaviour
	{
		public Flare flare;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public struct AnimatorStateInfo
	{
		private string _state;

		public AnimatorStateInfo(string state)
		{
			_state = state;
		}

		public bool IsName(string name)
		{
			return name == _state;
		}
	}

	public class Animator : Behaviour
	{
		public List<string> triggers = new List<string>();
		public string state = "Default";
		private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

		public void SetTrigger(string name)
		{
			// Only records the name here, while Unity's SetTrigger sets a parameter its state
			// machine consumes; no state changes on its own.
			triggers.Add(name);
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			_bools.TryGetValue(name, out value);
			return value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			// The layer argument is ignored, so every layer reports the one state set by the host.
			return new AnimatorStateInfo(state);
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public float startSpeed;
		public Color startColor;
	}
}
