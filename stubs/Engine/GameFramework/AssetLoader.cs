// Stand-in for UGF prefab loading (UnityGameFramework.Runtime): builds a form or entity object from its logic class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGameFramework.Runtime
{
    internal static class AssetLoader
    {
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static Texture2D s_BlankArt;

        private static Texture2D BlankArt
        {
            get
            {
                if (s_BlankArt == null)
                {
                    s_BlankArt = new Texture2D(750, 1334);
                    Color[] white = new Color[750 * 1334];
                    Array.Fill(white, new Color(1, 1, 1, 1));
                    s_BlankArt.SetPixels(white);
                }

                return s_BlankArt;
            }
        }

        // The non-abstract subclass of baseType named after the asset's file name, in any loaded assembly.
        internal static Type FindLogicType(string assetName, Type baseType)
        {
            string name = Path.GetFileNameWithoutExtension(assetName ?? string.Empty);
            string key = baseType.FullName + "/" + name;
            if (s_Types.TryGetValue(key, out Type found) && found != null)
            {
                return found;
            }

            found = AllTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && !t.ContainsGenericParameters && baseType.IsAssignableFrom(t));
            s_Types[key] = found;
            return found;
        }

        internal static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (Type type in types)
                {
                    yield return type;
                }
            }
        }

        // An inactive object under parent carrying a blank Image (background art) and the logic; each
        // null [SerializeField] Component field gets a child object named after it, and so on for the
        // components made for those fields (a widget's own parts). Awake runs on activation.
        internal static Component Create(string name, Type logicType, Transform parent)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            root.transform.SetParent(parent, false);
            root.AddComponent<Image>();
            Component logic = root.AddComponent(logicType);
            FillSerializedFields(logic);
            return logic;
        }

        private static void FillSerializedFields(Component owner)
        {
            for (Type type = owner.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type fieldType = field.FieldType;
                    if (!field.IsDefined(typeof(SerializeField), true) || !typeof(Component).IsAssignableFrom(fieldType)
                        || (fieldType.IsAbstract && !typeof(Transform).IsAssignableFrom(fieldType))
                        || (field.GetValue(owner) as UnityEngine.Object) != null)
                    {
                        continue;
                    }

                    GameObject child = new GameObject(field.Name);
                    child.transform.SetParent(owner.transform, false);
                    if (typeof(Transform).IsAssignableFrom(fieldType))
                    {
                        // Every object already has its (Rect)Transform.
                        if (fieldType.IsInstanceOfType(child.transform))
                        {
                            field.SetValue(owner, child.transform);
                        }
                    }
                    else
                    {
                        Component part = child.AddComponent(fieldType);
                        if (part is RawImage picture)
                        {
                            // Missing art: a blank picture the size of the phone's screen.
                            picture.texture = BlankArt;
                        }

                        field.SetValue(owner, part);
                        FillSerializedFields(part);
                    }
                }
            }
        }
    }
}
