// Stand-in for the Unity engine (not the real one): the scene's objects, their components and
// transforms, with only the members that the scripts in src/ and the stage program call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (Dead(a) && Dead(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>
        /// Clones a GameObject's whole hierarchy into the running scene. Public fields that point
        /// into the original hierarchy point at the clone's own objects; the rest of each cloned
        /// component starts as a new instance does.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be cloned here, and any other object throws an invalid cast.
            // Unity's Instantiate also takes a component, clones its whole GameObject and returns
            // the clone's matching component.
            GameObject clone = Copy((GameObject)original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is GameObject)
                    continue;
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped))
                        value = mapped;
                    field.SetValue(pair.Value, value);
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.transform.parent = parent;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
                if (!(component is Transform))
                    map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Takes a GameObject with everything under it out of the scene; its scripts get no more
        /// calls.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            // Only a GameObject can be destroyed here, and a component throws an invalid cast.
            // Unity's Destroy also takes a component and removes just that component from its
            // object.
            var gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            // The object leaves the scene and counts as destroyed at once. Unity waits until after
            // the current frame's update loop before it destroys the object.
            Player.scene.Remove(gameObject);
            gameObject.Kill();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// The object's own flag, as in Unity 3: its scripts run and it shows while this is set,
        /// whatever its parents' flags are.
        /// </summary>
        public bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            Player.scene.Add(this);
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children)
                child.gameObject.SetActiveRecursively(state);
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (Component component in components)
                component.destroyed = true;
            foreach (Transform child in transform.children)
                child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public Light light
        {
            get { return gameObject.light; }
        }

        public Collider collider
        {
            get { return gameObject.collider; }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Setting the parent keeps the local position, rotation and scale. An object without a
        /// parent is a root of the scene.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                else
                    Player.scene.Remove(gameObject);
                // Only the reference changes, so the local values now apply under the new parent
                // and the world position can jump. Unity's parent setter instead keeps the world
                // position, rotation and scale and recomputes the local ones.
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                else
                    Player.scene.Add(gameObject);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get
            {
                Quaternion local = Quaternion.Euler(localEulerAngles);
                return parent == null ? local : parent.rotation * local;
            }
            set { localEulerAngles = (parent == null ? value : Quaternion.Inverse(parent.rotation) * value).eulerAngles; }
        }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + Quaternion.Euler(localEulerAngles) * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            return parent == null ? local : parent.TransformPoint(local);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parent != null)
                point = parent.InverseTransformPoint(point);
            Vector3 local = Quaternion.Inverse(Quaternion.Euler(localEulerAngles)) * (point - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        /// <summary>Walks a "/" path among the children, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found.children.Find(c => c.gameObject.name == name);
                if (found == null)
                    return null;
            }
            return found;
        }

        /// <summary>Turns the forward axis to face the point, keeping the world's up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            rotation = Quaternion.Euler(new Vector3(pitch, yaw, 0));
        }
    }
}
