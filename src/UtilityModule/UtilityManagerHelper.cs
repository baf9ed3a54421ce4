/*
 * Keeps one instance per module type in a static list and creates each one by reflection, from the
 * interface name, on its first request. Lifecycle calls run over the list in registration order.
 */
using System;
using System.Collections.Generic;

namespace UtilityModule
{
    /// <summary>
    /// Utility管理器辅助类
    /// </summary>
    sealed class UtilityManagerHelper
    {
        static readonly List<UtilityModule> s_UtilityModules = new List<UtilityModule>();

        internal static void Destroy()
        {
            foreach (UtilityModule module in s_UtilityModules)
            {
                module.Destroy();
            }
            // After clearing, the next lookup for any interface creates a fresh instance.
            s_UtilityModules.Clear();
        }

        internal static void Update()
        {
            foreach (var item in s_UtilityModules)
            {
                item.Update();
            }
        }

        internal static void Start()
        {
            // Modules must not request a new module from inside Start, Update or LaterStart,
            // because adding to the list during these foreach loops makes the enumerator throw.
            foreach (var item in s_UtilityModules)
            {
                item.Start();
            }
        }
        internal static void LaterStart()
        {
            foreach (var item in s_UtilityModules)
            {
                item.LaterStart();
            }
        }


        internal static T GetInternalModule<T>() where T : class
        {
            Type interfaceType = typeof(T);
            if (!interfaceType.IsInterface)
            {
                throw new Exception(string.Format("You must get module by interface, but '{0}' is not.", interfaceType.FullName));
            }

            if (!interfaceType.FullName.StartsWith("UtilityModule."))
            {
                throw new Exception(string.Format("You must get a module, but '{0}' is not.", interfaceType.FullName));
            }

            // Substring(9) drops the 9-character IInternal prefix, so IInternalWebCamUtility maps
            // to UtilityModule.WebCamUtility; a name shorter than 9 characters makes Substring
            // throw.
            string moduleName = string.Format("{0}.{1}", interfaceType.Namespace, interfaceType.Name.Substring(9));
            // Type.GetType with a name that has no assembly part searches only the calling
            // assembly and the core library, so the module class must live in this assembly.
            Type moduleType = Type.GetType(moduleName);
            if (moduleType == null)
            {
                throw new Exception(string.Format("Can not find  module type '{0}'.", moduleName));
            }

            // The as cast gives null if the class found does not implement T.
            return GetModule(moduleType) as T;
        }

        internal static T GetModule<T>() where T : class
        {
            Type interfaceType = typeof(T);
            if (!interfaceType.IsInterface)
            {
                throw new Exception(string.Format("You must get module by interface, but '{0}' is not.", interfaceType.FullName));
            }

            if (!interfaceType.FullName.StartsWith("UtilityModule."))
            {
                throw new Exception(string.Format("You must get a module, but '{0}' is not.", interfaceType.FullName));
            }

            // Drops just the leading character, so IAppUtility maps to UtilityModule.AppUtility.
            string moduleName = string.Format("{0}.{1}", interfaceType.Namespace, interfaceType.Name.Substring(1));
            Type moduleType = Type.GetType(moduleName);
            if (moduleType == null)
            {
                throw new Exception(string.Format("Can not find  module type '{0}'.", moduleName));
            }

            return GetModule(moduleType) as T;
        }

        internal static UtilityModule GetModule(Type moduleType)
        {
            foreach (UtilityModule module in s_UtilityModules)
            {
                // The match is on the exact type, so a subclass counts as a different module.
                if (module.GetType() == moduleType)
                {
                    return module;
                }
            }

            return CreateModule(moduleType);
        }

        internal static UtilityModule CreateModule(Type moduleType)
        {

            // Needs a parameterless constructor; the cast throws if the type does not derive from
            // UtilityModule.
            UtilityModule module = (UtilityModule)Activator.CreateInstance(moduleType);
            if (module == null)
            {
                throw new Exception(string.Format("Can not create a  module:{0}", moduleType.FullName));
            }

            s_UtilityModules.Add(module);
            return module;
        }
    }
}
