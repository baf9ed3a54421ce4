// Stand-in for UnityGameFramework.Runtime's GameEntry, GameFrameworkComponent, BaseComponent and FileSystemComponent.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Localization;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Game Framework's ShutdownType also has a Restart value, which this stub leaves out.
    /// </summary>
    public enum ShutdownType
    {
        None = 0,
        Quit
    }

    public static class GameEntry
    {
        private static readonly List<GameFrameworkComponent> s_Components = new List<GameFrameworkComponent>();

        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// This matches any component assignable to the type, whereas Game Framework matches only
        /// the exact component type.
        /// </summary>
        public static GameFrameworkComponent GetComponent(Type type)
        {
            foreach (GameFrameworkComponent component in s_Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }

            return null;
        }

        // Forgets every component; Quit also asks the application to quit.
        public static void Shutdown(ShutdownType shutdownType)
        {
            s_Components.Clear();
            if (shutdownType == ShutdownType.Quit)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// A second component of the same type throws here, whereas Game Framework logs an error
        /// and ignores it.
        /// </summary>
        internal static void RegisterComponent(GameFrameworkComponent component)
        {
            Type type = component.GetType();
            foreach (GameFrameworkComponent registered in s_Components)
            {
                if (registered.GetType() == type)
                {
                    throw new GameFrameworkException(Utility.Text.Format("Game Framework component type '{0}' is already exist.", type.FullName));
                }
            }

            s_Components.Add(component);
        }

        internal static void UnregisterComponent(GameFrameworkComponent component)
        {
            s_Components.Remove(component);
        }
    }

    public abstract class GameFrameworkComponent : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GameEntry.RegisterComponent(this);
        }

        protected virtual void OnDestroy()
        {
            GameEntry.UnregisterComponent(this);
        }

        // Creates the helper named by typeName as a component on this object (null name: none).
        internal T CreateHelper<T>(string typeName) where T : MonoBehaviour
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            Type type = Utility.Assembly.GetType(typeName);
            if (type == null || !typeof(T).IsAssignableFrom(type))
            {
                throw new GameFrameworkException(Utility.Text.Format("Can not find helper type '{0}'.", typeName));
            }

            return (T)gameObject.AddComponent(type);
        }
    }

    public sealed class BaseComponent : GameFrameworkComponent
    {
        public string JsonHelperTypeName = "melnera.LitJsonHelper";
        public bool EditorResourceMode;
        public Language EditorLanguage = Language.Unspecified;

        /// <summary>
        /// A missing JSON helper type throws here, whereas Game Framework logs an error and goes
        /// on.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Type jsonHelperType = Utility.Assembly.GetType(JsonHelperTypeName);
            if (jsonHelperType == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("Can not find JSON helper type '{0}'.", JsonHelperTypeName));
            }

            Utility.Json.SetJsonHelper((Utility.Json.IJsonHelper)Activator.CreateInstance(jsonHelperType));
        }

        public void ResetNormalGameSpeed()
        {
            Time.timeScale = 1f;
        }
    }

    // Present for the app's alias of it; the app keeps no files through it.
    public sealed class FileSystemComponent : GameFrameworkComponent
    {
    }
}
