/*
 * Turns BsonWriter's byte layout, which is its own and not standard BSON, back into BsonObject
 * trees. DecodeDocument takes an Int32 length and exactly that many bytes from the stream, so the
 * next call starts on the following document, and then parses that copy. ReadObjectBody and
 * ReadValue call each other through nested objects and arrays. ReadCount and ReadBytes bound each
 * count or length by the bytes left. Any inconsistency throws instead of returning a partial tree.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Shared
{
    // Reads the documents written by BsonWriter, one per DecodeDocument call.
    public class BsonReader
    {
        readonly BinaryReader _input;

        public BsonReader(Stream input)
        {
            _input = new BinaryReader(input, Encoding.UTF8, true);
        }

        public BsonObject DecodeDocument()
        {
            var length = _input.ReadInt32();
            // Even an empty object body holds its 4-byte entry count, so a smaller or negative
            // length cannot be valid.
            if (length < 4)
            {
                throw new InvalidDataException("Bad Bson document length " + length);
            }
            // ReadBytes returns a shorter array instead of throwing when the stream ends early,
            // which the next check catches.
            var body = _input.ReadBytes(length);
            if (body.Length != length)
            {
                throw new EndOfStreamException("Bson document is truncated");
            }
            // Parsing a private copy makes the Length minus Position bounds below measure what is
            // left of this document, even when the outer stream cannot seek.
            using (var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8))
            {
                var document = ReadObjectBody(reader);
                // Every body byte must be consumed: a length of 10 holding an empty object uses
                // only 4 bytes, so it throws.
                if (reader.BaseStream.Position != length)
                {
                    throw new InvalidDataException("Bson document has trailing bytes");
                }
                return document;
            }
        }

        static BsonObject ReadObjectBody(BinaryReader reader)
        {
            var bsonObject = new BsonObject();
            var count = ReadCount(reader);
            for (var i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                bsonObject[key] = ReadValue(reader);
            }
            return bsonObject;
        }

        static int ReadCount(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            // Each entry or item takes at least one byte, so a count above the bytes left must be
            // corrupt; with 5 bytes left, a count of 6 throws before any loop runs.
            if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Bad Bson count " + count);
            }
            return count;
        }

        static byte[] ReadBytes(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            if (length == -1)
            {
                return null;
            }
            if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Bad Bson length " + length);
            }
            return reader.ReadBytes(length);
        }

        static BsonValue ReadValue(BinaryReader reader)
        {
            var valueType = (BsonValue.ValueType)reader.ReadByte();
            switch (valueType)
            {
                case BsonValue.ValueType.Double: return new BsonValue(reader.ReadDouble());
                case BsonValue.ValueType.Int32: return new BsonValue(reader.ReadInt32());
                case BsonValue.ValueType.Int64: return new BsonValue(reader.ReadInt64());
                case BsonValue.ValueType.Float: return new BsonValue(reader.ReadSingle());
                case BsonValue.ValueType.Boolean: return new BsonValue(reader.ReadBoolean());
                case BsonValue.ValueType.UtcDateTime: return new BsonValue(DateTime.FromBinary(reader.ReadInt64()));
                case BsonValue.ValueType.Binary: return new BsonValue(ReadBytes(reader));
                // The writer also uses this tag for a null entry, so such a slot comes back as new
                // BsonValue(), not as null.
                case BsonValue.ValueType.None: return new BsonValue();
                case BsonValue.ValueType.String:
                case BsonValue.ValueType.IdentifierString:
                {
                    var bytes = ReadBytes(reader);
                    var text = bytes == null ? null : Encoding.UTF8.GetString(bytes);
                    // Both tags share one payload; the flag is true only for IdentifierString, so
                    // the value keeps the tag it was written with.
                    return new BsonValue(text, valueType == BsonValue.ValueType.IdentifierString);
                }
                case BsonValue.ValueType.Vector2:
                    // C# evaluates arguments left to right, so the reads happen in x, y order,
                    // matching the order the writer used.
                    return new BsonValue(new Vector2(reader.ReadSingle(), reader.ReadSingle()));
                case BsonValue.ValueType.Vector3:
                    return new BsonValue(new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                case BsonValue.ValueType.Vector4:
                    return new BsonValue(new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                case BsonValue.ValueType.Object:
                    return ReadObjectBody(reader);
                case BsonValue.ValueType.Array:
                {
                    var array = new BsonArray();
                    var count = ReadCount(reader);
                    for (var i = 0; i < count; i++)
                    {
                        array.Add(ReadValue(reader));
                    }
                    return array;
                }
            }
            throw new InvalidDataException("Unknown Bson value type " + (int)valueType);
        }
    }
}
