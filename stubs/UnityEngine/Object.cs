// Stand-in for the Unity engine: the base of every engine object (null-like once destroyed,
// Instantiate, Destroy at the end of the frame, FindObjectsOfType).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) {
            if (!IsNull(obj)) Driver.toDestroy.Add(obj);
        }

        public static Object[] FindObjectsOfType(Type type) {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Driver.objects.ToArray()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// GameObjects and components clone the whole hierarchy, references inside it pointing at
        /// the clone; a Material is copied; other assets are copied member by member.
        /// </summary>
        public static Object Instantiate(Object original) {
            if (original is Material) return new Material((Material)original);
            if (!(original is GameObject) && !(original is Component)) {
                // Unity appends "(Clone)" to the name of any instantiated object; this copy keeps
                // the original's name.
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                return copy;
            }
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, map);
            Driver.Wake(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.activeSelf = source.activeSelf;
            Transform t = go.transform, st = source.transform;
            t.SetParentLocal(parent);
            // The root of the copy takes the source's world pose.
            t.localPosition = parent == null ? st.position : st.localPosition;
            t.localRotation = parent == null ? st.rotation : st.localRotation;
            t.localScale = parent == null ? st.lossyScale : st.localScale;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.CloneComponent();
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToArray())
                CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
            // Unity's copy takes serialized fields, including private ones marked SerializeField
            // but leaving out NonSerialized ones, and deep-copies serializable classes and lists.
            // This stub copies public instance fields only, clones arrays one level deep and
            // shares any other reference.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                object value = f.GetValue(from);
                if (value is Array) {
                    Array array = (Array)((Array)value).Clone();
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) is Object) array.SetValue(Remap((Object)array.GetValue(i), map), i);
                    value = array;
                }
                else if (value is Object) value = Remap((Object)value, map);
                f.SetValue(to, value);
            }
        }

        static Object Remap(Object o, Dictionary<Object, Object> map) {
            Object copy;
            return map.TryGetValue(o, out copy) ? copy : o;
        }
    }
}
