/*
 * Immutable pair of a value and a file position with value equality. Two instances are equal when
 * both components are equal under the default comparers, and the hash combines both component
 * hashes, so equal pairs hash alike.
 */
using System.Collections.Generic;
using System.Diagnostics;

#nullable disable
namespace Hashing
{
	internal sealed class PositionedValue<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 _value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 _filePosition;

		public T0 Value => _value;

		public T1 filePosition => _filePosition;

		[DebuggerHidden]
		public PositionedValue(T0 value, T1 filePosition)
		{
			_value = value;
			_filePosition = filePosition;
		}

		[DebuggerHidden]
		public override bool Equals(object obj)
		{
			// Returns false for null or for any other type, including a PositionedValue with
			// different type arguments.
			return obj is PositionedValue<T0, T1> other && EqualityComparer<T0>.Default.Equals(_value, other._value) && EqualityComparer<T1>.Default.Equals(_filePosition, other._filePosition);
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			return (-379996772 + EqualityComparer<T0>.Default.GetHashCode(_value)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(_filePosition);
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// Doubled braces print as literal braces, so the output reads like { _ = 5,
			// filePosition = 12 }.
			return string.Format(null, "{{ _ = {0}, filePosition = {1} }}", _value, _filePosition);
		}
	}
}
