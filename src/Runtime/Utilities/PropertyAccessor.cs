/*
 * Wraps one property of one object so it can be read and written as a typed value through
 * reflection.
 */
using System.Reflection;

namespace Runtime.Utilities
{
    internal sealed class PropertyAccessor<T0>
    {
        #region Fields

        readonly PropertyInfo propertyInfo;
        readonly object target;

        #endregion

        #region Constructors

        public PropertyAccessor(PropertyInfo info, object propertyObject)
        {
            this.target = propertyObject;
            this.propertyInfo = info;
        }

        #endregion

        #region Properties

        public T0 Property
        {
            // Every access goes through reflection again. The cast throws InvalidCastException if
            // the stored value is not a T0.
            get { return (T0)this.propertyInfo.GetValue(this.target, null); }
            set { this.propertyInfo.SetValue(this.target, value, null); }
        }

        #endregion
    }
}
