// Stand-in for Unity's Instantiate: clones a hierarchy as Unity's serializer would. New objects of
// the same types are made (constructors and field initializers run), then the serialized fields
// are copied: references inside the clone are remapped to the clone, others are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object pOriginal, Transform pParent)
        {
            if (pOriginal is null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (pOriginal is ScriptableObject)
            {
                Object lCopy = (Object)Activator.CreateInstance(pOriginal.GetType(), true);
                CopyFields(pOriginal, lCopy, lMap);
                lCopy.name = pOriginal.name + "(Clone)";
                return lCopy;
            }

            GameObject lSource = pOriginal is Component c ? c.gameObject : (GameObject)pOriginal;
            GameObject lClone = CloneTree(lSource, lMap);
            lClone._name = lSource.name + "(Clone)";
            foreach (KeyValuePair<object, object> lPair in lMap.ToArray())
                if (lPair.Key is Component) CopyFields(lPair.Key, lPair.Value, lMap);

            if (pParent != null)
            {
                lClone.transform._parent = pParent;
                pParent._children.Add(lClone.transform);
            }
            else EngineLoop.roots.Add(lClone);

            if (lClone.activeInHierarchy) EngineLoop.Activate(lClone);
            return (Object)lMap[pOriginal];
        }

        static GameObject CloneTree(GameObject pSource, Dictionary<object, object> pMap)
        {
            Transform lTransform = (Transform)Activator.CreateInstance(pSource.transform.GetType(), true);
            GameObject lClone = new GameObject(pSource.name, lTransform) { _activeSelf = pSource._activeSelf, layer = pSource.layer, tag = pSource.tag };
            pMap[pSource] = lClone;
            pMap[pSource.transform] = lTransform;
            foreach (Component lComponent in pSource._components)
            {
                if (lComponent is Transform || lComponent._destroyed) continue;
                Component lCopy = (Component)Activator.CreateInstance(lComponent.GetType(), true);
                lClone.Attach(lCopy);
                pMap[lComponent] = lCopy;
            }
            foreach (Transform lChild in pSource.transform._children)
            {
                GameObject lChildClone = CloneTree(lChild.gameObject, pMap);
                lChildClone.transform._parent = lTransform;
                lTransform._children.Add(lChildClone.transform);
            }
            return lClone;
        }

        internal static void CopyFields(object pSource, object pTarget, Dictionary<object, object> pMap)
        {
            for (Type lType = pSource.GetType(); lType != null && lType != typeof(Object); lType = lType.BaseType)
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(lField)) lField.SetValue(pTarget, CloneValue(lField.GetValue(pSource), pMap));
        }

        /// <summary>
        /// Compiler-generated fields are skipped, so an auto-property marked [field:
        /// SerializeField] is not copied here. Unity's serializer does copy it.
        /// </summary>
        static bool IsSerialized(FieldInfo pField) =>
            !pField.IsInitOnly && !pField.IsDefined(typeof(NonSerializedAttribute)) && !pField.IsDefined(typeof(CompilerGeneratedAttribute))
            && (pField.IsPublic || pField.IsDefined(typeof(SerializeField))) && IsSerializableType(pField.FieldType);

        internal static bool IsSerializableType(Type pType)
        {
            if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType)) return true;
            if (pType.IsArray) return IsSerializableType(pType.GetElementType());
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(pType.GetGenericArguments()[0]);
            // Fields declared as object pass this test in this stub, although Unity's serializer
            // does not serialize object fields.
            if (typeof(Delegate).IsAssignableFrom(pType) || pType.Assembly == typeof(object).Assembly) return pType == typeof(object);
            return pType.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object pValue, Dictionary<object, object> pMap)
        {
            switch (pValue)
            {
                // A null reference to a [Serializable] class stays null here. Unity's serializer
                // cannot store null for such classes and gives the clone a new instance.
                case null: return null;
                case Object lObject: return pMap.TryGetValue(lObject, out object lMapped) ? lMapped : lObject;
                case string _: return pValue;
                case Array lArray:
                    Array lNewArray = Array.CreateInstance(lArray.GetType().GetElementType(), lArray.Length);
                    for (int i = 0; i < lArray.Length; i++) lNewArray.SetValue(CloneValue(lArray.GetValue(i), pMap), i);
                    return lNewArray;
                case IList lList when pValue.GetType().IsGenericType:
                    IList lNewList = (IList)Activator.CreateInstance(pValue.GetType());
                    foreach (object lItem in lList) lNewList.Add(CloneValue(lItem, pMap));
                    return lNewList;
            }
            Type lType = pValue.GetType();
            if (lType.IsValueType) return pValue;
            // The copy takes the value's runtime type. Without [SerializeReference], Unity's
            // serializer builds the field's declared type, so a subclass instance loses its
            // subclass.
            object lCopy = RuntimeHelpers.GetUninitializedObject(lType);
            ConstructorInfo lConstructor = lType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            lConstructor?.Invoke(lCopy, null);
            CopyFields(pValue, lCopy, pMap);
            return lCopy;
        }
    }
}
