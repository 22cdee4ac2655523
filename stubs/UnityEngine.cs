// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): only the members the scripts
// call, plus what the example needs to play the player's part. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // The copy's references among its components point at the copies; it joins the scene.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The parent argument is ignored in this stub, unlike Unity, which makes the copy a
            // child of that transform.
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.components = original.components.ConvertAll(c => (Component)c.MemberwiseClone());
            foreach (Component component in copy.components)
            {
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = field.GetValue(component);
                    int index = original.components.IndexOf(value as Component);
                    if (value == original)
                    {
                        field.SetValue(component, copy);
                    }
                    else if (index >= 0)
                    {
                        field.SetValue(component, copy.components[index]);
                    }
                }
            }
            GameObject.scene.Add(copy);
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            // The object leaves the scene at once here, while Unity destroys it only after the
            // current frame.
            GameObject.scene.Remove(obj);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        // Runs the coroutine through; WaitForSeconds waits.
        public void StartCoroutine(IEnumerator routine)
        {
            // The whole coroutine runs within this call and blocks the thread while it waits,
            // unlike Unity, which spreads it over frames and returns at once.
            while (routine.MoveNext())
            {
                if (routine.Current is WaitForSeconds wait)
                {
                    Thread.Sleep((int)(wait.seconds * 1000));
                }
            }
        }
    }

    public class GameObject : Object
    {
        // The live objects, set by the host; prefabs are not in it.
        public static List<GameObject> scene = new List<GameObject>();
        public string tag;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, whereas Unity gives a plain GameObject a
            // Transform.
            AddComponent<RectTransform>();
        }

        public Transform transform => GetComponent<Transform>();
        public bool activeSelf => active;

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject FindWithTag(string tag)
        {
            return scene.Find(g => g.tag == tag && g.activeSelf);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component component in components)
            {
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale;
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public static readonly Vector3 zero, one = new Vector3 { x = 1f, y = 1f, z = 1f };
        public float x, y, z;
    }

    public struct Color
    {
        public static readonly Color white;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        // The display, set by the host.
        public static Resolution currentResolution;
        public static int width, height;
        public static bool fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed here; Unity opens it in the browser.
            Console.WriteLine(url);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
    }
}
