// Stand-in for Unity's UnityEngine.Object (engine, not rebuilt): names, fake-null after Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }
        internal bool destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject root = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(root, parent, map);
            copy.name = root.name + "(Clone)";
            Engine.Awaken(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // A component other than Transform is removed and reads as null at once. Unity
            // destroys it only after the current frame's update.
            if (obj is GameObject go) Engine.DestroyObject(go);
            else if (obj is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); Engine.components.Remove(c); c.destroyed = true; }
            else if (!ReferenceEquals(obj, null)) obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) =>
            Engine.components.Where(c => c is T && (includeInactive || c.gameObject.activeInHierarchy)).Cast<T>().ToArray();
    }
}
