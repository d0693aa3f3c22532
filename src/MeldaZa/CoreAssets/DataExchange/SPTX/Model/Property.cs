/*
 * Holds one name and value pair of the model as a tree node, with any comments attached to it kept
 * as its children.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using Sptx.Documents;
using System.Collections.Generic;
using System.Diagnostics;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    [DebuggerDisplay("Property: {Name.Name} - {Value.GetUnderlyingValue()}")]
    public sealed class Property : Node, INamedElement
    {
        private readonly Identifier _name;
        private readonly Value _value;
        /// <summary>
        /// With this constructor Children stays empty.
        /// </summary>
        public Property(Identifier name, Value value)
        {
            _name = name;
            _value = value;
        }
        /// <summary>
        /// The comments are appended in the order given after the name and value are set, and they
        /// end up as the only children a property has.
        /// </summary>
        public Property(Identifier name, Value value, IEnumerable<Comment> comments) : this(name, value)
        {
            Children.AddRange(comments);
        }
        public Identifier Name
        {
            get { return _name; }
        }
        public Value Value
        {
            get { return _value; }
        }
    }
}
