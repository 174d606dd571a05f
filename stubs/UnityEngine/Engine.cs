// Stand-in for the part of the Unity engine that runs a scene: it creates components, calls the
// behaviours' lifecycle methods in Unity's order (Awake and OnEnable on activation, Start before
// the first Update, then FixedUpdate with the physics step, Update, due Invokes and pending
// destroys each frame), clones objects for Instantiate and passes on application events. The
// console player (player/) builds the scene between BeginScene and LoadScene and then calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Hooks
        {
            /// <summary>
            /// No field exists for LateUpdate, so a script's LateUpdate is never called here,
            /// unlike in Unity, which calls it after every Update of the frame.
            /// </summary>
            public Action Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy, OnApplicationQuit;
            public Action<bool> OnApplicationFocus, OnApplicationPause;
            public Action<Collision2D> OnCollisionEnter2D;
        }

        class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        static readonly Type[] s_BaseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_HookMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_Live = new HashSet<MonoBehaviour>();
        // Behaviours waiting for Start, in the order they were first enabled.
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        static bool s_Loading;

        // Objects created from here to LoadScene form the scene: they wake up together.
        public static void BeginScene()
        {
            s_Loading = true;
        }

        public static void LoadScene()
        {
            s_Loading = false;
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (root.transform.parent == null)
                {
                    Refresh(root);
                }
            }
            s_Roots.Clear();
        }

        // Marks a hierarchy as a prefab: an asset that is only cloned, never run.
        public static void MakeAsset(GameObject prefab)
        {
            prefab.m_IsAsset = true;
        }

        public static void Frame()
        {
            Time.Advance();
            // Behaviours enabled while Starts run get their Start in the same pass.
            for (int i = 0; i < s_PendingStart.Count; i++)
            {
                MonoBehaviour b = s_PendingStart[i];
                if (!b.m_Started && s_Live.Contains(b))
                {
                    b.m_Started = true;
                    Call(b.m_Hooks.Start);
                }
            }
            s_PendingStart.RemoveAll(b => b.m_Started || b.m_Destroyed);
            // FixedUpdate and the physics step run exactly once a frame, stepped by that frame's
            // deltaTime, whereas Unity runs them at a fixed timestep, zero or more times a frame.
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && s_Live.Contains(b))
                {
                    Call(b.m_Hooks.FixedUpdate);
                }
            }
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && s_Live.Contains(b))
                {
                    Call(b.m_Hooks.Update);
                }
            }
            RunInvokes();
            FlushDestroyed();
        }

        public static void ApplicationFocus(bool focus) => Broadcast(b => Call(b.m_Hooks.OnApplicationFocus, focus));
        public static void ApplicationPause(bool pause) => Broadcast(b => Call(b.m_Hooks.OnApplicationPause, pause));
        public static void ApplicationQuit() => Broadcast(b => Call(b.m_Hooks.OnApplicationQuit));

        static void Broadcast(Action<MonoBehaviour> send)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Awoken && !b.m_Destroyed)
                {
                    send(b);
                }
            }
        }

        // A script's exception is logged and the frame goes on, as in Unity.
        internal static void Call(Action action)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void Call<T>(Action<T> action, T arg)
        {
            if (action != null)
            {
                Call(() => action(arg));
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = go;
            go.m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.m_Hooks = CreateHooks(behaviour);
                s_Behaviours.Add(behaviour);
            }
            Physics2D.Register(component);
            return component;
        }

        static Hooks CreateHooks(MonoBehaviour b)
        {
            Type type = b.GetType();
            if (!s_HookMethods.TryGetValue(type, out var methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only methods returning void are bound, so a Start written as an
                        // IEnumerator is never run here, whereas Unity runs such a Start as a
                        // coroutine.
                        if (!methods.ContainsKey(m.Name) && m.ReturnType == typeof(void) && m.GetParameters().Length <= 1)
                        {
                            methods[m.Name] = m;
                        }
                    }
                }
                s_HookMethods[type] = methods;
            }
            Hooks hooks = new Hooks();
            foreach (FieldInfo field in typeof(Hooks).GetFields())
            {
                if (methods.TryGetValue(field.Name, out MethodInfo method) && method.GetParameters().Length == (field.FieldType == typeof(Action) ? 0 : 1))
                {
                    field.SetValue(hooks, Delegate.CreateDelegate(field.FieldType, b, method));
                }
            }
            return hooks;
        }

        internal static Hooks HooksOf(MonoBehaviour b) => b.m_Hooks;

        // Called when an object is created, activated, enabled or moved in the hierarchy: wakes,
        // enables and disables its behaviours as their new state asks.
        internal static void Refresh(GameObject go)
        {
            if (s_Loading)
            {
                if (go.transform.parent == null && !s_Roots.Contains(go))
                {
                    s_Roots.Add(go);
                }
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed)
                {
                    continue;
                }
                if (active && !b.m_Awoken)
                {
                    b.m_Awoken = true;
                    Call(b.m_Hooks.Awake);
                }
                bool live = active && b.m_Enabled && go.activeInHierarchy;
                if (live && !s_Live.Contains(b))
                {
                    s_Live.Add(b);
                    if (!b.m_Started && !s_PendingStart.Contains(b))
                    {
                        s_PendingStart.Add(b);
                    }
                    Call(b.m_Hooks.OnEnable);
                }
                else if (!live && s_Live.Remove(b))
                {
                    Call(b.m_Hooks.OnDisable);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
            }
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Refresh(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.transform);
            map[source] = clone;
            clone.name = source.name;
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            foreach (Component c in source.m_Components)
            {
                map[c] = c is Transform ? clone.transform : Attach(clone, c.GetType());
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Transform childClone = CloneTree(child.gameObject, map).transform;
                childClone.m_Parent = clone.transform;
                clone.transform.m_Children.Add(childClone);
            }
            return clone;
        }

        static readonly object Keep = new object();

        // Copies what Unity serializes: every field of the engine's own components, and the public
        // or [SerializeField] fields of the game's scripts. References into the cloned hierarchy
        // are pointed at the clones; other state stays the clone's own.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).m_Enabled = b.m_Enabled;
            }
            if (from is Transform t)
            {
                Transform tt = (Transform)to;
                tt.localPosition = t.localPosition;
                tt.localRotation = t.localRotation;
                tt.localScale = t.localScale;
                if (t is RectTransform rt)
                {
                    ((RectTransform)tt).sizeDelta = rt.sizeDelta;
                }
            }
            CopySerialized(from, to, from.GetType(), map, 0);
        }

        static void CopySerialized(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (; type != null && !s_BaseTypes.Contains(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField");
                    if (!serialized || f.IsInitOnly || f.IsNotSerialized)
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(from), map, depth);
                    if (value != Keep)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return Keep;
                case AnimationCurve curve:
                    return new AnimationCurve((Keyframe[])curve.keys.Clone());
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        object element = CopyValue(array.GetValue(i), map, depth + 1);
                        copy.SetValue(element == Keep ? array.GetValue(i) : element, i);
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element = CopyValue(item, map, depth + 1);
                    list.Add(element == Keep ? item : element);
                }
                return list;
            }
            if (type.IsSerializable && depth < 8)
            {
                object copy = Activator.CreateInstance(type, true);
                CopySerialized(value, copy, type, map, depth + 1);
                return copy;
            }
            return Keep;
        }

        internal static void Destroy(Object obj)
        {
            // An object marked by MakeAsset is queued like any other, whereas Unity refuses to
            // destroy an asset through Destroy.
            if (obj != null && !s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        static void FlushDestroyed()
        {
            Object[] pending = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (Object obj in pending)
            {
                if (obj.m_Destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    go.transform.m_Parent?.m_Children.Remove(go.transform);
                    DestroyTree(go);
                }
                else if (obj is Component c)
                {
                    // A Transform is removed like any other component here, whereas Unity refuses
                    // to destroy a Transform and logs an error instead.
                    c.gameObject.m_Components.Remove(c);
                    DestroyComponent(c);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (s_Live.Remove(b))
                {
                    Call(b.m_Hooks.OnDisable);
                }
                if (b.m_Awoken)
                {
                    Call(b.m_Hooks.OnDestroy);
                }
                s_Behaviours.Remove(b);
                s_Invokes.RemoveAll(i => i.target == b);
            }
            Physics2D.Unregister(c);
            c.m_Destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            s_Invokes.Add(new PendingInvoke { target = target, method = method, time = Time.time + time });
        }

        static void RunInvokes()
        {
            List<PendingInvoke> due = s_Invokes.FindAll(i => i.time <= Time.time);
            if (due.Count == 0)
            {
                return;
            }
            s_Invokes.RemoveAll(due.Contains);
            foreach (PendingInvoke invoke in due)
            {
                if (invoke.target.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = null;
                for (Type t = invoke.target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(invoke.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.method + " couldn't be called.");
                    continue;
                }
                Call(() => method.Invoke(invoke.target, null));
            }
        }
    }
}
