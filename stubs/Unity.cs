// Stand-in for the Unity engine: the objects, components and asset bundle that the mod uses; nothing is drawn.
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

        // As the engine does, the new component's Awake is called.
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
        // Null where there is no such file, as in Unity.
        public static AssetBundle LoadFromFile(string path) =>
            File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;

        // The file isn't read: it holds one asset of each type, named after the bundle.
        public T[] LoadAllAssets<T>() where T : Object, new() => new[] { new T { name = name } };
    }
}
