// Stand-in for the Unity engine (UnityEngine): just the objects, components and asset bundle
// that the mod touches. Nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Material : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Like the engine, calls the new component's Awake once it is attached.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Gives null where there is no such file, as Unity does.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;

        /// <summary>
        /// The bundle file's content isn't read: it yields one asset of the asked type, named after the bundle.
        /// </summary>
        public T[] LoadAllAssets<T>() where T : Object, new() => new[] { new T { name = name } };
    }
}
