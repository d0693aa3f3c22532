/*
 * Reads little-endian binary values from a result file through a BinaryReader over a FileStream.
 * Each scalar read checks the bytes left against the length captured at open. At end of file it
 * returns a sentinel instead of throwing: 0 for shorts, -1 for ints and NaN for floats. The array
 * and row readers build on these and box the values, so callers get object arrays.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	internal sealed class OutputFileReader : IDisposable
	{
		/// <summary>
		/// Byte widths used by GetValueSize and OutputContentType1.GetByteLength; MatsLong is 4
		/// bytes and is read as Int32.
		/// </summary>
		internal static int ShortSize = 2;

		internal static int LongSize = 4;

		internal static int FloatSize = 4;

		private readonly FileStream stream;

		private readonly long length;

		private readonly BinaryReader reader;

		internal static int GetValueSize(MatsValueType valueType)
		{
			switch (valueType)
			{
			case MatsValueType.MatsLong:
				return OutputFileReader.LongSize;
			case MatsValueType.MatsFloat:
				return OutputFileReader.FloatSize;
			case MatsValueType.MatsShort:
				return OutputFileReader.ShortSize;
			default:
				throw new InvalidEnumArgumentException();
			}
		}

		internal OutputFileReader(string path)
		{
			this.stream = File.OpenRead(path);
			this.length = this.stream.Length;
			this.reader = new BinaryReader(this.stream);
		}

		internal ushort ReadShort()
		{
			// With fewer than 2 bytes left the result is 0, so a truncated file cannot be told
			// apart from a stored zero.
			if (this.length - this.reader.BaseStream.Position < 2L)
			{
				return 0;
			}
			return this.reader.ReadUInt16();
		}

		private ushort[] ReadShorts(int count)
		{
			// A negative count, such as a -1 count read past the end of the file, yields an empty
			// array.
			var array = new ushort[Math.Max(0, count)];
			for (var i = 0; i < count; i++)
			{
				array[i] = this.ReadShort();
			}
			return array;
		}

		internal int ReadInt()
		{
			if (this.length - this.reader.BaseStream.Position < 4L)
			{
				return -1;
			}
			return this.reader.ReadInt32();
		}

		internal int[] ReadInts(int count)
		{
			var array = new int[Math.Max(0, count)];
			for (var i = 0; i < count; i++)
			{
				array[i] = this.ReadInt();
			}
			return array;
		}

		internal float ReadFloat()
		{
			if (this.length - this.reader.BaseStream.Position < 4L)
			{
				return float.NaN;
			}
			return this.reader.ReadSingle();
		}

		internal float[] ReadFloats(int count)
		{
			var array = new float[count];
			for (var i = 0; i < count; i++)
			{
				array[i] = this.ReadFloat();
			}
			return array;
		}

		internal object ReadValue(MatsValueType valueType)
		{
			switch (valueType)
			{
				case MatsValueType.MatsLong:
					return ReadInt();
				case MatsValueType.MatsFloat:
					return ReadFloat();
				case MatsValueType.MatsShort:
					return ReadShort();
				default:
					throw new InvalidEnumArgumentException();
			}
		}

		/// <summary>
		/// Counts come only from MatsLong or MatsShort; MatsFloat throws InvalidCastException, and
		/// any other value throws InvalidEnumArgumentException.
		/// </summary>
		internal int ReadCount(ValueType valueType)
		{
			if (valueType is MatsValueType)
			{
				switch ((MatsValueType)valueType)
				{
				case MatsValueType.MatsLong:
					return this.ReadInt();
				case MatsValueType.MatsShort:
					return this.ReadShort();
				case MatsValueType.MatsFloat:
					throw new InvalidCastException("MatsFloats are not decimal.");
				}
			}
			throw new InvalidEnumArgumentException("MatsValueType not implemented yet.");
		}

		/// <summary>
		/// Elements are boxed as int, float or ushort according to valueType, and any later
		/// unboxing cast must match that type.
		/// </summary>
		internal object[] ReadValues(MatsValueType valueType, int count)
		{
			switch (valueType)
			{
			case MatsValueType.MatsLong:
				return (from c in this.ReadInts(count)
				select c).Cast<object>()
				.ToArray<object>();
			case MatsValueType.MatsFloat:
				return (from c in this.ReadFloats(count)
				select c).Cast<object>()
				.ToArray<object>();
			case MatsValueType.MatsShort:
				return (from c in this.ReadShorts(count)
				select c).Cast<object>()
				.ToArray<object>();
			default:
				throw new InvalidEnumArgumentException("MatsValueType not implemented yet.");
			}
		}

		internal int[] ReadIntValues(MatsValueType valueType, int count)
		{
			var array = this.ReadValues(valueType, count);
			switch (valueType)
			{
				case MatsValueType.MatsLong:
					return array.Cast<int>()
						.ToArray<int>();
				case MatsValueType.MatsFloat:
					throw new InvalidCastException("invalid cast, use some explicit type conversion.");
				case MatsValueType.MatsShort:
					// The boxed values are ushort, so they are unboxed as ushort before widening;
					// a direct (int) cast would throw InvalidCastException.
					return (from c in array
					select (int)(ushort)c)
					.ToArray<int>();
			}
			throw new InvalidEnumArgumentException();
		}

		/// <summary>
		/// Reads row by row and, within a row, one value per type in order, so the result is
		/// row-major like OutputContentType1.Values.
		/// </summary>
		internal object[] ReadRows(MatsValueType[] valueTypes, int rowCount)
		{
			var num = 0;
			var array = new object[valueTypes.Length * rowCount];
			for (var i = 0; i < rowCount; i++)
			{
				foreach (var matsValueType in valueTypes)
				{
					array[num] = this.ReadValue(matsValueType);
					num++;
				}
			}
			return array;
		}

		public void Dispose()
		{
			this.reader.Dispose();
			this.stream.Dispose();
		}
	}
}
