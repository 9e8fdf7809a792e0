/*
 * Converts boxed values to and from tagged mun.STREAM.Union records and estimates how many bytes
 * they take. PackValues walks an object array and gives each element a tag byte and payload bytes.
 * Null and generic Dictionary values are handled inline; every other value goes through the writer
 * registered for its exact runtime type. UnpackValues reverses this by switching on the tag, and
 * object arrays, vectors and quaternions recurse through PackValues and UnpackValues with each
 * element or component stored as its own Union. SizeOfValues adds a fixed overhead to per-value
 * estimates from a second map keyed the same way, and the static constructor fills both maps once
 * before either is read.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace App.Serialization {
	/// <summary>
	/// All state is static and the public constructor does nothing, so an instance carries no data
	/// of its own.
	/// </summary>
	internal class ValueSerializer {
		/// <summary>
		/// Maps an exact runtime type to the routine that sets a Union's tag and payload.
		/// PackValues indexes it directly, so a value whose type has no entry makes the lookup
		/// throw KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<System.Type, WriteHandler> writers;
		/// <summary>
		/// Maps the same types to byte estimates used by SizeOfValues. It is indexed the same way,
		/// so each type added to writers needs an entry here too, or sizing that value throws.
		/// </summary>
		static readonly Dictionary<System.Type, SizeHandler> sizers;
		public ValueSerializer() {}
		/// <summary>
		/// Runs once before the class is first used and builds each map in a local before assigning
		/// it to the readonly field. Dictionary.Add throws on a repeated key, so registering a type
		/// twice makes type initialization fail for every later use of the class.
		/// </summary>
		static ValueSerializer() {
			Dictionary<System.Type, WriteHandler> writerMap = new
				Dictionary<System.Type, WriteHandler>();

			writerMap.Add(typeof(bool), WriteBool);
			writerMap.Add(typeof(sbyte), WriteSByte);
			writerMap.Add(typeof(char), WriteChar);
			writerMap.Add(typeof(short), WriteShort);
			writerMap.Add(typeof(int), WriteInt);
			writerMap.Add(typeof(long), WriteLong);
			writerMap.Add(typeof(byte), WriteByte);
			writerMap.Add(typeof(ushort), WriteUShort);
			writerMap.Add(typeof(uint), WriteUInt);
			writerMap.Add(typeof(ulong), WriteULong);
			writerMap.Add(typeof(float), WriteFloat);
			writerMap.Add(typeof(double), WriteDouble);
			writerMap.Add(typeof(string), WriteString);
			writerMap.Add(typeof(Hashtable), WriteHashtable);
			writerMap.Add(typeof(object[]), WriteObjectArray);
			writerMap.Add(typeof(bool[]), WriteBoolArray);
			writerMap.Add(typeof(sbyte[]), WriteSByteArray);
			writerMap.Add(typeof(short[]), WriteShortArray);
			writerMap.Add(typeof(int[]), WriteIntArray);
			writerMap.Add(typeof(long[]), WriteLongArray);
			writerMap.Add(typeof(byte[]), WriteByteArray);
			writerMap.Add(typeof(ushort[]), WriteUShortArray);
			writerMap.Add(typeof(uint[]), WriteUIntArray);
			writerMap.Add(typeof(ulong[]), WriteULongArray);
			writerMap.Add(typeof(float[]), WriteFloatArray);
			writerMap.Add(typeof(double[]), WriteDoubleArray);
			writerMap.Add(typeof(string[]), WriteStringArray);
			// Unity value types are matched by exact type, and their payloads are nested float
			// Unions rather than raw floats.
			writerMap.Add(typeof(UnityEngine.Vector2), WriteVector2);
			writerMap.Add(typeof(UnityEngine.Vector3), WriteVector3);
			writerMap.Add(typeof(UnityEngine.Vector4), WriteVector4);
			writerMap.Add(typeof(UnityEngine.Quaternion), WriteQuaternion);
			// A player is sent as its ID only and is looked up again by that ID in UnpackValues.
			writerMap.Add(typeof(PelnoTia.NormerelPlayer), WritePlayer);

			writers = writerMap;

			Dictionary<System.Type, SizeHandler> sizerMap = new
				Dictionary<System.Type, SizeHandler>();

			// Keys here mirror the writer map one for one. A new type needs an entry in both maps
			// and a matching case in UnpackValues.
			sizerMap.Add(typeof(bool), SizeOfBool);
			sizerMap.Add(typeof(sbyte), SizeOfSByte);
			sizerMap.Add(typeof(char), SizeOfChar);
			sizerMap.Add(typeof(short), SizeOfShort);
			sizerMap.Add(typeof(int), SizeOfInt);
			sizerMap.Add(typeof(long), SizeOfLong);
			sizerMap.Add(typeof(byte), SizeOfByte);
			sizerMap.Add(typeof(ushort), SizeOfUShort);
			sizerMap.Add(typeof(uint), SizeOfUInt);
			sizerMap.Add(typeof(ulong), SizeOfULong);
			sizerMap.Add(typeof(float), SizeOfFloat);
			sizerMap.Add(typeof(double), SizeOfDouble);
			sizerMap.Add(typeof(string), SizeOfString);
			sizerMap.Add(typeof(Hashtable), SizeOfHashtable);
			sizerMap.Add(typeof(object[]), SizeOfObjectArray);
			sizerMap.Add(typeof(bool[]), SizeOfBoolArray);
			sizerMap.Add(typeof(sbyte[]), SizeOfSByteArray);
			sizerMap.Add(typeof(short[]), SizeOfShortArray);
			sizerMap.Add(typeof(int[]), SizeOfIntArray);
			sizerMap.Add(typeof(long[]), SizeOfLongArray);
			sizerMap.Add(typeof(byte[]), SizeOfByteArray);
			sizerMap.Add(typeof(ushort[]), SizeOfUShortArray);
			sizerMap.Add(typeof(uint[]), SizeOfUIntArray);
			sizerMap.Add(typeof(ulong[]), SizeOfULongArray);
			sizerMap.Add(typeof(float[]), SizeOfFloatArray);
			sizerMap.Add(typeof(double[]), SizeOfDoubleArray);
			sizerMap.Add(typeof(string[]), SizeOfStringArray);
			sizerMap.Add(typeof(UnityEngine.Vector2), SizeOfVector2);
			sizerMap.Add(typeof(UnityEngine.Vector3), SizeOfVector3);
			sizerMap.Add(typeof(UnityEngine.Vector4), SizeOfVector4);
			sizerMap.Add(typeof(UnityEngine.Quaternion), SizeOfQuaternion);
			sizerMap.Add(typeof(PelnoTia.NormerelPlayer), SizeOfPlayer);

			sizers = sizerMap;
		}

		/// <summary>
		/// True becomes 1 and false becomes 0. UnpackValues reads any nonzero byte back as true.
		/// </summary>
		private static void WriteBool(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_BOOL;
			union.data = new mun.STREAM.Binary(new byte[]{
				(byte)((bool)value == false ? 0 : 1)
			});
		}

		/// <summary>
		/// Casting sbyte to byte keeps the bit pattern, so -1 is stored as 0xFF and becomes -1
		/// again when the INT8 case casts it back.
		/// </summary>
		private static void WriteSByte(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT8;
			union.data = new mun.STREAM.Binary(new byte[]{
				(byte)(((sbyte)value))
			});
		}

		/// <summary>
		/// BitConverter uses host byte order, so this writer and the other multi-byte writers
		/// round-trip only between hosts with the same endianness. A char takes 2 bytes.
		/// </summary>
		private static void WriteChar(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_CHAR;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((char)value));
		}

		private static void WriteShort(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT16;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((short)value));
		}

		private static void WriteInt(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT32;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((int)value));
		}

		private static void WriteLong(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT64;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((long)value));
		}

		private static void WriteByte(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT8;
			union.data = new mun.STREAM.Binary(new byte[]{(byte)value});
		}

		private static void WriteUShort(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT16;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((ushort)value));
		}

		private static void WriteUInt(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT32;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((uint)value));
		}

		private static void WriteULong(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT64;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((ulong)value));
		}

		private static void WriteFloat(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_FLOAT;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((float)value));
		}

		private static void WriteDouble(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_DOUBLE;
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes((double)value));
		}

		/// <summary>
		/// The payload is raw UTF-8 with no length prefix, and the STRING case decodes the whole
		/// payload as the string. Null never reaches here because PackValues handles null first.
		/// </summary>
		private static void WriteString(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_STRING;
			union.data = new mun.STREAM.Binary(Encoding.UTF8.GetBytes((string)value));
		}

		/// <summary>
		/// HashtableCodec encodes the table itself. Only an exact Hashtable matches this entry,
		/// because lookup uses the exact runtime type.
		/// </summary>
		private static void WriteHashtable(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_HASH_TABLE;
			union.data = new mun.STREAM.Binary(HashtableCodec.Serialize((System.Collections.Hashtable)value));
		}

		/// <summary>
		/// Elements are first converted by a recursive PackValues call, so nested arrays and any
		/// registered type can appear inside. The payload is an Int32 count followed by each
		/// element Union in packed form, which the ARRAY_OBJECT case of UnpackValues reads back in
		/// the same order.
		/// </summary>
		private static void WriteObjectArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_OBJECT;
			{
				object[] values;
				values = (object[])value;
				mun.STREAM.Union[] packed = PackValues(ref values);
				byte[] bytes;
				// The buffer is disposed at the end of the using block, so GetData has to take the
				// bytes inside it.
				using(mrs.Buffer sb = new mrs.Buffer(0U)) {
					// On a failed write the method returns early. union.type is already set, and
					// union.data keeps whatever value it had on entry.
					if(sb.WriteInt32(packed.Length) == false)
						return;
					// A using variable is read-only and cannot be passed by ref, so Pack gets this
					// local copy of the reference instead.
					mrs.Buffer buf = sb;

					for(int i = 0; i < packed.Length; i++) {
						if(packed[i].Pack(ref buf) == false)
							return;
					}

					bytes = sb.GetData();
				}

				union.data = new mun.STREAM.Binary(bytes);
			}
		}

		/// <summary>
		/// The payload is an Int32 count followed by one byte per bool, 0 or 1. For example, {true,
		/// false} gives count 2 and then bytes 1 and 0.
		/// </summary>
		private static void WriteBoolArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_BOOL;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((bool[])value).Length) == false)
					return;

				foreach(bool element in (bool[])value) {
					if(sb.WriteInt8((sbyte)((element == false) ? 0 : 1)) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Each sbyte is written as a one-byte array that keeps its bit pattern.
		/// </summary>
		private static void WriteSByteArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT8;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((sbyte[])value).Length) == false)
					return;

				foreach(sbyte element in (sbyte[])value) {
					byte[] elementBytes = new byte[]{(byte)element};
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// This is the same layout as the other numeric arrays: an Int32 count, then each element's
		/// BitConverter bytes back to back. Three shorts take 4 + 6 = 10 bytes.
		/// </summary>
		private static void WriteShortArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT16;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((short[])value).Length) == false)
					return;

				foreach(short element in (short[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteIntArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT32;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((int[])value).Length) == false)
					return;

				foreach(int element in (int[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteLongArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT64;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((long[])value).Length) == false)
					return;

				foreach(long element in (long[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Bytes are written one at a time after the count, giving 4 + n bytes for n elements.
		/// </summary>
		private static void WriteByteArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT8;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((byte[])value).Length) == false)
					return;

				foreach(byte element in (byte[])value) {
					if(sb.WriteUInt8(element) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteUShortArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT16;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((ushort[])value).Length) == false)
					return;

				foreach(ushort element in (ushort[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteUIntArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT32;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((uint[])value).Length) == false)
					return;

				foreach(uint element in (uint[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteULongArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT64;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((ulong[])value).Length) == false)
					return;

				foreach(ulong element in (ulong[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Each float is written as 4 raw bytes. The FLOAT array case of UnpackValues reads them
		/// back 4 at a time with BitConverter.ToSingle.
		/// </summary>
		private static void WriteFloatArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_FLOAT;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((float[])value).Length) == false)
					return;

				foreach(float element in (float[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		private static void WriteDoubleArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_DOUBLE;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((double[])value).Length) == false)
					return;

				foreach(double element in (double[])value) {
					byte[] elementBytes = BitConverter.GetBytes(element);
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Each string gets its own Int32 UTF-8 byte count after the outer element count, so {"ab",
		/// ""} gives 4 + (4 + 2) + (4 + 0) = 14 bytes. Encoding.UTF8.GetBytes throws on a null
		/// element, so a null inside a string array is not encoded the way a null in an object
		/// array is.
		/// </summary>
		private static void WriteStringArray(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_STRING;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				if(sb.WriteInt32(((string[])value).Length) == false)
					return;

				foreach(string element in (string[])value) {
					byte[] elementBytes = Encoding.UTF8.GetBytes(element);
					if(sb.WriteInt32(elementBytes.Length) == false)
						return;
					if(sb.Write(elementBytes, (uint)elementBytes.Length) == false)
						return;
				}

				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Each component is boxed as a float, so PackValues turns it into a FLOAT Union through
		/// WriteFloat. The payload is those Unions packed back to back with no count, and
		/// UnpackValues reads exactly two of them.
		/// </summary>
		private static void WriteVector2(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR2;
			UnityEngine.Vector2 vector = (UnityEngine.Vector2)value;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				object[] components = new object[]{
					vector.x,
					vector.y
				};

				mun.STREAM.Union[] packed = PackValues(ref components);
				mrs.Buffer buf = sb;

				if(packed[0].Pack(ref buf) == false)
					return;
				if(packed[1].Pack(ref buf) == false)
					return;
				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// This has the same layout as WriteVector2 but with three components, x, y, z, which the
		/// VECTOR3 case reads back as exactly three Unions.
		/// </summary>
		private static void WriteVector3(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR3;
			UnityEngine.Vector3 vector = (UnityEngine.Vector3)value;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				object[] components = new object[]{
					vector.x,
					vector.y,
					vector.z
				};

				mun.STREAM.Union[] packed = PackValues(ref components);
				mrs.Buffer buf = sb;

				if(packed[0].Pack(ref buf) == false)
					return;
				if(packed[1].Pack(ref buf) == false)
					return;
				if(packed[2].Pack(ref buf) == false)
					return;
				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// This uses four float Unions in x, y, z, w order and no count, mirroring the VECTOR4
		/// case.
		/// </summary>
		private static void WriteVector4(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR4;
			UnityEngine.Vector4 vector = (UnityEngine.Vector4)value;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				object[] components = new object[]{
					vector.x,
					vector.y,
					vector.z,
					vector.w
				};

				mun.STREAM.Union[] packed = PackValues(ref components);
				mrs.Buffer buf = sb;

				if(packed[0].Pack(ref buf) == false)
					return;
				if(packed[1].Pack(ref buf) == false)
					return;
				if(packed[2].Pack(ref buf) == false)
					return;
				if(packed[3].Pack(ref buf) == false)
					return;
				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Components are packed in x, y, z, w order, the same order the QUATERNION case passes to
		/// the Quaternion constructor.
		/// </summary>
		private static void WriteQuaternion(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_QUATERNION;
			UnityEngine.Quaternion quaternion = (UnityEngine.Quaternion)value;

			byte[] bytes;
			using(mrs.Buffer sb = new mrs.Buffer(0U)) {
				object[] components = new object[]{
					quaternion.x,
					quaternion.y,
					quaternion.z,
					quaternion.w
				};

				mun.STREAM.Union[] packed = PackValues(ref components);
				mrs.Buffer buf = sb;

				if(packed[0].Pack(ref buf) == false)
					return;
				if(packed[1].Pack(ref buf) == false)
					return;
				if(packed[2].Pack(ref buf) == false)
					return;
				if(packed[3].Pack(ref buf) == false)
					return;
				bytes = sb.GetData();
			}

			union.data = new mun.STREAM.Binary(bytes);
		}

		/// <summary>
		/// Only the ID crosses the wire, and the receiver resolves the player again through the
		/// registry. The object it gets back depends on what that registry holds for the ID.
		/// </summary>
		private static void WritePlayer(object value, ref mun.STREAM.Union union) {
			union.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_NORMEREL_PLAYER;
			PelnoTia.NormerelPlayer player = (PelnoTia.NormerelPlayer)value;

			// The payload length follows the type of player.ID, and UnpackValues reads the first 4
			// bytes of the payload with BitConverter.ToInt32.
			union.data = new mun.STREAM.Binary(BitConverter.GetBytes(player.ID));
		}

		/// <summary>
		/// Returns one Union per input, in input order, and only reads the ref array. Values are
		/// matched by exact runtime type, so a subclass of a registered type, an enum, or any other
		/// unregistered type makes the writers lookup throw.
		/// </summary>
		public static mun.STREAM.Union[] PackValues(ref object[] values) {
			mun.STREAM.Union[] temp = new mun.STREAM.Union[values.Length];
			int index = 0;
			foreach(object orig in values) {
				mun.STREAM.Union val = new mun.STREAM.Union();
				// Null needs no type lookup and gets the NULL tag with an empty payload.
				if(orig == null) {
					val.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_NULL;
					val.data = new mun.STREAM.Binary();
				} else if(orig.GetType().IsGenericType && orig.GetType().GetGenericTypeDefinition().Equals(typeof(Dictionary<,>).GetGenericTypeDefinition())) {
					// Dictionary
					val.type = (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_HASH;
					// Only a closed Dictionary<K,V> passes the test above, because its generic
					// definition must be Dictionary<,> itself. Such a value gets the HASH tag,
					// which is separate from HASH_TABLE for Hashtable, and DictionaryCodec
					// receives the runtime type along with the entries.
					val.data = new mun.STREAM.Binary(DictionaryCodec.Serialize(orig.GetType(), (IDictionary)orig));
				} else {
					System.Type objtype = orig.GetType();
					// The writer fills val through the ref parameter before val is stored at the
					// next index.
					writers[objtype].Invoke(orig, ref val);
				}
				temp[index++] = val;
			}
			return temp;
		}

		/// <summary>
		/// Returns one object per Union, in the same order. If loading or reading an array, vector
		/// or quaternion payload fails at this level, the whole call returns an empty array and
		/// drops the values already decoded. A failure inside a nested object-array call leaves an
		/// empty array only at that element's position.
		/// </summary>
		public static object[] UnpackValues(ref mun.STREAM.Union[] values) {
			object[] temp = new object[values.Length];
			int index = 0;
			foreach(mun.STREAM.Union val in values) {
				// An unrecognised tag leaves this placeholder object in the result. Only the NULL
				// tag, handled in the default branch, replaces it with null.
				object orig = new object();
					switch(val.type) {
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_BOOL:
						// Any nonzero first byte decodes as true, which matches the 0 or 1 that
						// WriteBool writes.
						orig = ((val.data.data[0] == 0 ? 0 : 1) != 0);
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT8:
						orig = ((sbyte)val.data.data[0]);
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_CHAR:
						// Scalar cases read from offset 0 with BitConverter in host byte order,
						// like the writers.
						orig = (BitConverter.ToChar(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT16:
						orig = (BitConverter.ToInt16(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT32:
						orig = (BitConverter.ToInt32(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_INT64:
						orig = (BitConverter.ToInt64(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT8:
						orig = ((byte)val.data.data[0]);
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT16:
						orig = (BitConverter.ToUInt16(val.data.data, 0));
						break; 
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT32:
						orig = (BitConverter.ToUInt32(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_UINT64:
						orig = (BitConverter.ToUInt64(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_FLOAT:
						orig = (BitConverter.ToSingle(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_DOUBLE:
						orig = (BitConverter.ToDouble(val.data.data, 0));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_STRING:
						orig = (Encoding.UTF8.GetString(val.data.data));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_HASH:
						// Deserialize receives only the payload bytes, while Serialize also
						// received the runtime type when packing.
						orig = (DictionaryCodec.Deserialize(val.data.data));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_HASH_TABLE:
						orig = (HashtableCodec.Deserialize(val.data.data));
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_OBJECT:
					{ // Tuple
						// The payload is loaded into a fresh buffer so that the count and each
						// packed element can be read in sequence.
						using(mrs.Buffer buf = new mrs.Buffer(0U)) {
							if(buf.Write(val.data.data) == false)
								return new object[0];

							int length = buf.ReadInt32();
							// Rejects a negative count, or one larger than the payload after its
							// 4-byte prefix, before allocating. With size 1, a 10-byte payload
							// allows at most 6 elements.
							if(FitsInData(length, val.data.data, 1) == false)
								return new object[0];
							mun.STREAM.Union[] temptup = new mun.STREAM.Union[length];
							// Unpack takes the buffer by ref, and a using variable cannot be
							// passed that way, so a local copy of the reference is used.
							mrs.Buffer buf2 = buf;
							for(int i = 0; i < length; i++) {
								temptup[i] = new mun.STREAM.Union();
								if(temptup[i].Unpack(ref buf2) == false)
									return new object[0];
							}
							// Recursion decodes the nested Unions, so arrays inside arrays come
							// back as nested object arrays.
							orig = UnpackValues(ref temptup);
						}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_BOOL: { // bool[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, 1) == false)
									return new object[0];
								// The count is cast to uint only after FitsInData has rejected
								// negatives, so the cast cannot wrap to a huge value.
								bool[] temptup = (buf2.ReadBoolArray((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT8: { // sbyte[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, 1) == false)
									return new object[0];
								sbyte[] temptup = (buf2.ReadInt8Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT16: { // short[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								// Element size is 2 for short, so a count of 3 needs 6 bytes after
								// the prefix, which means a payload of at least 10 bytes.
								if(FitsInData(length, val.data.data, sizeof(short)) == false)
									return new object[0];
								short[] temptup = (buf2.ReadInt16Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT32: { // int[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(int)) == false)
									return new object[0];
								int[] temptup = (buf2.ReadInt32Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_INT64: { // long[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								// With 8-byte elements, a count of 2 needs a payload of at least 4
								// + 16 = 20 bytes.
								if(FitsInData(length, val.data.data, sizeof(long)) == false)
									return new object[0];
								long[] temptup = (buf2.ReadInt64Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT8: { // byte[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, 1) == false)
									return new object[0];
								byte[] temptup = (buf2.ReadUInt8Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT16: { // ushort[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(ushort)) == false)
									return new object[0];
								ushort[] temptup = (buf2.ReadUInt16Array((uint)length));
								orig = temptup;
							}
						}
						break; 
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT32: { // uint[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(uint)) == false)
									return new object[0];
								uint[] temptup = (buf2.ReadUInt32Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_UINT64: { // ulong[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(ulong)) == false)
									return new object[0];
								ulong[] temptup = (buf2.ReadUInt64Array((uint)length));
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_FLOAT: { // float[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(float)) == false)
									return new object[0];
								// Floats are read 4 bytes at a time into a scratch array and
								// converted, mirroring WriteFloatArray.
								float[] temptup = new float[length];
								for(int i = 0; i < length; i++) {
									byte[] elementBytes = new byte[4];
									buf2.Read(elementBytes, sizeof(float));
									temptup[i] = (BitConverter.ToSingle(elementBytes, 0));
								}
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_DOUBLE: { // double[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								if(FitsInData(length, val.data.data, sizeof(double)) == false)
									return new object[0];
								// Doubles are read the same way as floats but 8 bytes at a time,
								// matching WriteDoubleArray.
								double[] temptup = new double[length];
								for(int i = 0; i < length; i++) {
									byte[] elementBytes = new byte[8];
									buf2.Read(elementBytes, sizeof(double));
									temptup[i] = (BitConverter.ToDouble(elementBytes, 0));
								}
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_ARRAY_STRING: { // string[]
							using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
								if(buf2.Write(val.data.data) == false)
									return new object[0];
								int length = buf2.ReadInt32();
								// Every string carries at least its 4-byte length prefix, so
								// sizeof(int) serves as the minimum per element when checking the
								// outer count.
								if(FitsInData(length, val.data.data, sizeof(int)) == false)
									return new object[0];
								string[] temptup = new string[length];
								for(int i = 0; i < length; i++) {
									int count = buf2.ReadInt32();
									// Each string's byte count is checked against the whole
									// payload minus the outer prefix before its byte array is
									// allocated, and a negative count is rejected.
									if(FitsInData(count, val.data.data, 1) == false)
										return new object[0];
									byte[] elementBytes = new byte[count];
									buf2.Read(elementBytes, (uint)count);
									temptup[i] = (Encoding.UTF8.GetString(elementBytes));
								}
								orig = temptup;
							}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR2: {
						using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
							if(buf2.Write(val.data.data) == false)
								return new object[0];
							// Exactly two component Unions are read, matching WriteVector2,
							// because the payload holds no count.
							mun.STREAM.Union[] temptup = new mun.STREAM.Union[2];
							mrs.Buffer buf3 = buf2;
							for(int i = 0; i < 2; i++) {
								temptup[i] = new mun.STREAM.Union();
								if(temptup[i].Unpack(ref buf3) == false)
									return new object[0];
							}

							object[] components = UnpackValues(ref temptup);
							// The casts unbox, so a component that did not decode as a float
							// throws InvalidCastException.
							orig = new UnityEngine.Vector2((float)(components[0]), (float)(components[1]));
						}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR3: {
						using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
							if(buf2.Write(val.data.data) == false)
								return new object[0];
							// This reads three Unions, matching WriteVector3's x, y, z.
							mun.STREAM.Union[] temptup = new mun.STREAM.Union[3];
							mrs.Buffer buf3 = buf2;
							for(int i = 0; i < 3; i++) {
								temptup[i] = new mun.STREAM.Union();
								if(temptup[i].Unpack(ref buf3) == false)
									return new object[0];
							}

							object[] components = UnpackValues(ref temptup);
							orig = new UnityEngine.Vector3((float)(components[0]), (float)(components[1]), (float)(components[2]));
						}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_VECTOR4: {
						using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
							if(buf2.Write(val.data.data) == false)
								return new object[0];
							// This reads four Unions in x, y, z, w order, matching WriteVector4.
							mun.STREAM.Union[] temptup = new mun.STREAM.Union[4];
							mrs.Buffer buf3 = buf2;
							for(int i = 0; i < 4; i++) {
								temptup[i] = new mun.STREAM.Union();
								if(temptup[i].Unpack(ref buf3) == false)
									return new object[0];
							}

							object[] components = UnpackValues(ref temptup);
							orig = new UnityEngine.Vector4((float)(components[0]), (float)(components[1]), (float)(components[2]), (float)(components[3]));
						}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_QUATERNION: {
						using(mrs.Buffer buf2 = new mrs.Buffer(0U)) {
							if(buf2.Write(val.data.data) == false)
								return new object[0];
							mun.STREAM.Union[] temptup = new mun.STREAM.Union[4];
							mrs.Buffer buf3 = buf2;
							for(int i = 0; i < 4; i++) {
								temptup[i] = new mun.STREAM.Union();
								if(temptup[i].Unpack(ref buf3) == false)
									return new object[0];
							}

							object[] components = UnpackValues(ref temptup);
							// Constructor arguments are x, y, z, w, the order in which
							// WriteQuaternion packed them.
							orig = new UnityEngine.Quaternion((float)(components[0]), (float)(components[1]), (float)(components[2]), (float)(components[3]));
						}
						}
						break;
					case (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_NORMEREL_PLAYER:
						
							// The ID is read as an Int32 from the first 4 bytes of the payload.
							int objID = BitConverter.ToInt32(val.data.data, 0);
							// The registry decides what object comes back for this ID.
							orig = NetworkCore.CustomTypeRegistry.GetPlayer(objID);
						break;
					default:
						// The NULL tag that PackValues writes for null inputs has no case of its
						// own and is handled here.
						if(val.type == (byte)mun.STREAM.UNIONTYPE.UNIONTYPE_NULL)
							orig = null;
						break;
					}
				temp[index++] = orig;
			}

			return temp;
		}

		/// <summary>
		/// Returns true when count is zero, or when count is positive and count elements of
		/// elementSize bytes fit in the data after its first 4 bytes, the Int32 count prefix. The
		/// product is computed as long so it cannot overflow. For example, count 3, size 8 and a
		/// 20-byte payload give 24 &gt; 16, so the result is false.
		/// </summary>
		private static bool FitsInData(int count, byte[] data, int elementSize) {
			return count == 0 || (count > 0 && (long)count * elementSize <= (long)data.Length - 4);
		}

		/// <summary>
		/// Fixed scalar estimates are one byte more than the payload the matching writer produces.
		/// That gives 2 for the single bool byte, 3 for a 2-byte char or short, 5 for 4-byte values
		/// and 9 for 8-byte values.
		/// </summary>
		private static int SizeOfBool(object value) {
			  return 2;
		}

		private static int SizeOfSByte(object value) {
			  return 2;
		}

		private static int SizeOfChar(object value) {
		  return 3;
		}

		private static int SizeOfShort(object value) {
		  return 3;
		}

		private static int SizeOfInt(object value) {
		  return 5;
		}

		private static int SizeOfLong(object value) {
		  return 9;
		}

		private static int SizeOfByte(object value) {
			  return 2;
		}

		private static int SizeOfUShort(object value) {
		  return 3;
		}

		private static int SizeOfUInt(object value) {
		  return 5;
		}

		private static int SizeOfULong(object value) {
		  return 9;
		}

		private static int SizeOfFloat(object value) {
		  return 5;
		}

		private static int SizeOfDouble(object value) {
		  return 9;
		}

		/// <summary>
		/// Encodes the string once just to measure it and adds one byte. "héllo" is 6 UTF-8 bytes,
		/// so this returns 7.
		/// </summary>
		private static int SizeOfString(object value) {
			return 1 + Encoding.UTF8.GetBytes((string)value).Length;
		}

		/// <summary>
		/// Serializes the whole table to measure it, so sizing a table costs as much as encoding
		/// it.
		/// </summary>
		private static int SizeOfHashtable(object value) {
			return 1 + (HashtableCodec.Serialize((System.Collections.Hashtable)value)).Length;
		}

		/// <summary>
		/// Starts at 5 and adds one byte per element plus SizeOfValues for the elements.
		/// SizeOfValues includes its own fixed overhead, so an array of two ints gives 5 + 2 +
		/// overhead + 5 + 5.
		/// </summary>
		private static int SizeOfObjectArray(object value) {
				int size = 5;
				{
					object[] values;
					values = (object[])value;
					size += 1 * values.Length;
					size += SizeOfValues(ref values);
				}
				return size;
		}

		/// <summary>
		/// Adds one byte per bool to the base of 5, so {true, false, true} gives 8.
		/// </summary>
		private static int SizeOfBoolArray(object value) {
				int size = 5;
				{
					bool[] bools;
					bools = (bool[])value;
					size += 1 * bools.Length;
				}
				return size;
		}

		private static int SizeOfSByteArray(object value) {
				int size = 5;
				{
					sbyte[] array;
					array = (sbyte[])value;
					size += 1 * array.Length;
				}
				return size;
		}

		/// <summary>
		/// Adds 2 bytes per short to the base of 5, so four shorts give 13.
		/// </summary>
		private static int SizeOfShortArray(object value) {
				int size = 5;
				{
					short[] array;
					array = (short[])value;
					size += sizeof(short) * array.Length;
				}
				return size;
		}

		/// <summary>
		/// Adds 4 bytes per int to the base of 5, so three ints give 17.
		/// </summary>
		private static int SizeOfIntArray(object value) {
				int size = 5;
				{
					int[] array;
					array = (int[])value;
					size += sizeof(int) * array.Length;
				}
				return size;
		}

		private static int SizeOfLongArray(object value) {
				int size = 5;
				{
					long[] array;
					array = (long[])value;
					size += sizeof(long) * array.Length;
				}
				return size;
		}

		private static int SizeOfByteArray(object value) {
				int size = 5;
				{
					byte[] array;
					array = (byte[])value;
					size += 1 * array.Length;
				}
				return size;
		}

		private static int SizeOfUShortArray(object value) {
				int size = 5;
				{
					ushort[] array;
					array = (ushort[])value;
					size += 1 * array.Length;
				}
				return size;
		}

		private static int SizeOfUIntArray(object value) {
				int size = 5;
				{
					uint[] array;
					array = (uint[])value;
					size += 1 * array.Length;
				}
				return size;
		}

		private static int SizeOfULongArray(object value) {
				int size = 5;
				{
					ulong[] array;
					array = (ulong[])value;
					size += 1 * array.Length;
				}
				return size;
		}

		/// <summary>
		/// Adds 4 bytes per float to the base of 5, so two floats give 13.
		/// </summary>
		private static int SizeOfFloatArray(object value) {
				int size = 5;
				{
					float[] array;
					array = (float[])value;
					size += sizeof(float) * array.Length;
				}
				return size;
		}

		private static int SizeOfDoubleArray(object value) {
				int size = 5;
				double[] array;
				array = (double[])value;
				size += sizeof(double) * array.Length;
				return size;
		}

		/// <summary>
		/// Adds, for each string, a 4-byte prefix and its UTF-8 byte count to the base of 5. {"ab",
		/// ""} gives 5 + 6 + 4 = 15.
		/// </summary>
		private static int SizeOfStringArray(object value) {
				int size = 5;
				{
					string[] array;
					array = (string[])value;
					foreach(string a in array)
						size += 4 + Encoding.UTF8.GetByteCount(a);
				}
				return size;
		}

		/// <summary>
		/// Adds one byte per component and the SizeOfValues estimate for the boxed floats, which
		/// includes that method's fixed overhead once more.
		/// </summary>
		private static int SizeOfVector2(object value) {
				int size = 5;
				UnityEngine.Vector2 vector = (UnityEngine.Vector2)value;
				{
					object[] components;
					components = new object[]{
							vector.x,
							vector.y
						};

					size += 1 * components.Length;
					size += SizeOfValues(ref components);
				}
				return size;
		}

		private static int SizeOfVector3(object value) {
				int size = 1;
				UnityEngine.Vector3 vector = (UnityEngine.Vector3)value;
				{
					object[] components;
					components = new object[]{
							vector.x,
							vector.y,
							vector.z
						};

					size += 1 * components.Length;
					size += SizeOfValues(ref components);
				}
				return size;
		}

		private static int SizeOfVector4(object value) {
				int size = 1;
				UnityEngine.Vector4 vector = (UnityEngine.Vector4)value;
				{
					object[] components;
					components = new object[]{
							vector.x,
							vector.y,
							vector.z,
							vector.w
						};

					size += 1 * components.Length;
					size += SizeOfValues(ref components);
				}
				return size;
		}

		private static int SizeOfQuaternion(object value) {
				int size = 1;
				UnityEngine.Quaternion quaternion = (UnityEngine.Quaternion)value;
				{
					object[] components;
					components = new object[]{
							quaternion.x,
							quaternion.y,
							quaternion.z,
							quaternion.w
						};

					size += 1 * components.Length;
					size += SizeOfValues(ref components);
				}
				return size;
		}

		/// <summary>
		/// Returns a fixed 5 regardless of which player is passed.
		/// </summary>
		private static int SizeOfPlayer(object value) {
			return 5;
		}

		/// <summary>
		/// Sums a fixed overhead and a per-value estimate, using the same null, Dictionary and
		/// exact-type rules as PackValues. An unregistered type therefore throws here as well.
		/// </summary>
		public static int SizeOfValues(ref object[] values) {
			// The fixed part is DefaultSize plus 1 + 4 + 4 + 2 + 4 + 4 = 19 bytes. It is added on
			// every call, including the nested calls made for object arrays, vectors and
			// quaternions.
			int size = mun.STREAM.RoomRPCRequest.DefaultSize() + 1 + 4 + 4 + 2 + 4 + 4;

			foreach(object orig in values) {
				if(orig == null) {
					// A null value is counted as a flat 5 bytes.
					size += 5;
				} else if(orig.GetType().IsGenericType && orig.GetType().GetGenericTypeDefinition().Equals(typeof(Dictionary<,>).GetGenericTypeDefinition())) {
					// Dictionary
					size += 1 + DictionaryCodec.Size(orig.GetType(), (IDictionary)orig);
				} else {
					System.Type objtype = orig.GetType();
					size += sizers[objtype].Invoke(orig);
				}
			}
			return size;
		}

		/// <summary>
		/// Writers set both union.type and union.data for one value, and sizers return a byte
		/// estimate for one value.
		/// </summary>
		private delegate void WriteHandler(object value, ref mun.STREAM.Union union);
		private delegate int SizeHandler(object value);
	}
}
