using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Shared
{
    // Reads the documents written by XdocWriter, one per DecodeDocument call.
    public class XdocReader
    {
        readonly BinaryReader _input;

        public XdocReader(Stream input)
        {
            // leaveOpen is true, so the caller keeps ownership of the stream.
            _input = new BinaryReader(input, Encoding.UTF8, true);
        }

        public XdocObject DecodeDocument()
        {
            // The minimum is 4 because every body starts with an Int32 entry count. An empty
            // object takes exactly 4 bytes.
            var length = _input.ReadInt32();
            if (length < 4)
            {
                throw new InvalidDataException("Bad Xdoc document length " + length);
            }
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, hence
            // the check that follows.
            var body = _input.ReadBytes(length);
            if (body.Length != length)
            {
                throw new EndOfStreamException("Xdoc document is truncated");
            }
            using (var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8))
            {
                var document = ReadObjectBody(reader);
                // The body must be consumed exactly. Leftover bytes mean the reader and writer
                // disagree on the layout.
                if (reader.BaseStream.Position != length)
                {
                    throw new InvalidDataException("Xdoc document has trailing bytes");
                }
                return document;
            }
        }

        static XdocObject ReadObjectBody(BinaryReader reader)
        {
            var xdocObject = new XdocObject();
            var count = ReadCount(reader);
            for (var i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                xdocObject[key] = ReadValue(reader);
            }
            return xdocObject;
        }

        static int ReadCount(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            // Every entry or item takes at least one byte, so a count above the bytes left is
            // rejected before the loop runs.
            if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Bad Xdoc count " + count);
            }
            return count;
        }

        static byte[] ReadBytes(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            // The writer uses -1 for null, which is distinct from 0 for an empty array.
            if (length == -1)
            {
                return null;
            }
            if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Bad Xdoc length " + length);
            }
            return reader.ReadBytes(length);
        }

        static XdocValue ReadValue(BinaryReader reader)
        {
            // The byte is cast unchecked, so an unknown tag falls through to the throw at the end.
            var valueType = (XdocValue.ValueType)reader.ReadByte();
            switch (valueType)
            {
                case XdocValue.ValueType.Double: return new XdocValue(reader.ReadDouble());
                case XdocValue.ValueType.Int32: return new XdocValue(reader.ReadInt32());
                case XdocValue.ValueType.Int64: return new XdocValue(reader.ReadInt64());
                case XdocValue.ValueType.Float: return new XdocValue(reader.ReadSingle());
                case XdocValue.ValueType.Boolean: return new XdocValue(reader.ReadBoolean());
                // FromBinary pairs with ToBinary in the writer and restores the DateTimeKind.
                case XdocValue.ValueType.UtcDateTime: return new XdocValue(DateTime.FromBinary(reader.ReadInt64()));
                case XdocValue.ValueType.Binary: return new XdocValue(ReadBytes(reader));
                case XdocValue.ValueType.None: return new XdocValue();
                case XdocValue.ValueType.String:
                case XdocValue.ValueType.IdentifierString:
                {
                    var bytes = ReadBytes(reader);
                    var text = bytes == null ? null : Encoding.UTF8.GetString(bytes);
                    return new XdocValue(text, valueType == XdocValue.ValueType.IdentifierString);
                }
                case XdocValue.ValueType.Vector2:
                    // C# evaluates arguments left to right, so the components are read in the
                    // order they were written.
                    return new XdocValue(new Vector2(reader.ReadSingle(), reader.ReadSingle()));
                case XdocValue.ValueType.Vector3:
                    return new XdocValue(new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                case XdocValue.ValueType.Vector4:
                    return new XdocValue(new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                case XdocValue.ValueType.Object:
                    // A nested object has no length prefix, unlike a whole document.
                    return ReadObjectBody(reader);
                case XdocValue.ValueType.Array:
                {
                    var array = new XdocArray();
                    var count = ReadCount(reader);
                    for (var i = 0; i < count; i++)
                    {
                        array.Add(ReadValue(reader));
                    }
                    return array;
                }
            }
            throw new InvalidDataException("Unknown Xdoc value type " + (int)valueType);
        }
    }
}
