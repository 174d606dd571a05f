// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform. Lifecycle calls, cloning and destruction
// are carried out by Engine (Engine.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed;
            bool bNull = b is null || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && m_Destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, true, position, rotation);

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// The body is empty, so this stub does nothing, whereas Unity marks the object's root so
        /// that it survives the next scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // Prefabs are assets: never active in the hierarchy, never updated, only cloned.
        internal bool m_IsAsset;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.Attach(this, rect ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    Engine.Attach(this, type);
                }
            }
            Engine.Refresh(this);
        }

        // An empty object for a clone, filled by Engine.
        internal GameObject(Transform template)
        {
            Engine.Attach(this, template.GetType());
        }

        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_ActiveSelf || t.gameObject.m_IsAsset)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = Engine.Attach(this, componentType);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method on every MonoBehaviour of this object, as Android's
        // UnitySendMessage and the scene's event triggers do; an inactive object gets nothing.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour))
                {
                    continue;
                }
                for (Type type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1));
                    if (method == null && value == null)
                    {
                        method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                            m => m.Name == methodName && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional);
                    }
                    if (method != null)
                    {
                        object[] args = method.GetParameters().Length == 0 ? null
                            : new object[] { value == null ? Type.Missing : Convert.ChangeType(value, method.GetParameters()[0].ParameterType) };
                        method.Invoke(c, args);
                        received = true;
                        break;
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Engine.Refresh(m_GameObject);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal Engine.Hooks m_Hooks;

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.m_Children.Add(this);
            }
            // Unity also adjusts localScale to keep the world scale when worldPositionStays is
            // true, but this stub restores only the world position and rotation, so the scale is
            // kept as a local value.
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
            }
            Engine.Refresh(gameObject);
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        // Finds a descendant by a path of child names such as "a/b".
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_Children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        internal Vector3 LossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.LossyScale, localScale);

        /// <summary>
        /// The world position scales the local position by the product of the parents' local scales
        /// and then applies the parent's rotation, while Unity uses the parent's full matrix, so
        /// the two can differ under a rotated parent with non-uniform scale.
        /// </summary>
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.LossyScale, localPosition); }
            set
            {
                if (m_Parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = m_Parent.LossyScale;
                Quaternion inverse = m_Parent.rotation.Normalized();
                inverse = new Quaternion(-inverse.x, -inverse.y, -inverse.z, inverse.w);
                Vector3 local = inverse * (value - m_Parent.position);
                localPosition = new Vector3(Div(local.x, scale.x), Div(local.y, scale.y), Div(local.z, scale.z));
            }
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation.Normalized() : (m_Parent.rotation * localRotation.Normalized()).Normalized(); }
            set
            {
                Quaternion parentRotation = m_Parent == null ? Quaternion.identity : m_Parent.rotation;
                localRotation = new Quaternion(-parentRotation.x, -parentRotation.y, -parentRotation.z, parentRotation.w) * value.Normalized();
            }
        }

        // Setting up turns the object about z so that its y axis points along the vector.
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // Unity sets up with a full 3D rotation from Vector3.up onto the value; this stub
            // ignores z and leaves the rotation unchanged for any vector with x and y both zero.
            set
            {
                if (value.x != 0f || value.y != 0f)
                {
                    rotation = Quaternion.AngleAxis((float)Math.Atan2(-value.x, value.y) * Mathf.Rad2Deg, Vector3.forward);
                }
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation.Normalized() * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation.Normalized() * Quaternion.AngleAxis(angle, axis);
        }
    }

    // Anchors and pivot sit at the parent's centre: anchoredPosition is the local position and
    // rect is sizeDelta centred on the pivot.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
