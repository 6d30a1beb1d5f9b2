/*
 * Holds one dynamically typed value, such as a number, string, byte array, bool, date or Unity
 * vector, and builds nested documents from two container subclasses. A readonly tag picks which
 * private field holds the payload, and every typed accessor switches on that tag to convert the
 * payload or throw. BsonObject (string-keyed map) and BsonArray (ordered list) override the base
 * class's virtual indexers, Add, Clear and Contains, which do nothing on a scalar. Implicit
 * operators convert both ways, so plain C# values can be assigned into containers and read back
 * out. Debugger display text is built recursively, indenting nested containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Shared
{
	/// <summary>
	/// BsonValue is a class describes basic data classes
	/// </summary>
	[DebuggerDisplay("{debuggerString}")]
	public class BsonValue
	{
		/// <summary>
		/// Format string shared by GetEnum and FromEnum, filled with the offending type's full
		/// name.
		/// </summary>
		const String cTypeIsNotDerivedFromEnum = "Type '{0}' is not defived from Enum!";

		/// <summary>
		/// The tag kept in _mValueType; it decides which payload field is set and which accessors
		/// succeed.
		/// </summary>
		public enum ValueType
		{
			Double = 1,
			String = 2,
			Array = 3,
			Binary = 4,
			Boolean = 5,
			UtcDateTime = 6,
			None = 7,
			Int32 = 8,
			Int64 = 9,
			Object = 10,
			Float = 11,
			Vector2 = 12,
			Vector3 = 13,
			Vector4 = 14,
			IdentifierString = 15,
		};

		/// <summary>
		/// Set once by a constructor and never changed, so a value's kind is fixed for its
		/// lifetime.
		/// </summary>
		readonly ValueType _mValueType;

		/// <summary>
		/// Only the field matching the tag is assigned; the rest keep their default values.
		/// </summary>
		readonly double _double;
		readonly string _string;
		readonly byte[] _binary;
		readonly bool _bool;
		readonly DateTime _dateTime;
		readonly Int32 _int32;
		readonly Int64 _int64;
		readonly float _float;
		/// <summary>
		/// Also stores Vector2 and Vector3 payloads through Unity's implicit widening, which fills
		/// the missing components with zero.
		/// </summary>
		readonly Vector4 _vector4;

		/// <summary>
		/// Lets the container subclasses set the Object or Array tag without any scalar payload.
		/// </summary>
		protected BsonValue(ValueType valueType)
		{
			_mValueType = valueType;
		}

		/// <summary>
		/// A None value reads as NaN through doubleValue and floatValue; every other accessor
		/// throws for it.
		/// </summary>
		public BsonValue()
		{
			_mValueType = ValueType.None;
		}

		public BsonValue(double v)
		{
			_mValueType = ValueType.Double;
			_double = v;
		}

		public BsonValue(string v)
		{
			_mValueType = ValueType.String;
			_string = v;
		}

		/// <summary>
		/// Both tags share _string, and stringValue treats them alike.
		/// </summary>
		public BsonValue(string v, bool identifierString)
		{
			_mValueType = identifierString ? ValueType.IdentifierString : ValueType.String;
			_string = v;
		}

		public BsonValue(byte[] v)
		{
			_mValueType = ValueType.Binary;
			_binary = v;
		}

		public BsonValue(bool v)
		{
			_mValueType = ValueType.Boolean;
			_bool = v;
		}


		public BsonValue(DateTime dt)
		{
			_mValueType = ValueType.UtcDateTime;
			_dateTime = dt;
		}

		public BsonValue(Int32 v)
		{
			_mValueType = ValueType.Int32;
			_int32 = v;
		}

		public BsonValue(Int64 v)
		{
			_mValueType = ValueType.Int64;
			_int64 = v;
		}

		public BsonValue(float v)
		{
			_mValueType = ValueType.Float;
			_float = v;
		}

		public BsonValue(Vector2 v)
		{
			_mValueType = ValueType.Vector2;
			_vector4 = v;
		}

		public BsonValue(Vector3 v)
		{
			_mValueType = ValueType.Vector3;
			_vector4 = v;
		}

		public BsonValue(Vector4 v)
		{
			_mValueType = ValueType.Vector4;
			_vector4 = v;
		}

		public ValueType valueType
		{
			get { return _mValueType; }
		}

		/// <summary>
		/// Widens the numeric kinds and maps None to NaN; a String such as "3" is not parsed and
		/// throws.
		/// </summary>
		public double doubleValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Double: return _double;
					case ValueType.Int32: return _int32;
					case ValueType.Int64: return _int64;
					case ValueType.Float: return _float;
					case ValueType.None: return double.NaN;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to double", _mValueType));
			}
		}

		public Int32 int32Value
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Int32: return _int32;
					// In the default unchecked context only the low 32 bits are kept, so
					// 4294967297 gives 1.
					case ValueType.Int64: return (Int32)_int64;
					// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2. A Float payload is not
					// accepted here and throws.
					case ValueType.Double: return (Int32)_double;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to Int32", _mValueType));
			}
		}

		public Int64 int64Value
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Int32: return _int32;
					case ValueType.Int64: return _int64;
					// Also truncates toward zero; Float payloads throw here as well.
					case ValueType.Double: return (Int64)_double;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to Int64", _mValueType));
			}
		}

		public byte[] binaryValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Binary: return _binary;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to binary", _mValueType));
			}
		}

		public DateTime dateTimeValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.UtcDateTime: return _dateTime;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to DateTime", _mValueType));
			}
		}

		/// <summary>
		/// Float, Boolean, date, vector, None and container kinds throw here. Convert.ToString on a
		/// double uses the current culture, so 1.5 may come out as "1,5".
		/// </summary>
		public string stringValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Int32: return Convert.ToString(_int32);
					case ValueType.Int64: return Convert.ToString(_int64);
					case ValueType.Double: return Convert.ToString(_double);
					case ValueType.String:
					// Trailing NUL characters are removed. A null payload, as produced from a null
					// identifier, makes TrimEnd throw NullReferenceException.
					case ValueType.IdentifierString: return _string.TrimEnd('\0');
					case ValueType.Binary: return Encoding.UTF8.GetString(_binary).TrimEnd('\0');
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to string", _mValueType));
			}
		}

		public bool boolValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Boolean: return _bool;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to bool", _mValueType));
			}
		}

		/// <summary>
		/// Large Int64 values lose precision in the float, and Double payloads are narrowed.
		/// </summary>
		public float floatValue
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Int32: return _int32;
					case ValueType.Int64: return _int64;
					case ValueType.Double: return (float)_double;
					case ValueType.Float: return _float;
					case ValueType.None: return float.NaN;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to float", _mValueType));
			}
		}

		/// <summary>
		/// Accepts any vector kind and drops extra components: a stored Vector3 (1,2,3) gives
		/// (1,2).
		/// </summary>
		public Vector2 vector2Value
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Vector2: return (Vector2)_vector4;
					case ValueType.Vector3: return (Vector2)_vector4;
					case ValueType.Vector4: return (Vector2)_vector4;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to Vector2", _mValueType));
			}
		}

		/// <summary>
		/// A Vector2 payload (1,2) comes back as (1,2,0), since the stored z is zero.
		/// </summary>
		public Vector3 vector3Value
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Vector2: return (Vector3)_vector4;
					case ValueType.Vector3: return (Vector3)_vector4;
					case ValueType.Vector4: return (Vector3)_vector4;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to Vector3", _mValueType));
			}
		}

		/// <summary>
		/// Returns the stored Vector4 unchanged, so Vector2 and Vector3 payloads have zeros in the
		/// missing components.
		/// </summary>
		public Vector4 vector4Value
		{
			get
			{
				switch (_mValueType)
				{
					case ValueType.Vector2: return _vector4;
					case ValueType.Vector3: return _vector4;
					case ValueType.Vector4: return _vector4;
				}
				throw new Exception(String.Format("Original type is {0}. Cannot convert from {0} to Vector4", _mValueType));
			}
		}

		/// <summary>
		/// Indicates value is None or not.
		/// </summary>
		public bool isNone { get { return _mValueType == ValueType.None; } }

		/// <summary>
		/// On scalars, and on the container that doesn't override this indexer kind, reads return
		/// null and writes are silently ignored. BsonObject overrides the string indexer and
		/// BsonArray the int one.
		/// </summary>
		public virtual BsonValue this[string key]
		{
			get { return null; }
			set { }
		}

		public virtual BsonValue this[int index]
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// No-op defaults; each container overrides only the members that fit its storage.
		/// </summary>
		public virtual void Clear() { }

		public virtual void Add(string key, BsonValue value) { }

		public virtual void Add(BsonValue value) { }

		public virtual bool Contains(BsonValue v) { return false; }

		public virtual bool ContainsKey(string key) { return false; }

		/// <summary>
		/// Conversion from value to an enum.
		/// </summary>
		public T GetEnum<T>() where T : struct
		{
			// The struct constraint allows non-enum structs, so the enum check happens at run
			// time.
			if (!typeof(Enum).IsAssignableFrom(typeof(T)))
			{
				throw new InvalidOperationException(String.Format(cTypeIsNotDerivedFromEnum, typeof(T).FullName));
			}

			// Unboxing a boxed Int32 as T succeeds only for enums whose underlying type is int;
			// other underlying types throw InvalidCastException.
			return (T)(object)int32Value;
		}

		public static BsonValue FromEnum<T>(T enumValue) where T : struct
		{
			if (!typeof(Enum).IsAssignableFrom(typeof(T)))
			{
				throw new InvalidOperationException(String.Format(cTypeIsNotDerivedFromEnum, typeof(T).FullName));
			}

			// Unboxing to Int32 likewise needs an int-based enum; the result goes through the
			// implicit Int32 operator and is tagged Int32.
			return (Int32)(object)enumValue;
		}

		/// <summary>
		/// Goes through stringValue, so it throws for Boolean, Float, vector, None and container
		/// values.
		/// </summary>
		public override string ToString()
		{
			return stringValue;
		}

		/// <summary>
		/// Covers more kinds than stringValue; UtcDateTime and None fall through to "Unknown
		/// value". The indent argument is used only by the container overrides.
		/// </summary>
		internal virtual string GetDebuggerString(string lineIndentString)
		{
			switch (_mValueType)
			{
				case ValueType.Boolean: return _bool.ToString();
				case ValueType.Int32: return Convert.ToString(_int32);
				case ValueType.Int64: return Convert.ToString(_int64);
				case ValueType.Double: return Convert.ToString(_double);
				case ValueType.Float: return Convert.ToString(_float);
				case ValueType.String:
				case ValueType.IdentifierString: return _string.TrimEnd('\0');
				case ValueType.Binary: return Encoding.UTF8.GetString(_binary).TrimEnd('\0');

				case ValueType.Vector2: return ((Vector2)_vector4).ToString();
				case ValueType.Vector3: return ((Vector3)_vector4).ToString();
				case ValueType.Vector4: return _vector4.ToString();
			}
			return "Unknown value";
		}

		/// <summary>
		/// Read by the DebuggerDisplay attribute, starting with no indent.
		/// </summary>
		internal string debuggerString
		{
			get { return GetDebuggerString(String.Empty); }
		}

		public static implicit operator BsonValue(double v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(string v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(bool v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(Int32 v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(Int64 v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(byte[] v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(DateTime v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(float v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(Vector2 v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(Vector3 v)
		{
			return new BsonValue(v);
		}

		public static implicit operator BsonValue(Vector4 v)
		{
			return new BsonValue(v);
		}

		/// <summary>
		/// A null identifier produces an IdentifierString value with a null payload.
		/// </summary>
		public static implicit operator BsonValue(BsonIdentifier v)
		{
			string str = null;
			if (v != null) str = v.value;
			return new BsonValue(str, true);
		}

		/// <summary>
		/// Every outgoing conversion dereferences v, so a null reference throws, and a kind
		/// mismatch throws the accessor's exception.
		/// </summary>
		public static implicit operator double(BsonValue v)
		{
			return v.doubleValue;
		}

		public static implicit operator string(BsonValue v)
		{
			return v.stringValue;
		}

		public static implicit operator bool(BsonValue v)
		{
			return v.boolValue;
		}

		public static implicit operator Int32(BsonValue v)
		{
			return v.int32Value;
		}

		public static implicit operator Int64(BsonValue v)
		{
			return v.int64Value;
		}

		public static implicit operator byte[](BsonValue v)
		{
			return v.binaryValue;
		}

		public static implicit operator DateTime(BsonValue v)
		{
			return v.dateTimeValue;
		}

		public static implicit operator float(BsonValue v)
		{
			return v.floatValue;
		}

		public static implicit operator Vector2(BsonValue v)
		{
			return v.vector2Value;
		}

		public static implicit operator Vector3(BsonValue v)
		{
			return v.vector3Value;
		}

		public static implicit operator Vector4(BsonValue v)
		{
			return v.vector4Value;
		}

		/// <summary>
		/// Works for any kind stringValue accepts; an Int32 42 becomes an identifier built from
		/// "42".
		/// </summary>
		public static implicit operator BsonIdentifier(BsonValue v)
		{
			return new BsonIdentifier(v.stringValue);
		}
	}

	[DebuggerDisplay("{debuggerString}")]
	public class BsonObject : BsonValue, IEnumerable
	{
		/// <summary>
		/// Uses the default string comparer, so keys are case-sensitive, and enumeration order is
		/// not guaranteed.
		/// </summary>
		readonly Dictionary<string, BsonValue> _map = new Dictionary<string, BsonValue>();

		public BsonObject()
			: base(ValueType.Object)
		{
		}

		/// <summary>
		/// Entries are enumerated as KeyValuePair&lt;string, BsonValue&gt;, not as bare values.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _map.GetEnumerator();
		}

		public ICollection<string> keys
		{
			get { return _map.Keys; }
		}

		public ICollection<BsonValue> values
		{
			get { return _map.Values; }
		}

		public Int32 count
		{
			get { return _map.Count; }
		}

		/// <summary>
		/// Unlike the base indexer, a missing key throws KeyNotFoundException. The setter adds a
		/// new key or replaces an existing one.
		/// </summary>
		public override BsonValue this[string key]
		{
			get { return _map[key]; }
			set { _map[key] = value; }
		}

		public override void Clear() { _map.Clear(); }

		/// <summary>
		/// Throws ArgumentException when the key already exists; use the indexer to overwrite.
		/// </summary>
		public override void Add(string key, BsonValue value) { _map.Add(key, value); }

		/// <summary>
		/// BsonValue does not override Equals, so this matches by reference. A separate instance
		/// holding the same number is not found.
		/// </summary>
		public override bool Contains(BsonValue v) { return _map.ContainsValue(v); }

		public override bool ContainsKey(string key) { return _map.ContainsKey(key); }

		public bool Remove(string key) { return _map.Remove(key); }

		public bool TryGetValue(string key, out BsonValue value)
		{
			return _map.TryGetValue(key, out value);
		}

		/// <summary>
		/// Each entry line gets the current indent, and the child is rendered two spaces deeper.
		/// For {a=1} with no indent the result is "{", "a = 1", "}", each on its own line. A nested
		/// container's text ends with a newline, so a blank line follows it.
		/// </summary>
		internal override string GetDebuggerString(string lineIndentString)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(lineIndentString + "{");
			var incrementLineIndentString = lineIndentString + "  ";
			foreach (var kv in _map)
			{
				sb.AppendLine(lineIndentString + string.Format("{0} = {1}", kv.Key,
															   kv.Value.GetDebuggerString(incrementLineIndentString)));
			}
			sb.AppendLine(lineIndentString + "}");
			return sb.ToString();
		}

		internal string debuggerString
		{
			get { return GetDebuggerString(String.Empty); }
		}
	}

	[DebuggerDisplay("{debuggerString}")]
	public class BsonArray : BsonValue, IEnumerable<BsonValue>
	{
		/// <summary>
		/// Holds elements in insertion order; indices are 0 to count-1.
		/// </summary>
		readonly List<BsonValue> _mList = new List<BsonValue>();

		public BsonArray()
			: base(ValueType.Array)
		{
		}

		IEnumerator<BsonValue> IEnumerable<BsonValue>.GetEnumerator()
		{
			return _mList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _mList.GetEnumerator();
		}

		/// <summary>
		/// Indices outside 0 to count-1 throw ArgumentOutOfRangeException, unlike the base
		/// indexer's null.
		/// </summary>
		public override BsonValue this[int index]
		{
			get { return _mList[index]; }
			set { _mList[index] = value; }
		}

		public Int32 count
		{
			get { return _mList.Count; }
		}

		/// <summary>
		/// Only the single-argument Add is overridden; the keyed Add inherited from the base is a
		/// no-op here.
		/// </summary>
		public override void Add(BsonValue v) { _mList.Add(v); }

		public int IndexOf(BsonValue item)
		{
			return _mList.IndexOf(item);
		}

		/// <summary>
		/// index may equal count, which appends.
		/// </summary>
		public void Insert(int index, BsonValue item)
		{
			_mList.Insert(index, item);
		}

		public bool Remove(BsonValue v) { return _mList.Remove(v); }

		public void RemoveAt(int index)
		{
			_mList.RemoveAt(index);
		}

		public override void Clear() { _mList.Clear(); }

		/// <summary>
		/// Matching is by reference, as for IndexOf and Remove, because BsonValue does not override
		/// Equals.
		/// </summary>
		public override bool Contains(BsonValue v) { return _mList.Contains(v); }


		/// <summary>
		/// Same layout as the object form, but each element is labelled with its position, starting
		/// at 0.
		/// </summary>
		internal override string GetDebuggerString(string lineIndentString)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(lineIndentString + "[");
			int index = 0;
			var incrementLineIndentString = lineIndentString + "  ";
			foreach (var value in _mList)
			{
				sb.AppendLine(lineIndentString + string.Format("{0} = {1}", index, value.GetDebuggerString(incrementLineIndentString)));
				++index;
			}
			sb.AppendLine(lineIndentString + "]");
			return sb.ToString();
		}

		internal string debuggerString
		{
			get { return GetDebuggerString(String.Empty); }
		}
	}
}
