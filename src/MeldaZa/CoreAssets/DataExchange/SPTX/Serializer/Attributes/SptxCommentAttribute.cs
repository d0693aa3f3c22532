/*
 * Describes a comment to attach to a serialized property, given as literal text, as a type whose
 * valid values are listed, or as a static method whose result becomes the text. GetComment checks
 * these in that order and returns null when none of them yields text. AllowMultiple lets one
 * property carry several such comments.
 */
using System;
using System.Reflection;
using Helpers;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes
{
	/// <summary>
	/// Contains metadata to serialize as <see cref="Comment"/>
	/// </summary>
	[AttributeUsage( AttributeTargets.Property , AllowMultiple = true )]
	public sealed class SptxCommentAttribute : Attribute
	{
		private readonly string _comment;
		private readonly Type _expectedValueType;
		private readonly Type _providerType;
		private readonly string _providerMethod;

		/// <summary>
		/// An empty string passes the null check, but GetComment then treats it as absent and
		/// returns null.
		/// </summary>
		public SptxCommentAttribute( string comment )
		{
			_comment = comment ?? throw new ArgumentNullException( nameof( comment ) );
		}

		public SptxCommentAttribute( Type expectedValueType )
		{
			_expectedValueType = expectedValueType;
		}

		public SptxCommentAttribute( Type providerType , string methodName )
		{
			_providerType = providerType;
			_providerMethod = methodName;
		}

		public Comment GetComment( )
		{
			if ( ! string.IsNullOrEmpty( _comment ) ) {
				return CommentFactory.CreateComment( _comment );
			}

			if ( _expectedValueType != null ) {
				return CommentFactory.CreateValidValuesComment( _expectedValueType );
			}

			if ( _providerType != null ) {
				string comment = CreateCommentUsingProvider();
				// A provider that returns null or an empty string produces no comment at all, not
				// an empty one.
				return string.IsNullOrEmpty( comment ) ? null : CommentFactory.CreateComment( comment );
			}

			return null;
		}

		private string CreateCommentUsingProvider()
		{
			const BindingFlags Flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
			// If no method by that name exists, method is null and Invoke is skipped. The method
			// is invoked with no target and no arguments, so it must be static and parameterless.
			MethodInfo method = _providerType.GetMethod( _providerMethod , Flags );
			object comment = method?.Invoke( null , null );
			return comment?.ToString();
		}
	}
}
