using System;
using System.IO;
using System.Text;

namespace Shared
{
    // Each document is an Int32 body length followed by the body: an object entry list.
    // A value is a ValueType tag byte then its payload; strings and binaries use length -1 for null.
    public class XdocWriter
    {
        readonly BinaryWriter _output;

        public XdocWriter(Stream output)
        {
            // leaveOpen is true, so the caller keeps ownership of the stream.
            _output = new BinaryWriter(output, Encoding.UTF8, true);
        }

        public void EncodeDocument(XdocObject document)
        {
            // The body is buffered first because its length must be written ahead of it.
            var body = new MemoryStream();
            // leaveOpen keeps the body stream usable after the writer is disposed and flushed.
            using (var writer = new BinaryWriter(body, Encoding.UTF8, true))
            {
                WriteObjectBody(writer, document);
            }
            _output.Write((int)body.Length);
            // GetBuffer may return a longer array than the data, so only Length bytes are copied.
            _output.Write(body.GetBuffer(), 0, (int)body.Length);
            // Each document is flushed to the stream as soon as it is written.
            _output.Flush();
        }

        static void WriteObjectBody(BinaryWriter writer, XdocObject xdocObject)
        {
            // The reader loops exactly this many times, so it must equal the number of keys
            // enumerated.
            writer.Write(xdocObject.count);
            foreach (var key in xdocObject.keys)
            {
                // BinaryWriter writes a 7-bit encoded length and then UTF-8 bytes, which
                // ReadString expects.
                writer.Write(key);
                WriteValue(writer, xdocObject[key]);
            }
        }

        static void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            if (bytes == null)
            {
                writer.Write(-1);
                return;
            }
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        static void WriteValue(BinaryWriter writer, XdocValue value)
        {
            // A null entry is written as None and reads back as a None value, not as null.
            if (value == null)
            {
                writer.Write((byte)XdocValue.ValueType.None);
                return;
            }
            writer.Write((byte)value.valueType);
            switch (value.valueType)
            {
                case XdocValue.ValueType.Double: writer.Write(value.doubleValue); break;
                case XdocValue.ValueType.Int32: writer.Write(value.int32Value); break;
                case XdocValue.ValueType.Int64: writer.Write(value.int64Value); break;
                case XdocValue.ValueType.Float: writer.Write(value.floatValue); break;
                case XdocValue.ValueType.Boolean: writer.Write(value.boolValue); break;
                case XdocValue.ValueType.UtcDateTime: writer.Write(value.dateTimeValue.ToBinary()); break;
                case XdocValue.ValueType.Binary: WriteBytes(writer, value.binaryValue); break;
                case XdocValue.ValueType.None: break;
                case XdocValue.ValueType.String:
                case XdocValue.ValueType.IdentifierString:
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
                    // Null is written as -1. An empty string is written with length 0 and reads
                    // back as "".
                    WriteBytes(writer, text == null ? null : Encoding.UTF8.GetBytes(text));
                    break;
                }
                case XdocValue.ValueType.Vector2:
                {
                    var v = value.vector2Value;
                    writer.Write(v.x);
                    writer.Write(v.y);
                    break;
                }
                case XdocValue.ValueType.Vector3:
                {
                    var v = value.vector3Value;
                    writer.Write(v.x);
                    writer.Write(v.y);
                    writer.Write(v.z);
                    break;
                }
                case XdocValue.ValueType.Vector4:
                {
                    var v = value.vector4Value;
                    writer.Write(v.x);
                    writer.Write(v.y);
                    writer.Write(v.z);
                    writer.Write(v.w);
                    break;
                }
                case XdocValue.ValueType.Object:
                    // These casts assume valueType matches the runtime subclass.
                    WriteObjectBody(writer, (XdocObject)value);
                    break;
                case XdocValue.ValueType.Array:
                {
                    var array = (XdocArray)value;
                    // The item count must match the items enumerated below, since the reader
                    // relies on it.
                    writer.Write(array.count);
                    foreach (var item in array)
                    {
                        WriteValue(writer, item);
                    }
                    break;
                }
                default:
                    throw new InvalidDataException("Unknown Xdoc value type " + value.valueType);
            }
        }
    }
}
