// Stand-in for the UnityEditor calls the scripts make in play mode: GUID, EditorUtility.SetDirty and
// AssetDatabase.LoadAssetAtPath, which reads a ScriptableObject from its Unity YAML asset file.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    public struct GUID
    {
        readonly Guid _value;
        GUID(Guid pValue) { _value = pValue; }
        public static GUID Generate() => new GUID(Guid.NewGuid());
        public override string ToString() => _value.ToString("N");
    }

    public static class EditorUtility
    {
        public static void SetDirty(UnityEngine.Object target) { }
    }

    public static class AssetDatabase
    {
        /// <summary>
        /// Reads the asset: m_Name becomes the name, and every scalar "field: value" line sets the
        /// field of that name (string, int, float, bool, enum as its number). Null when no file.
        /// </summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object
        {
            if (!File.Exists(assetPath)) return null;
            T lAsset = typeof(ScriptableObject).IsAssignableFrom(typeof(T))
                ? (T)(UnityEngine.Object)ScriptableObject.CreateInstance(typeof(T))
                : (T)Activator.CreateInstance(typeof(T), true);
            foreach (string lLine in File.ReadAllLines(assetPath))
            {
                int lColon = lLine.IndexOf(':');
                if (!lLine.StartsWith("  ") || lLine.StartsWith("   ") || lColon < 0) continue;
                string lKey = lLine.Substring(2, lColon - 2).Trim();
                string lValue = lLine.Substring(lColon + 1).Trim();
                if (lValue.Length == 0 || lValue.StartsWith("{") || lValue.StartsWith("[")) continue;
                if (lKey == "m_Name") { lAsset.name = lValue; continue; }
                FieldInfo lField = typeof(T).GetField(lKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (lField != null) lField.SetValue(lAsset, Parse(lValue, lField.FieldType));
            }
            return lAsset;
        }

        static object Parse(string pValue, Type pType)
        {
            if (pType == typeof(string)) return pValue;
            if (pType == typeof(bool)) return pValue == "1" || pValue.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (pType.IsEnum) return Enum.ToObject(pType, int.Parse(pValue, CultureInfo.InvariantCulture));
            return Convert.ChangeType(pValue, pType, CultureInfo.InvariantCulture);
        }
    }
}
