/*
 * Shared reflection constants for SPTX serialization: binding flags for public instance members,
 * four scalar value types, and the attribute types that mark members as mapped to parse-tree
 * nodes.
 */
using System;
using System.Reflection;
using BlockAttributes;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    internal static class SerializationTypes
    {
        /// <summary>
        /// Picks only public, non-static members, so private fields and static members are never
        /// reflected.
        /// </summary>
        public static readonly BindingFlags publicInstanceBindingFlags = BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// The dynamic type types
        /// </summary>
        public static readonly Type[] primitiveTypes = new Type[] { typeof(string), typeof(int), typeof(bool), typeof(double) };

        /// <summary>
        /// The types
        /// </summary>
        public static readonly Type[] nodeTypes = new Type[] { typeof(PropertyRefAttribute), typeof(TableTargetAttribute), typeof(SiblingBlockAttribute), typeof(TableRefAttribute), typeof(ChildBlockAttribute), typeof(ParentBlockAttribute) };

    }

}
