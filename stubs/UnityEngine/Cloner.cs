// Stand-in for UnityEngine (Unity engine): what Object.Instantiate does. The copy gets the original's
// serialized state the way Unity copies it: public and [SerializeField] fields (not static, readonly or
// [NonSerialized]); references to objects inside the copied tree point at their copies, lists, arrays and
// [Serializable] classes are copied, UnityEvents start with no listeners, everything else keeps the value
// the new component's constructor gave it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MAX_DEPTH = 10;
        private static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object pOriginal, Transform pParent)
        {
            if (!Object.IsAlive(pOriginal))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject tSourceRoot = pOriginal as GameObject;
            Component tSourceComponent = pOriginal as Component;
            if (tSourceComponent != null)
            {
                tSourceRoot = tSourceComponent.mGameObject;
            }
            if (tSourceRoot == null)
            {
                Object tCopy = (Object)Activator.CreateInstance(pOriginal.GetType(), true);
                CopyFields(pOriginal, tCopy, new Dictionary<Object, Object>());
                FillSerializedNulls(tCopy, 0);
                tCopy.name = pOriginal.name + "(Clone)";
                return tCopy;
            }
            Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
            GameObject tRoot = CopyTree(tSourceRoot, tMap);
            foreach (KeyValuePair<Object, Object> tPair in tMap)
            {
                if (tPair.Key is Component)
                {
                    CopyFields(tPair.Key, tPair.Value, tMap);
                    FillSerializedNulls(tPair.Value, 0);
                }
            }
            tRoot.name = tSourceRoot.name + "(Clone)";
            Transform tSourceTransform = tSourceRoot.mTransform;
            Transform tTransform = tRoot.mTransform;
            if (pParent != null)
            {
                tTransform.mParent = pParent;
                pParent.mChildren.Add(tTransform);
            }
            else if (tSourceTransform.mParent != null)
            {
                tTransform.mLocalPosition = tSourceTransform.position;
                tTransform.mLocalRotation = tSourceTransform.rotation;
                tTransform.mLocalScale = tSourceTransform.lossyScale;
            }
            Register(tRoot);
            if (tRoot.activeInHierarchy)
            {
                Player.HierarchyActiveChanged(tRoot, true);
            }
            return tMap[pOriginal];
        }

        private static GameObject CopyTree(GameObject pSource, Dictionary<Object, Object> pMap)
        {
            GameObject tCopy = new GameObject(true);
            tCopy.name = pSource.name;
            tCopy.mActiveSelf = pSource.mActiveSelf;
            pMap[pSource] = tCopy;
            foreach (Component tComponent in pSource.mComponents)
            {
                if (tComponent.mDestroyed)
                {
                    continue;
                }
                Component tNew = (Component)Activator.CreateInstance(tComponent.GetType(), true);
                tNew.mGameObject = tCopy;
                if (tNew is Transform)
                {
                    tCopy.AttachTransform((Transform)tNew);
                }
                else
                {
                    tCopy.mComponents.Add(tNew);
                }
                pMap[tComponent] = tNew;
            }
            foreach (Transform tChild in pSource.mTransform.mChildren)
            {
                GameObject tChildCopy = CopyTree(tChild.mGameObject, pMap);
                tChildCopy.mTransform.mParent = tCopy.mTransform;
                tCopy.mTransform.mChildren.Add(tChildCopy.mTransform);
            }
            return tCopy;
        }

        private static void Register(GameObject pObject)
        {
            Player.Register(pObject);
            foreach (Component tComponent in pObject.mComponents)
            {
                if (tComponent is MonoBehaviour)
                {
                    Player.Register((MonoBehaviour)tComponent);
                }
            }
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                Register(tChild.mGameObject);
            }
        }

        private static void CopyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap)
        {
            foreach (FieldInfo tField in SerializedFields(pSource.GetType()))
            {
                object tValue;
                if (TryCopy(tField.GetValue(pSource), pMap, 0, out tValue))
                {
                    tField.SetValue(pTarget, tValue);
                }
            }
        }

        // The fields Unity serializes: public or [SerializeField], not static, readonly, const or [NonSerialized];
        // the most derived class's first.
        internal static FieldInfo[] SerializedFields(Type pType)
        {
            FieldInfo[] tFields;
            if (sFields.TryGetValue(pType, out tFields))
            {
                return tFields;
            }
            List<FieldInfo> tList = new List<FieldInfo>();
            const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type tType = pType; tType != null && tType != typeof(object); tType = tType.BaseType)
            {
                foreach (FieldInfo tField in tType.GetFields(FLAGS))
                {
                    if (tField.IsInitOnly || tField.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (tField.IsPublic || tField.IsDefined(typeof(SerializeField), true))
                    {
                        tList.Add(tField);
                    }
                }
            }
            tFields = tList.ToArray();
            sFields[pType] = tFields;
            return tFields;
        }

        // After Unity's serializer has filled an object its serialized fields are never null, engine object
        // references aside: strings are "", lists and arrays empty, [Serializable] classes and UnityEvents made.
        internal static void FillSerializedNulls(object pTarget, int pDepth)
        {
            if (pTarget == null || pDepth >= MAX_DEPTH)
            {
                return;
            }
            foreach (FieldInfo tField in SerializedFields(pTarget.GetType()))
            {
                Type tType = tField.FieldType;
                object tValue = tField.GetValue(pTarget);
                if (tValue == null)
                {
                    tValue = NewSerializedValue(tType);
                    if (tValue == null)
                    {
                        continue;
                    }
                    tField.SetValue(pTarget, tValue);
                }
                if (IsSerializableClass(tType))
                {
                    FillSerializedNulls(tValue, pDepth + 1);
                }
                else if (tValue is IList && (tType.IsArray || tType.IsGenericType))
                {
                    foreach (object tItem in (IList)tValue)
                    {
                        if (tItem != null && IsSerializableClass(tItem.GetType()))
                        {
                            FillSerializedNulls(tItem, pDepth + 1);
                        }
                    }
                }
            }
        }

        private static object NewSerializedValue(Type pType)
        {
            if (pType == typeof(string))
            {
                return "";
            }
            if (pType.IsArray && pType.GetArrayRank() == 1)
            {
                return Array.CreateInstance(pType.GetElementType(), 0);
            }
            if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(pType);
            }
            if (IsSerializableClass(pType) || (typeof(UnityEventBase).IsAssignableFrom(pType) && !pType.IsAbstract))
            {
                return NewInstance(pType);
            }
            return null;
        }

        private static bool IsSerializableClass(Type pType)
        {
            bool tUserType = pType.Namespace == null || !pType.Namespace.StartsWith("System");
            return tUserType && pType.IsClass && !pType.IsAbstract && !typeof(Object).IsAssignableFrom(pType)
                && !typeof(UnityEventBase).IsAssignableFrom(pType) && pType.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object NewInstance(Type pType)
        {
            if (pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(pType, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(pType);
        }

        // Unity copies: engine objects (remapped into the copy), simple values, lists, arrays, [Serializable] classes.
        private static bool TryCopy(object pValue, Dictionary<Object, Object> pMap, int pDepth, out object pCopy)
        {
            pCopy = pValue;
            if (pValue == null || pValue is string || pValue.GetType().IsPrimitive || pValue.GetType().IsEnum)
            {
                return true;
            }
            Object tObject = pValue as Object;
            if (tObject != null)
            {
                Object tMapped;
                if (pMap.TryGetValue(tObject, out tMapped))
                {
                    pCopy = tMapped;
                }
                return true;
            }
            if (pDepth >= MAX_DEPTH)
            {
                return false;
            }
            Type tType = pValue.GetType();
            if (pValue is UnityEventBase)
            {
                pCopy = Activator.CreateInstance(tType, true);
                return true;
            }
            if (tType.IsArray)
            {
                Array tSource = (Array)pValue;
                Array tArray = Array.CreateInstance(tType.GetElementType(), tSource.Length);
                for (int i = 0; i < tSource.Length; i++)
                {
                    object tElement;
                    if (TryCopy(tSource.GetValue(i), pMap, pDepth + 1, out tElement))
                    {
                        tArray.SetValue(tElement, i);
                    }
                }
                pCopy = tArray;
                return true;
            }
            if (tType.IsGenericType && tType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList tList = (IList)Activator.CreateInstance(tType);
                foreach (object tItem in (IList)pValue)
                {
                    object tElement;
                    if (TryCopy(tItem, pMap, pDepth + 1, out tElement))
                    {
                        tList.Add(tElement);
                    }
                }
                pCopy = tList;
                return true;
            }
            // Any struct is copied whole, with every field included. Unity copies only its own
            // structs and [Serializable] ones, and within those only the fields it serializes;
            // other struct fields keep their constructor values.
            if (tType.IsValueType)
            {
                return true;
            }
            if (IsSerializableClass(tType))
            {
                object tCopy = NewInstance(tType);
                foreach (FieldInfo tField in SerializedFields(tType))
                {
                    object tFieldValue;
                    if (TryCopy(tField.GetValue(pValue), pMap, pDepth + 1, out tFieldValue))
                    {
                        tField.SetValue(tCopy, tFieldValue);
                    }
                }
                pCopy = tCopy;
                return true;
            }
            return false;
        }
    }
}
