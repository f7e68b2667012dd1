// Stand-in for the Unity engine: GameObject, its components and activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's primitive shapes exist here, and they keep Unity's numbers.
    /// </summary>
    public enum PrimitiveType { Plane = 4, Cube = 3 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, asset;
        public int layer;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Driver.objects.Add(this);
        }

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>Own flag; an object runs only when it and all its parents are active.</summary>
        public bool active { get { return activeSelf; } set { SetActive(value); } }

        internal bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            // Unlike Unity, turning an object on or off sends no OnEnable or OnDisable. Turning it
            // on only wakes components that were never awake.
            activeSelf = value;
            if (value) Driver.Wake(this);
        }

        public void SetActiveRecursively(bool value) {
            foreach (GameObject go in transform.Tree()) go.activeSelf = value;
            if (value) Driver.Wake(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Driver.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type) {
            foreach (Component c in components)
                if (c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component {
            return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        /// <summary>Depth first, on active objects only.</summary>
        public Component GetComponentInChildren(Type type) {
            foreach (Component c in InChildren(type, false)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
            return InChildren(typeof(T), includeInactive).ConvertAll(c => (T)c).ToArray();
        }

        List<Component> InChildren(Type type, bool includeInactive) {
            List<Component> found = new List<Component>();
            foreach (GameObject go in transform.Tree())
                if (includeInactive || go.activeInHierarchy)
                    found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
            return found;
        }

        /// <summary>An active scene object by name, or by a path such as "parent/child".</summary>
        public static GameObject Find(string name) {
            string[] parts = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in Driver.objects) {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>A named object with an empty mesh and a plain material.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type) {
            // Unity's primitive also gets a shaped mesh and a collider; this one has an empty Mesh
            // and no collider.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            return go;
        }
    }
}
