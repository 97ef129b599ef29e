// Stand-in for the Unity engine (UnityEngine): the base Object with Unity's fake-null, Instantiate, Destroy and finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? (original as Component).gameObject;
                return (T)Cloner.CloneTree(source, parent)[original];
            }
            Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
            copy.m_Destroyed = false;
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }

        /// <summary>
        /// Destruction takes effect at once in this stub, while Unity delays it until the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.s_Scene.ToArray())
            {
                if (go.activeInHierarchy && go.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    static class Cloner
    {
        public static Dictionary<Object, Object> CloneTree(GameObject src, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(src, map);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                root.transform.SetParentSilently(parent, false);
            }
            root.ForTree(go => GameObject.s_Scene.Add(go));
            root.RefreshTree();
            return map;
        }

        static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform st = src.transform;
            if (st is RectTransform)
            {
                go.ReplaceTransform(new RectTransform());
            }
            Transform t = go.transform;
            t.CopyLocal(st);
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cgo = CloneObjects(child.gameObject, map);
                cgo.transform.m_Parent = t;
                t.m_Children.Add(cgo.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb)
            {
                ((Behaviour)dst).m_EnabledFlag = sb.m_EnabledFlag;
            }
            for (Type type = src.GetType(); type != null && !IsBookkeeping(type); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(src);
                    if (value is Delegate || value is IEnumerable && !(value is string || value is IList || value is Object))
                    {
                        continue;
                    }
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && value != null)
                    {
                        value = Activator.CreateInstance(value.GetType(), true);
                    }
                    else
                    {
                        value = Remap(value, map);
                    }
                    f.SetValue(dst, value);
                }
            }
        }

        static bool IsBookkeeping(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(type);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array arr)
            {
                Array copy = (Array)arr.Clone();
                if (arr.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
