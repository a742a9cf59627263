// Stand-in for the Unity 4 player loop (UnityEngine): the host steps frames with Engine.Step and clears the scene with Engine.Reset.
// As in Unity, an exception thrown by a script is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal object m_Wait;
        internal float m_Until;
        internal int m_Frame;
    }

    public static class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static List<Component> s_Components = new List<Component>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_ToDestroy = new List<Object>();
        static Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();

        internal static IEnumerable<GameObject> Objects { get { return s_Objects.ToArray(); } }
        internal static IEnumerable<T> All<T>() where T : Component { return s_Components.OfType<T>().Where(c => !c.m_Destroyed).ToArray(); }

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static Component Create(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            s_Components.Add(c);
            return c;
        }

        // The object and its descendants, parents first.
        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.m_Children.ToArray())
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!s_Methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                s_Methods[key] = found = list.ToArray();
            }
            return found;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        // Calls the method on every MonoBehaviour of the active objects, with the value or with no parameter.
        internal static void Send(IList<GameObject> objects, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    foreach (MethodInfo m in Methods(mb.GetType(), name))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                        object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                        Invoke(m, mb, args);
                        received = true;
                        break;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver && objects.Count > 0)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Wake(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            Call(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        // Runs a change of activation or parenting and sends Awake, OnEnable and OnDisable where
        // an object's activeInHierarchy changed.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> tree = Tree(root).ToList();
            List<bool> before = tree.Select(go => go.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < tree.Count; ++i)
            {
                GameObject go = tree[i];
                bool after = go.activeInHierarchy;
                if (after == before[i] || go.m_Destroyed) continue;
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (after) { if (!mb.m_Awoken) Wake(mb); else if (mb.m_Enabled) Call(mb, "OnEnable"); }
                    else { if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable"); StopCoroutines(mb); }
                }
            }
        }

        internal static void MarkDestroyed(Object obj)
        {
            if ((obj is GameObject || obj is Component) && !s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        /// <summary>
        /// Destroying a Transform is silently ignored here, where Unity refuses it with an error.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (!(obj is Transform)) DestroyComponent((Component)obj);
        }

        static void DestroyComponent(Component comp)
        {
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Awoken && mb.m_Enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                StopCoroutines(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
            }
            comp.m_Destroyed = true;
            s_Components.Remove(comp);
            if (!(comp is Transform)) comp.gameObject.m_Components.Remove(comp);
        }

        internal static Object Instantiate(Object original)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            // The clone is built inactive; activating it wakes it as AddComponent would.
            clone.m_ActiveSelf = false;
            clone.SetActive(source.m_ActiveSelf);
            return comp != null ? map[comp] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = Create(go, c.GetType());
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childClone.transform);
            }
            return go;
        }

        // Scripts keep their serialized fields (public or [SerializeField]); engine components keep all their state.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is MonoBehaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
            ((Component)to).OnCloned();
        }

        /// <summary>
        /// Unity clones scripts through serialization, so instances of [Serializable] plain classes
        /// come out as new copies and types it cannot serialize, such as dictionaries, are not
        /// carried over; here any such value is shared by reference with the original.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; ++i) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == (object)owner).ToArray()) { co.m_Done = true; s_Coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            co.m_Frame = Time.frameCount;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                co.m_Done = true;
                s_Coroutines.Remove(co);
                // As in Unity, a coroutine waiting on this one goes on at once.
                foreach (Coroutine waiting in s_Coroutines.Where(c => c.m_Wait == co).ToArray()) Advance(waiting);
                return;
            }
            co.m_Wait = co.m_Routine.Current;
            WaitForSeconds wait = co.m_Wait as WaitForSeconds;
            if (wait != null) co.m_Until = Time.time + wait.m_Seconds;
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_Wait is WaitForSeconds) return Time.time >= co.m_Until;
            if (co.m_Wait is Coroutine) return ((Coroutine)co.m_Wait).m_Done;
            if (co.m_Wait is WWW) return ((WWW)co.m_Wait).isDone;
            return true;
        }

        static bool Live(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.gameObject.activeInHierarchy; }

        static void Phase(string name)
        {
            foreach (MonoBehaviour mb in All<MonoBehaviour>()) if (Live(mb) && mb.m_Started) Call(mb, name);
        }

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            for (bool started = true; started; )
            {
                started = false;
                foreach (MonoBehaviour mb in All<MonoBehaviour>())
                {
                    if (!Live(mb) || mb.m_Started) continue;
                    mb.m_Started = started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine);
                }
            }
            // Unity also calls FixedUpdate, which this loop never does, and calls OnGUI once for
            // each GUI event rather than once per frame.
            Phase("Update");
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Frame >= Time.frameCount || !Ready(co)) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { s_Coroutines.Remove(co); continue; }
                Advance(co);
            }
            Phase("LateUpdate");
            Phase("OnGUI");
            foreach (Component c in All<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c.gameObject.activeInHierarchy && (b == null || b.m_Enabled)) c.Tick(Time.deltaTime, deltaTime);
            }
            while (s_ToDestroy.Count > 0)
            {
                Object obj = s_ToDestroy[0];
                s_ToDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_ToDestroy.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
        }
    }
}
