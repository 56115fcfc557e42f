// Stand-in for Netcode's serialization of RPC arguments: plain values, enums, vectors,
// INetworkSerializable structs through their NetworkSerialize, and arrays of them.
using System;
using System.IO;
using UnityEngine;

namespace Unity.Netcode
{
    internal static class NetSerializer
    {
        internal static void Write(BinaryWriter pWriter, object pValue)
        {
            switch (pValue)
            {
                case int i: pWriter.Write(i); break;
                case bool b: pWriter.Write(b); break;
                case float f: pWriter.Write(f); break;
                case ulong u: pWriter.Write(u); break;
                case string s: pWriter.Write(true); pWriter.Write(s); break;
                case null: pWriter.Write(false); break;
                case Enum e: pWriter.Write(Convert.ToInt32(e)); break;
                case Vector2 v: pWriter.Write(v.x); pWriter.Write(v.y); break;
                case Vector3 v: pWriter.Write(v.x); pWriter.Write(v.y); pWriter.Write(v.z); break;
                case INetworkSerializable n: n.NetworkSerialize(new BufferSerializer<Writer>(new Writer(pWriter))); break;
                case Array a:
                    pWriter.Write(a.Length);
                    foreach (object lItem in a) Write(pWriter, lItem);
                    break;
                default: throw new NotSupportedException("RPC argument of type " + pValue.GetType());
            }
        }

        internal static object Read(BinaryReader pReader, Type pType)
        {
            if (pType == typeof(int)) return pReader.ReadInt32();
            if (pType == typeof(bool)) return pReader.ReadBoolean();
            if (pType == typeof(float)) return pReader.ReadSingle();
            if (pType == typeof(ulong)) return pReader.ReadUInt64();
            if (pType == typeof(string)) return pReader.ReadBoolean() ? pReader.ReadString() : null;
            if (pType.IsEnum) return Enum.ToObject(pType, pReader.ReadInt32());
            if (pType == typeof(Vector2)) return new Vector2(pReader.ReadSingle(), pReader.ReadSingle());
            if (pType == typeof(Vector3)) return new Vector3(pReader.ReadSingle(), pReader.ReadSingle(), pReader.ReadSingle());
            if (pType.IsArray)
            {
                Array lArray = Array.CreateInstance(pType.GetElementType(), pReader.ReadInt32());
                for (int i = 0; i < lArray.Length; i++) lArray.SetValue(Read(pReader, pType.GetElementType()), i);
                return lArray;
            }
            if (typeof(INetworkSerializable).IsAssignableFrom(pType))
            {
                object lValue = Activator.CreateInstance(pType);
                ((INetworkSerializable)lValue).NetworkSerialize(new BufferSerializer<Reader>(new Reader(pReader)));
                return lValue;
            }
            throw new NotSupportedException("RPC argument of type " + pType);
        }

        internal sealed class Writer : IReaderWriter
        {
            readonly BinaryWriter _writer;
            public Writer(BinaryWriter pWriter) { _writer = pWriter; }
            public void SerializeValue(ref int value) => _writer.Write(value);
            public void SerializeValue(ref bool value) => _writer.Write(value);
            public void SerializeValue(ref float value) => _writer.Write(value);
            public void SerializeValue(ref string value) => Write(_writer, value);
            public void SerializeValue(ref Vector2 value) => Write(_writer, value);
            public void SerializeValue(ref Vector3 value) => Write(_writer, value);
            public void SerializeEnum<TEnum>(ref TEnum value) where TEnum : unmanaged, Enum => _writer.Write(Convert.ToInt32(value));
        }

        internal sealed class Reader : IReaderWriter
        {
            readonly BinaryReader _reader;
            public Reader(BinaryReader pReader) { _reader = pReader; }
            public void SerializeValue(ref int value) => value = _reader.ReadInt32();
            public void SerializeValue(ref bool value) => value = _reader.ReadBoolean();
            public void SerializeValue(ref float value) => value = _reader.ReadSingle();
            public void SerializeValue(ref string value) => value = (string)Read(_reader, typeof(string));
            public void SerializeValue(ref Vector2 value) => value = (Vector2)Read(_reader, typeof(Vector2));
            public void SerializeValue(ref Vector3 value) => value = (Vector3)Read(_reader, typeof(Vector3));
            public void SerializeEnum<TEnum>(ref TEnum value) where TEnum : unmanaged, Enum => value = (TEnum)Enum.ToObject(typeof(TEnum), _reader.ReadInt32());
        }
    }
}
