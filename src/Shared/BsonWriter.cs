/*
 * Serializes a BsonObject tree into the layout BsonReader parses back, one document per
 * EncodeDocument call. The body is built first in a MemoryStream so that its byte count can
 * precede it on the output. WriteObjectBody and WriteValue then recurse through nested objects and
 * arrays. Each case here is mirrored by one in BsonReader.ReadValue, so the two must change
 * together or documents will misalign.
 */
using System;
using System.IO;
using System.Text;

namespace Shared
{
    // Each document is an Int32 body length followed by the body: an object entry list.
    // A value is a ValueType tag byte then its payload; strings and binaries use length -1 for null.
    public class BsonWriter
    {
        readonly BinaryWriter _output;

        public BsonWriter(Stream output)
        {
            _output = new BinaryWriter(output, Encoding.UTF8, true);
        }

        public void EncodeDocument(BsonObject document)
        {
            var body = new MemoryStream();
            // Disposing this writer flushes it before body.Length is read, and leaveOpen keeps the
            // MemoryStream usable afterwards.
            using (var writer = new BinaryWriter(body, Encoding.UTF8, true))
            {
                WriteObjectBody(writer, document);
            }
            _output.Write((int)body.Length);
            // GetBuffer can be longer than the data written, so only Length bytes are copied.
            _output.Write(body.GetBuffer(), 0, (int)body.Length);
            _output.Flush();
        }

        static void WriteObjectBody(BinaryWriter writer, BsonObject bsonObject)
        {
            // The reader loops exactly this many times, so this must equal the number of keys
            // written below.
            writer.Write(bsonObject.count);
            foreach (var key in bsonObject.keys)
            {
                // Writes a length-prefixed UTF-8 string that BinaryReader.ReadString reads back; a
                // null key makes BinaryWriter throw.
                writer.Write(key);
                WriteValue(writer, bsonObject[key]);
            }
        }

        static void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            if (bytes == null)
            {
                // -1 stands for null, so an empty array, written with length 0, stays distinct and
                // reads back empty.
                writer.Write(-1);
                return;
            }
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        static void WriteValue(BinaryWriter writer, BsonValue value)
        {
            // A null entry becomes the None tag with no payload and reads back as an empty value
            // rather than null.
            if (value == null)
            {
                writer.Write((byte)BsonValue.ValueType.None);
                return;
            }
            writer.Write((byte)value.valueType);
            switch (value.valueType)
            {
                case BsonValue.ValueType.Double: writer.Write(value.doubleValue); break;
                case BsonValue.ValueType.Int32: writer.Write(value.int32Value); break;
                case BsonValue.ValueType.Int64: writer.Write(value.int64Value); break;
                case BsonValue.ValueType.Float: writer.Write(value.floatValue); break;
                case BsonValue.ValueType.Boolean: writer.Write(value.boolValue); break;
                case BsonValue.ValueType.UtcDateTime: writer.Write(value.dateTimeValue.ToBinary()); break;
                case BsonValue.ValueType.Binary: WriteBytes(writer, value.binaryValue); break;
                case BsonValue.ValueType.None: break;
                case BsonValue.ValueType.String:
                case BsonValue.ValueType.IdentifierString:
                {
                    string text;
                    try
                    {
                        text = value.stringValue;
                    }
                    catch (NullReferenceException)
                    {
                        // stringValue throws for a value holding a null string.
                        text = null;
                    }
                    // Strings go through WriteBytes rather than BinaryWriter's own string format,
                    // so that a null string can be stored as -1.
                    WriteBytes(writer, text == null ? null : Encoding.UTF8.GetBytes(text));
                    break;
                }
                case BsonValue.ValueType.Vector2:
                {
                    var v = value.vector2Value;
                    // Component order must match BsonReader's reads: x then y here, and likewise
                    // for the 3- and 4-component cases below.
                    writer.Write(v.x);
                    writer.Write(v.y);
                    break;
                }
                case BsonValue.ValueType.Vector3:
                {
                    var v = value.vector3Value;
                    writer.Write(v.x);
                    writer.Write(v.y);
                    writer.Write(v.z);
                    break;
                }
                case BsonValue.ValueType.Vector4:
                {
                    var v = value.vector4Value;
                    writer.Write(v.x);
                    writer.Write(v.y);
                    writer.Write(v.z);
                    writer.Write(v.w);
                    break;
                }
                case BsonValue.ValueType.Object:
                    // A nested object gets no length prefix, only its entry count; the cast
                    // expects any Object-tagged value to be a BsonObject.
                    WriteObjectBody(writer, (BsonObject)value);
                    break;
                case BsonValue.ValueType.Array:
                {
                    var array = (BsonArray)value;
                    writer.Write(array.count);
                    foreach (var item in array)
                    {
                        WriteValue(writer, item);
                    }
                    break;
                }
                default:
                    throw new InvalidDataException("Unknown Bson value type " + value.valueType);
            }
        }
    }
}
