// Stand-in for the Unity engine (UnityEngine.dll is not on this machine): objects, components and the scene.
// Only what the 3D Tune scripts call; a destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceID;
        private readonly int instanceID = ++lastInstanceID;
        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return instanceID;
        }

        public static void Destroy(Object obj)
        {
            EngineLoop.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return instanceID;
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Cylinder
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;

        /// <summary>
        /// A new object's tag is null here, where Unity starts every object as "Untagged" and
        /// throws when set to a tag the project does not define.
        /// </summary>
        public string tag;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public static GameObject Find(string name)
        {
            // The name is compared as a whole, whereas Unity reads a name containing '/' as a path
            // through the hierarchy and skips inactive objects.
            return EngineLoop.objects.FirstOrDefault(o => !o.destroyed && o.name == name);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshFilter>();
            primitive.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere)
            {
                primitive.AddComponent<SphereCollider>();
            }
            else
            {
                primitive.AddComponent<CapsuleCollider>();
            }
            return primitive;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type type = ComponentType(className);
            return type == null ? null : AddComponent(type);
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(TextMesh) && GetComponent<MeshRenderer>() == null)
            {
                AddComponent<MeshRenderer>();
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                EngineLoop.behaviours.Add(behaviour);
                EngineLoop.SendMessage(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string className)
        {
            Type type = ComponentType(className);
            return type == null ? null : GetComponent(type);
        }

        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        // A component class by its name, among the scripts and the engine's own classes.
        private static Type ComponentType(string className)
        {
            Type type;
            if (!componentTypes.TryGetValue(className, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
                componentTypes[className] = type;
            }
            return type;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public Renderer renderer
        {
            get { return owner.renderer; }
        }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }
    }

    public class MonoBehaviour : Component
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.RepeatingInvoke(this, methodName, Time.time + time, repeatRate));
        }
    }

    // Positions are world positions; a parent only groups its children (none of the scene's parents move).
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// These direction vectors are plain fields that only LookAt changes, whereas in Unity
        /// forward, up and right follow from the rotation and setting one turns the object.
        /// </summary>
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 up = new Vector3(0, 1, 0);
        public Vector3 right = new Vector3(1, 0, 0);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject && c.gameObject.name == name);
        }

        public void LookAt(Vector3 target)
        {
            Vector3 direction = target - position;
            if (direction.magnitude < 1e-6f)
            {
                return;
            }
            forward = direction.normalized;
            Vector3 hint = Mathf.Abs(Vector3.Dot(forward, Vector3.up)) > 0.9999f ? new Vector3(0, 0, 1) : Vector3.up;
            right = Vector3.Cross(hint, forward).normalized;
            up = Vector3.Cross(forward, right);
        }
    }
}
