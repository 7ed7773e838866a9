// Stand-in for the scene manager, UI, events, TextMesh Pro, AI Navigation and Yarn Spinner for
// Unity (none of them the real package): only what the scripts use.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };

        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;

        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshModifier : Behaviour
    {
    }
}

namespace Yarn.Unity
{
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public readonly string name;

        public YarnCommandAttribute(string name)
        {
            this.name = name;
        }
    }

    // The dialogue runner's part for the scripts.
    public static class DialogueCommands
    {
        // Runs one command as a .yarn script writes it, e.g. "talk Skeleton true": calls the
        // [YarnCommand] method of that name on the GameObject named by the second word, with the
        // other words converted to its parameter types, and gives back what it returns.
        public static object Run(string commandLine)
        {
            string[] words = commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            foreach (Component component in GameObject.Find(words[1]).components)
            {
                MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<YarnCommandAttribute>()?.name == words[0]);
                if (method != null)
                {
                    object[] args = method.GetParameters()
                        .Select((p, i) => Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                    return method.Invoke(component, args);
                }
            }
            throw new ArgumentException("No command " + words[0] + " on " + words[1]);
        }
    }
}
