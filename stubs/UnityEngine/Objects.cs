// A stand-in for the Unity engine (it can't run here): objects, the scene they live in, components
// and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every GameObject sits in a scene list, with its components and children in plain lists and
    /// no active state, so nothing here is ever inactive as it can be in Unity. Instantiate copies
    /// fields by reflection rather than through Unity's serializer, and Destroy queues only whole
    /// GameObjects.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// A new object of the original's type whose field initializers have run, with the original's
        /// serialized fields copied in; a GameObject's clone, with its components and children, joins
        /// the scene.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            switch (original)
            {
                case GameObject gameObject:
                    return (T)(Object)CloneTree(gameObject, null);
                case Component component:
                    return (T)(Object)CloneTree(component.gameObject, null).GetComponent(component.GetType());
                default:
                    Object clone = Create(original.GetType());
                    CopySerialized(original, clone);
                    clone.name = original.name + "(Clone)";
                    return (T)clone;
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Instantiate(original, position, rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = CloneTree(original, parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>The clone keeps the original's local place, now under the parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => CloneTree(original, parent);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component, or any other object that is not a GameObject, does nothing
            // in this stub, unlike Unity, which removes the component or destroys the object.
            if (obj is GameObject gameObject) Engine.destroying.Add(gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array in this stub, unlike Unity, which returns the scene's game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.scene.SelectMany(o => o.components).OfType<T>().ToArray();

        static GameObject CloneTree(GameObject original, Transform parent)
        {
            var clone = new GameObject(parent == null || original.transform.parent == null ? original.name + "(Clone)" : original.name);
            clone.tag = original.tag;
            foreach (Component component in original.components)
            {
                Component copy = component is Transform ? clone.transform : clone.AddComponent(component.GetType());
                CopySerialized(component, copy);
            }
            clone.transform.SetParent(parent, false);
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, clone.transform);
            }
            return clone;
        }

        /// <summary>Calls the constructor with the fewest parameters, each given its default.</summary>
        internal static Object Create(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length).First();
            return (Object)constructor.Invoke(constructor.GetParameters()
                .Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        }

        /// <summary>Copies the public and [SerializeField] fields; arrays and lists go into new ones.</summary>
        static void CopySerialized(object from, object to)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(ScriptableObject) && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    object value = field.GetValue(from);
                    if (value is Array array) value = array.Clone();
                    else if (value is IList && field.FieldType.IsGenericType) value = Activator.CreateInstance(field.FieldType, value);
                    // References are copied as they stand, so in the clone a field that points at
                    // a component or child of the original still points at the original's one,
                    // unlike Unity, which remaps such references into the clone. Values of plain
                    // serializable classes are shared here too, where Unity gives the clone its
                    // own copies.
                    field.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Joins the scene.</summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object first, then each parent up the hierarchy.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>This object first, then its children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>What would be drawn of this component, for the text renderer; null when nothing.</summary>
        internal virtual string Drawn() => null;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>With worldPositionStays, the object keeps its place in the world; else its local one.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                Vector3 scale = parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value.normalized : Quaternion.Inverse(parent.rotation) * value.normalized;
        }

        internal Vector3 forward => rotation * new Vector3(0, 0, 1);

        /// <summary>Turns by Euler angles about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }

        /// <summary>Points the forward axis at the target, keeping the world's up.</summary>
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float horizontal = MathF.Sqrt(d.x * d.x + d.z * d.z);
            rotation = Quaternion.Euler(MathF.Atan2(-d.y, horizontal) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }
}
