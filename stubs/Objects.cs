// Stand-in for the Unity engine: objects, components, transforms and coroutines, no more than the
// scripts call. Prefabs are objects that were never loaded into the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum Space { World, Self }

    public class Object
    {
        public string name;

        /// <summary>
        /// Passing a component fails the cast here, unlike Unity, where Destroy removes only that
        /// component.
        /// </summary>
        public static void Destroy(Object obj) => Host.Destroy((GameObject)obj);

        /// <summary>Clones the object with its children; references to the original's own parts
        /// point at the clone's parts.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            Collect(source, map);
            foreach (object copy in map.Values)
            {
                for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field is copied, private and unserialized ones included, unlike
                        // Unity, which copies only serialized fields into the clone.
                        field.SetValue(copy, Remap(field.GetValue(copy), map));
                    }
                }
                if (copy is Transform t)
                {
                    // Each part is shifted by the same offset but not turned by the rotation,
                    // unlike Unity, which rotates the copied hierarchy about its root.
                    t.position = position + t.position - source.transform.position;
                }
            }
            GameObject clone = (GameObject)map[source];
            clone.name = source.name + "(Clone)";
            clone.transform.parent = null;
            clone.transform.rotation = rotation;
            Host.Add(clone);
            return (T)map[original];
        }

        /// <summary>Every active object of the type in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();

        static void Collect(GameObject source, Dictionary<object, object> map)
        {
            map[source] = source.MemberwiseClone();
            foreach (Component component in source.components)
            {
                var copy = (Component)component.MemberwiseClone();
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Collect(child.gameObject, map);
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object && map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is List<Component> components)
            {
                return components.Select(c => (Component)Remap(c, map)).ToList();
            }
            if (value is List<Transform> transforms)
            {
                return transforms.Select(t => (Transform)Remap(t, map)).ToList();
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                if (inScene)
                {
                    Host.Activated(this);
                }
            }
        }

        /// <summary>Active objects only, as in Unity.</summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Host.coroutines.ForEach(c => c.done |= c.owner == this && c.routine == routine);

        public void StopAllCoroutines() => Host.coroutines.ForEach(c => c.done |= c.owner == this);
    }

    public class ScriptableObject : Object { }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame, step;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    public class WaitForFixedUpdate { }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position, so moving a parent leaves its children where they are, unlike
        /// Unity, where children follow their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? rotation * translation : translation;

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        /// <summary>
        /// Looks only at direct children by exact name, unlike Unity, which also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public void SetParent(Transform parent)
        {
            // The old parent keeps this child in its list and a null parent throws here, unlike
            // Unity, which moves the child and accepts null.
            this.parent = parent;
            parent.children.Add(this);
        }
    }
}
