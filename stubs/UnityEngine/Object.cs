// Stand-in for the Unity engine, not Unity's code: objects, hierarchy, copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = (original as GameObject).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject) obj;
			GameObject.all.Remove(gameObject);
			foreach (Transform child in gameObject.transform.children)
			{
				Destroy(child.gameObject);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		internal Component Clone()
		{
			return (Component) MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component) Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component component in components)
			{
				if (component != transform)
				{
					Component clone = component.Clone();
					clone.gameObject = copy;
					copy.components.Add(clone);
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			// Setting a parent keeps localPosition and leaves the old parent's child list
			// unchanged, unlike Unity, which keeps the world position and moves the child.
			set
			{
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? Quaternion.Normalize(value) : Quaternion.Inverse(parent.rotation) * Quaternion.Normalize(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0, 0, 1); }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// The vector is taken as an axis scaled by an angle in degrees, unlike Unity's Euler
		/// angles; the two agree for a turn about one axis.
		/// </summary>
		public void Rotate(Vector3 eulers)
		{
			float angle = eulers.magnitude;
			eulers.Normalize();
			localRotation = localRotation * Quaternion.AngleAxis(angle, eulers);
		}
	}
}
