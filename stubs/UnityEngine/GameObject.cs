// Stand-in for the Unity engine (not the engine): objects, components and transforms that
// hold what is set on them, with only the members this project calls. No rendering,
// physics or animation; the host program plays the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null check here; Unity's operator also reads a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o)
		{
			return o != null;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class GameObject : Object
	{
		public Transform transform;
		public string tag = "Untagged";
		private List<Component> _components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; }

		public void SetActive(bool value)
		{
			// Sends no OnEnable or OnDisable here, unlike Unity.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake runs here, whereas Unity's AddComponent calls Awake at once on an active
			// object; the host sends Awake later through Scene.Send.
			T c = new T();
			c.gameObject = this;
			c.name = name;
			_components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach ( Component c in _components )
			{
				if ( c is T found ) return found;
			}
			return default(T);
		}

		// Itself and its active children, as the engine looks.
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive)
		{
			if ( !activeSelf && !includeInactive ) return;
			foreach ( Component c in _components )
			{
				if ( c is T t ) found.Add(t);
			}
			for ( int i = 0; i < transform.childCount; ++i )
			{
				transform.GetChild(i).gameObject.Collect(found, includeInactive);
			}
		}

		// Calls the named method, private or not, on each enabled MonoBehaviour of this object,
		// as the engine calls Awake, Start, Update and the events.
		public void SendMessage(string methodName, object value)
		{
			foreach ( Component c in _components.ToArray() )
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ( b == null || !b.enabled ) continue;
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing method is skipped silently here, while Unity's default RequireReceiver
				// option logs an error when no component takes the message.
				if ( m != null )
				{
					m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { value }, null);
				}
			}
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		private Transform _parent;
		private List<Transform> _children = new List<Transform>();

		public Vector3 position
		{
			get { return _parent ? _parent.rotation * localPosition + _parent.position : localPosition; }
			set { localPosition = _parent ? Quaternion.Inverse(_parent.rotation) * (value - _parent.position) : value; }
		}

		public Quaternion rotation
		{
			get { return _parent ? _parent.rotation * localRotation : localRotation; }
			set { localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if ( _parent ) _parent._children.Remove(this);
				_parent = value;
				if ( _parent ) _parent._children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}
	}
}
