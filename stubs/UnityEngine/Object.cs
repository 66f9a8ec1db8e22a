// Stand-in for Unity's engine (UnityEngine): objects, game objects, components and transforms.
// A destroyed object and its components compare equal to null and are false as bool, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool bDestroyed;

		public string name { get; set; }

		static bool IsNull(Object o)
		{
			return o is null || o.bDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool bANull = IsNull(a);
			bool bBNull = IsNull(b);
			return (bANull || bBNull) ? (bANull && bBNull) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Compares references only, so here a destroyed object does not equal null. Unity's Equals
		/// follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives just the name, where Unity's ToString adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float fDelay) { Engine.Destroy(obj, fDelay); }
		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> listComponents = new List<Component>();
		internal bool bAsset;
		internal bool bDestroyPending;
		internal bool bActiveSelf = true;

		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			listComponents.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return bActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return bActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Scripts wake the first time their object becomes active in a loaded scene.</summary>
		public void SetActive(bool bActive)
		{
			bActiveSelf = bActive;
			Engine.Wake(this, true);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in listComponents)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		/// <summary>This object first, then its active children, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] aFound = GetComponentsInChildren<T>();
			return aFound.Length > 0 ? aFound[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> listFound = new List<T>();
			CollectComponents(this, listFound);
			return listFound.ToArray();
		}

		static void CollectComponents<T>(GameObject go, List<T> listFound)
		{
			foreach (Component c in go.listComponents)
			{
				if (c is T t)
				{
					listFound.Add(t);
				}
			}
			foreach (Transform trChild in go.transform.listChildren)
			{
				if (trChild.gameObject.activeInHierarchy)
				{
					CollectComponents(trChild.gameObject, listFound);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			Engine.Attach(this, component);
			return component;
		}

		/// <summary>Live, active scene objects only; prefab assets are never found.</summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		/// <summary>Calls the method on every script of this object, with the value when it takes one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			Engine.SendMessage(this, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken;
		internal bool bStarted;

		/// <summary>Runs to the first yield now, then one step a frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}

	public sealed class Transform : Component
	{
		internal Transform trParent;
		internal readonly List<Transform> listChildren = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return trParent; }
			set
			{
				Vector3 vPosition = position;
				Quaternion qRotation = rotation;
				Vector3 vScale = lossyScale;
				Attach(value);
				position = vPosition;
				rotation = qRotation;
				localScale = trParent is null ? vScale : Divide(vScale, trParent.lossyScale);
			}
		}

		internal void Attach(Transform trNewParent)
		{
			if (trParent is not null)
			{
				trParent.listChildren.Remove(this);
			}
			trParent = trNewParent;
			if (trNewParent is not null)
			{
				trNewParent.listChildren.Add(this);
			}
		}

		Vector3 lossyScale
		{
			get { return trParent is null ? localScale : Vector3.Scale(trParent.lossyScale, localScale); }
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Vector3 position
		{
			get
			{
				return trParent is null ? localPosition
					: trParent.position + trParent.rotation * Vector3.Scale(trParent.lossyScale, localPosition);
			}
			set
			{
				localPosition = trParent is null ? value
					: Divide(Quaternion.Inverse(trParent.rotation) * (value - trParent.position), trParent.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return trParent is null ? localRotation : trParent.rotation * localRotation; }
			set { localRotation = trParent is null ? value : Quaternion.Inverse(trParent.rotation) * value; }
		}

		/// <summary>Setting it turns the object about z so its up axis points along the vector.</summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.Euler(0f, 0f, (float)Math.Atan2(value.y, value.x) * Mathf.Rad2Deg - 90f); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			// Only x and y of the vector count here, turning the object about z. Unity instead
			// rotates in 3D from the x axis onto the full vector.
			set { rotation = Quaternion.Euler(0f, 0f, (float)Math.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
		}

		public int childCount { get { return listChildren.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws its own exception for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return listChildren[index]; }
	}
}
