// Stand-in for Unity's engine (UnityEngine): the host's part that Unity keeps to itself. It holds
// the scene's objects, loads the scene, clones prefabs and runs the frame loop, calling the
// scripts' Awake, Start, Update and OnTrigger* by name as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame lasts exactly this long, so Time.time after n steps is n/60 seconds (120
		/// steps give 2 seconds). Unity's frame times vary with the machine.
		/// </summary>
		public const float fFrameTime = 1f / 60f;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public bool bDone;
		}

		static readonly List<GameObject> listObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> listPendingStart = new List<MonoBehaviour>();
		static readonly List<Routine> listRoutines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> listDestroys = new List<KeyValuePair<Object, float>>();
		static HashSet<(Collider2D, Collider2D)> setOverlaps = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> dictMethods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> dictCopyFields = new Dictionary<Type, FieldInfo[]>();
		static bool bLoaded;
		internal static int iFrame;
		static Camera cameraMain;

		/// <summary>Exceptions thrown by scripts; like Unity, the loop logs them and goes on.</summary>
		public static int exceptionCount { get; private set; }

		/// <summary>Ends the scene's objects and resets time, input, physics, prefs and audio: a fresh start.</summary>
		public static void Reset()
		{
			listObjects.ForEach(DestroyNow);
			listObjects.Clear();
			listPendingStart.Clear();
			listRoutines.Clear();
			listDestroys.Clear();
			setOverlaps.Clear();
			bLoaded = false;
			iFrame = 0;
			cameraMain = null;
			exceptionCount = 0;
			Time.time = 0f;
			Input.Reset();
			Physics2D.Reset();
			PlayerPrefs.Load();
			Application.quitRequested = false;
			AudioSource.clipsStarted.Clear();
		}

		/// <summary>Turns a built object and its children into a prefab asset that never runs.</summary>
		public static GameObject AsPrefab(GameObject go)
		{
			go.bAsset = true;
			listObjects.Remove(go);
			foreach (Transform trChild in go.transform.listChildren)
			{
				AsPrefab(trChild.gameObject);
			}
			return go;
		}

		/// <summary>Live scene objects in creation order.</summary>
		public static IEnumerable<GameObject> sceneObjects
		{
			get { return listObjects.FindAll(go => !go.bDestroyed); }
		}

		/// <summary>Awake on every active scene object, in creation order.</summary>
		public static void LoadScene()
		{
			bLoaded = true;
			foreach (GameObject go in listObjects.ToArray())
			{
				Wake(go, false);
			}
		}

		public static void Run(float fSeconds)
		{
			int iFrames = (int)Math.Round(fSeconds / fFrameTime);
			for (int i = 0; i < iFrames && !Application.quitRequested; i++)
			{
				Step();
			}
		}

		public static void Step()
		{
			iFrame++;
			Time.time = iFrame * fFrameTime;
			Input.NextFrame();
			RunPendingStarts();

			int iCount = listObjects.Count;
			for (int i = 0; i < iCount; i++)
			{
				GameObject go = listObjects[i];
				for (int c = 0; c < go.listComponents.Count; c++)
				{
					if (go.listComponents[c] is MonoBehaviour mb && mb.bStarted && mb.enabled && IsRunning(go))
					{
						Call(mb, "Update", null);
					}
				}
			}

			// Coroutines resume after every Update, then trigger messages are sent, then due
			// destroys run. In Unity, trigger callbacks come from the physics step, which runs
			// before Update.
			RunCoroutines();
			RunTriggers();
			RunDestroys();
		}

		internal static void Register(GameObject go)
		{
			listObjects.Add(go);
		}

		static bool IsLive(GameObject go)
		{
			return bLoaded && !go.bAsset && !go.bDestroyed;
		}

		static bool IsRunning(GameObject go)
		{
			return !go.bDestroyed && go.activeInHierarchy;
		}

		internal static void Attach(GameObject go, Component component)
		{
			component.gameObject = go;
			go.listComponents.Add(component);
			FillSerializedLists(component);
			if (component is MonoBehaviour mb && IsLive(go) && go.activeInHierarchy)
			{
				WakeBehaviour(mb);
			}
		}

		internal static void Wake(GameObject go, bool bChildren)
		{
			if (!IsLive(go) || !go.activeInHierarchy)
			{
				return;
			}
			for (int c = 0; c < go.listComponents.Count; c++)
			{
				if (go.listComponents[c] is MonoBehaviour mb && !mb.bAwoken)
				{
					WakeBehaviour(mb);
				}
			}
			if (bChildren)
			{
				foreach (Transform trChild in go.transform.listChildren.ToArray())
				{
					Wake(trChild.gameObject, true);
				}
			}
		}

		static void WakeBehaviour(MonoBehaviour mb)
		{
			mb.bAwoken = true;
			listPendingStart.Add(mb);
			Call(mb, "Awake", null);
		}

		/// <summary>Every pending Start, including those of objects made by another Start, before any Update.</summary>
		static void RunPendingStarts()
		{
			List<MonoBehaviour> listWaiting = new List<MonoBehaviour>();
			while (listPendingStart.Count > 0)
			{
				MonoBehaviour[] aBatch = listPendingStart.ToArray();
				listPendingStart.Clear();
				foreach (MonoBehaviour mb in aBatch)
				{
					if (mb.bDestroyed)
					{
						continue;
					}
					if (!mb.enabled || !mb.gameObject.activeInHierarchy)
					{
						listWaiting.Add(mb);
						continue;
					}
					mb.bStarted = true;
					Call(mb, "Start", null);
				}
			}
			listPendingStart.AddRange(listWaiting);
		}

		/// <summary>The most derived method of that name, whatever its access, with at most one parameter.</summary>
		static MethodInfo FindMethod(Type type, string strMethod)
		{
			if (dictMethods.TryGetValue((type, strMethod), out MethodInfo cached))
			{
				return cached;
			}
			MethodInfo found = null;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = Array.Find(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
					m => m.Name == strMethod && m.GetParameters().Length <= 1);
			}
			dictMethods[(type, strMethod)] = found;
			return found;
		}

		static bool Call(MonoBehaviour mb, string strMethod, object arg)
		{
			MethodInfo method = FindMethod(mb.GetType(), strMethod);
			if (method == null)
			{
				return false;
			}
			try
			{
				object[] aArgs = method.GetParameters().Length == 0 ? null : new object[] { arg };
				method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, aArgs, null);
			}
			catch (Exception e)
			{
				exceptionCount++;
				Debug.LogError(e);
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string strMethod, object value)
		{
			bool bReceived = false;
			foreach (Component c in go.listComponents.ToArray())
			{
				if (c is MonoBehaviour mb && Call(mb, strMethod, value))
				{
					bReceived = true;
				}
			}
			if (!bReceived)
			{
				Debug.LogError("SendMessage " + strMethod + " has no receiver on " + go.name);
			}
		}

		internal static GameObject Find(string strName)
		{
			return listObjects.Find(go => !go.bDestroyed && go.name == strName && go.activeInHierarchy);
		}

		internal static Camera FindMainCamera()
		{
			if (cameraMain == null || !cameraMain.gameObject.activeInHierarchy)
			{
				GameObject go = listObjects.Find(o => !o.bDestroyed && o.tag == "MainCamera" && o.activeInHierarchy);
				cameraMain = go == null ? null : go.GetComponent<Camera>();
			}
			return cameraMain;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				listRoutines.Add(new Routine { owner = owner, routine = routine });
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			listRoutines.ForEach(r => r.bDone |= ReferenceEquals(r.owner, owner));
		}

		static void RunCoroutines()
		{
			int iCount = listRoutines.Count;
			for (int i = 0; i < iCount; i++)
			{
				Routine r = listRoutines[i];
				if (r.bDone || r.owner.bDestroyed)
				{
					r.bDone = true;
					continue;
				}
				// A routine whose owner is inactive pauses here and resumes when the owner is
				// reactivated. Unity stops an object's coroutines when the object is deactivated.
				if (!r.owner.gameObject.activeInHierarchy)
				{
					continue;
				}
				try
				{
					// Every routine moves on once per frame, whatever it yielded, so a
					// WaitForSeconds and a null both resume next frame. Unity waits for the
					// yielded instruction to finish.
					r.bDone = !r.routine.MoveNext();
				}
				catch (Exception e)
				{
					exceptionCount++;
					Debug.LogError(e);
					r.bDone = true;
				}
			}
			listRoutines.RemoveAll(r => r.bDone);
		}

		/// <summary>
		/// Pairs of overlapping circles whose layers collide get OnTriggerEnter2D on their first frame
		/// and OnTriggerStay2D after. An object joins once its scripts have started.
		/// </summary>
		static void RunTriggers()
		{
			List<CircleCollider2D> listColliders = new List<CircleCollider2D>();
			List<Vector2> listPositions = new List<Vector2>();
			foreach (GameObject go in listObjects)
			{
				if (!IsRunning(go) || go.bDestroyPending || go.listComponents.Exists(c => c is MonoBehaviour mb && mb.enabled && !mb.bStarted))
				{
					continue;
				}
				foreach (Component c in go.listComponents)
				{
					if (c is CircleCollider2D collider && collider.enabled)
					{
						listColliders.Add(collider);
						listPositions.Add(go.transform.position);
					}
				}
			}

			HashSet<(Collider2D, Collider2D)> setNow = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < listColliders.Count; i++)
			{
				for (int j = i + 1; j < listColliders.Count; j++)
				{
					CircleCollider2D a = listColliders[i];
					CircleCollider2D b = listColliders[j];
					float fReach = a.radius + b.radius;
					// Any two enabled CircleCollider2D components count, with no isTrigger flag or
					// Rigidbody2D needed. Unity sends trigger messages only when one collider is a
					// trigger and one of the pair has a Rigidbody2D.
					if (Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)
						|| (listPositions[i] - listPositions[j]).sqrMagnitude > fReach * fReach)
					{
						continue;
					}
					string strMethod = setOverlaps.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					setNow.Add((a, b));
					SendTrigger(a.gameObject, strMethod, b);
					SendTrigger(b.gameObject, strMethod, a);
				}
			}
			// Pairs that stopped overlapping simply drop out of the set and get no
			// OnTriggerExit2D, unlike Unity, which sends it when an overlap ends.
			setOverlaps = setNow;
		}

		static void SendTrigger(GameObject go, string strMethod, Collider2D other)
		{
			for (int c = 0; c < go.listComponents.Count; c++)
			{
				if (IsRunning(go) && !go.bDestroyPending && !other.gameObject.bDestroyPending && go.listComponents[c] is MonoBehaviour mb)
				{
					Call(mb, strMethod, other);
				}
			}
		}

		internal static void Destroy(Object obj, float fDelay)
		{
			if (obj is null || obj.bDestroyed)
			{
				return;
			}
			if (fDelay <= 0f && obj is GameObject go)
			{
				go.bDestroyPending = true;
			}
			listDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + fDelay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> listDue = listDestroys.FindAll(p => p.Value <= Time.time + 1e-4f);
			listDestroys.RemoveAll(p => p.Value <= Time.time + 1e-4f);
			listDue.ForEach(p => DestroyNow(p.Key));
			listObjects.RemoveAll(go => go.bDestroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.bDestroyed)
			{
				return;
			}
			// Destroyed scripts get no OnDisable or OnDestroy call here, unlike Unity, which calls
			// both.
			obj.bDestroyed = true;
			if (obj is GameObject go)
			{
				foreach (Transform trChild in go.transform.listChildren.ToArray())
				{
					DestroyNow(trChild.gameObject);
				}
				go.listComponents.ForEach(c => c.bDestroyed = true);
				go.transform.Attach(null);
			}
			else if (obj is Component component)
			{
				component.gameObject.listComponents.Remove(component);
			}
		}

		/// <summary>
		/// Clones the object and its children. Every component is a new instance with its fields
		/// copied; references into the original's hierarchy point at the clone's counterparts, and
		/// lists and arrays are copied. The clone wakes at once.
		/// </summary>
		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject goOriginal = original as GameObject ?? (original as Component).gameObject;
			Dictionary<object, object> dictMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject goClone = CloneObjects(goOriginal, dictMap);
			goClone.name = goOriginal.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in dictMap)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					foreach (FieldInfo field in GetCopyFields(c.GetType()))
					{
						// Every field is copied, private and non-serialized ones included, and
						// instances of other classes are shared rather than duplicated. Unity's
						// clone copies only serialized fields and gives serializable classes their
						// own copies.
						field.SetValue(pair.Value, Remap(field.GetValue(c), dictMap));
					}
				}
			}
			Wake(goClone, true);
			return (T)dictMap[original];
		}

		static GameObject CloneObjects(GameObject goOriginal, Dictionary<object, object> dictMap)
		{
			GameObject goClone = new GameObject(goOriginal.name);
			goClone.layer = goOriginal.layer;
			goClone.tag = goOriginal.tag;
			goClone.bActiveSelf = goOriginal.bActiveSelf;
			dictMap[goOriginal] = goClone;
			dictMap[goOriginal.transform] = goClone.transform;
			foreach (Component c in goOriginal.listComponents)
			{
				if (!(c is Transform))
				{
					Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
					clone.gameObject = goClone;
					goClone.listComponents.Add(clone);
					dictMap[c] = clone;
				}
			}
			foreach (Transform trChild in goOriginal.transform.listChildren)
			{
				CloneObjects(trChild.gameObject, dictMap).transform.Attach(goClone.transform);
			}
			goClone.transform.localPosition = goOriginal.transform.localPosition;
			goClone.transform.localRotation = goOriginal.transform.localRotation;
			goClone.transform.localScale = goOriginal.transform.localScale;
			return goClone;
		}

		static object Remap(object value, Dictionary<object, object> dictMap)
		{
			if (value is Object obj)
			{
				return dictMap.TryGetValue(obj, out object counterpart) ? counterpart : obj;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), dictMap), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, dictMap));
				}
				return copy;
			}
			return value;
		}

		/// <summary>The fields a clone copies: those of the script or part itself, and enabled.</summary>
		static FieldInfo[] GetCopyFields(Type type)
		{
			if (!dictCopyFields.TryGetValue(type, out FieldInfo[] aFields))
			{
				List<FieldInfo> listFields = new List<FieldInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					listFields.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
				}
				if (typeof(Behaviour).IsAssignableFrom(type))
				{
					listFields.Add(typeof(Behaviour).GetField("enabled"));
				}
				aFields = listFields.ToArray();
				dictCopyFields[type] = aFields;
			}
			return aFields;
		}

		/// <summary>As Unity's serializer does, a public list or array field is never null.</summary>
		static void FillSerializedLists(Component component)
		{
			// Only public fields are filled here. Unity's serializer also fills private fields
			// marked SerializeField.
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType;
				if (field.GetValue(component) != null)
				{
					continue;
				}
				if (type.IsArray)
				{
					field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					field.SetValue(component, Activator.CreateInstance(type));
				}
			}
		}
	}
}
