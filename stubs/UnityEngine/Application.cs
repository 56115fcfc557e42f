// Stand-in for Unity's attributes, Debug, Application, Screen and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// This stub discards the header, tooltip and height arguments. Unity's HeaderAttribute,
    /// TooltipAttribute and SpaceAttribute keep them in their public header, tooltip and height
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        static void Write(object pMessage, LogType pType)
        {
            // Unity passes multi-line messages on unchanged. This stub instead drops carriage
            // returns, turns each newline into " | " and prefixes non-Log lines with their type,
            // so LogWarning("low") arrives as "Warning: low".
            string lText = (pMessage?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | ");
            string lLine = pType == LogType.Log ? lText : pType + ": " + lText;
            Application.Report(lLine, pType);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every log line; the host prints them.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>Set by the host (its --data option).</summary>
        public static string persistentDataPath { get; set; } = ".";

        /// <summary>What the host does once OnApplicationQuit has been sent.</summary>
        public static Action quitting;

        public static void Quit()
        {
            EngineLoop.SendQuit();
            quitting?.Invoke();
        }

        /// <summary>
        /// Listeners always get an empty stack trace here, whereas Unity passes the trace of the
        /// logging call.
        /// </summary>
        internal static void Report(string pLine, LogType pType) => logMessageReceived?.Invoke(pLine, "", pType);
    }

    public static class Screen
    {
        /// <summary>
        /// This stub makes these settable, with defaults of 1080 by 1920. Unity's Screen.width and
        /// Screen.height are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>Public and [SerializeField] fields to JSON and back.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : ToNode(obj).ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });

        public static T FromJson<T>(string json)
        {
            object lObject = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, lObject);
            return (T)lObject;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            Fill(JsonNode.Parse(json) as JsonObject, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> Fields(Type pType) =>
            pType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Cloner.IsSerializableType(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType));

        static JsonNode ToNode(object pValue)
        {
            switch (pValue)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case IList l: return new JsonArray(l.Cast<object>().Select(ToNode).ToArray());
            }
            if (pValue.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDouble(pValue));
            JsonObject lObject = new JsonObject();
            foreach (FieldInfo lField in Fields(pValue.GetType())) lObject[lField.Name] = ToNode(lField.GetValue(pValue));
            return lObject;
        }

        static void Fill(JsonObject pNode, object pTarget)
        {
            if (pNode == null) return;
            foreach (FieldInfo lField in Fields(pTarget.GetType()))
                if (pNode.TryGetPropertyValue(lField.Name, out JsonNode lValue)) lField.SetValue(pTarget, FromNode(lValue, lField.FieldType));
        }

        static object FromNode(JsonNode pNode, Type pType)
        {
            if (pNode == null) return null;
            if (pType == typeof(string)) return pNode.GetValue<string>();
            if (pType == typeof(bool)) return pNode.GetValue<bool>();
            if (pType.IsEnum) return Enum.ToObject(pType, pNode.GetValue<int>());
            if (pType.IsPrimitive) return Convert.ChangeType(pNode.GetValue<double>(), pType);
            if (pNode is JsonArray lArray)
            {
                Type lItem = pType.IsArray ? pType.GetElementType() : pType.GetGenericArguments()[0];
                IList lList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(lItem));
                foreach (JsonNode lNode in lArray) lList.Add(FromNode(lNode, lItem));
                if (!pType.IsArray) return lList;
                Array lResult = Array.CreateInstance(lItem, lList.Count);
                lList.CopyTo(lResult, 0);
                return lResult;
            }
            object lObject = Activator.CreateInstance(pType, true);
            Fill(pNode as JsonObject, lObject);
            return lObject;
        }
    }
}
