// Stand-in for the engine (UnityEngine): the scene's objects, their components, messages and the frame loop.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal static List<GameObject> scene = new List<GameObject>();
		private static List<GameObject> dying = new List<GameObject>();
		public string name;

		public static Object Instantiate(Object original) {
			GameObject clone = Copy((GameObject)original, null);
			clone.name += "(Clone)";
			foreach(Component component in clone.GetComponentsInChildren<Component>()) {
				component.Wake();
			}
			return clone;
		}

		private static GameObject Copy(GameObject original, Transform parent) {
			GameObject obj = new GameObject(original.name);
			obj.layer = original.layer;
			Transform from = original.transform;
			obj.transform.parent = parent;
			obj.transform.localPosition = from.localPosition;
			obj.transform.localRotation = from.localRotation;
			obj.transform.localScale = from.localScale;
			foreach(Component component in original.components) {
				if(component != from) {
					obj.Add(component.Clone());
				}
			}
			for(int i = 0; i < from.childCount; ++i) {
				Copy(from.GetChild(i).gameObject, obj.transform);
			}
			return obj;
		}

		// 破棄はフレームの最後にまとめて行う
		public static void Destroy(Object obj) {
			// Only whole GameObjects: a component throws InvalidCastException here, while Unity's
			// Destroy removes just that component.
			dying.Add((GameObject)obj);
		}

		internal static void EndFrame() {
			foreach(GameObject obj in dying.ToArray()) {
				if(scene.Contains(obj)) {
					Component[] all = obj.GetComponentsInChildren<Component>();
					foreach(Component component in all) {
						component.Message("OnDisable");
					}
					foreach(Component component in all) {
						component.Message("OnDestroy");
						scene.Remove(component.gameObject);
					}
					obj.transform.parent = null;
				}
			}
			dying.Clear();
		}

		public static Object[] FindObjectsOfType(System.Type type) {
			List<Component> found = new List<Component>();
			foreach(GameObject obj in scene) {
				foreach(Component component in obj.components) {
					if(type.IsInstanceOfType(component)) {
						found.Add(component);
					}
				}
			}
			System.Array result = System.Array.CreateInstance(type, found.Count);
			System.Array.Copy(found.ToArray(), result, found.Count);
			return (Object[])result;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public int layer;

		public GameObject(string name) {
			this.name = name;
			scene.Add(this);
			Add(new Transform());
		}

		public Transform transform { get { return (Transform)components[0]; } }

		internal Component Add(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = (T)Add(new T());
			component.Wake();
			return component;
		}

		public T GetComponent<T>() {
			foreach(Component component in components) {
				if(component is T found) {
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found) {
			foreach(Component component in components) {
				if(component is T match) {
					found.Add(match);
				}
			}
			foreach(Transform child in transform.children) {
				child.gameObject.Collect(found);
			}
		}

		// 各コンポーネントの同名メソッド（privateも）を呼ぶ
		public void SendMessage(string methodName, object value = null) {
			// A message with no receiver is silently dropped here; Unity's default SendMessage
			// logs an error.
			foreach(Component component in components.ToArray()) {
				component.Message(methodName, value);
			}
		}
	}

	public class Component : Object {
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		internal virtual Component Clone() {
			// A shallow copy: fields pointing at objects inside the copied tree still point at the
			// originals, where Unity's Instantiate redirects them to the copies.
			Component clone = (Component)MemberwiseClone();
			clone.started = false;
			return clone;
		}

		internal void Wake() {
			Message("Awake");
			Message("OnEnable");
		}

		internal void Message(string methodName, object value = null) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null) {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
	}

	// エンジンのフレームループ：未開始のStart、Update、OnGUI、最後に破棄
	public static class Engine {
		public static void RunFrame() {
			List<Component> live = new List<Component>();
			foreach(GameObject obj in Object.scene.ToArray()) {
				live.AddRange(obj.components);
			}
			foreach(Component component in live) {
				if(!component.started) {
					component.started = true;
					component.Message("Start");
				}
			}
			foreach(Component component in live) {
				component.Message("Update");
			}
			foreach(Component component in live) {
				// OnGUI runs once per frame here; Unity calls it for each GUI event, several times
				// a frame.
				component.Message("OnGUI");
			}
			GUILayout.tapped = null;
			Object.EndFrame();
		}
	}
}
