using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.Infrastructure.Helpers
{
    /// <summary>
    /// Reflection helpers that make life easier.
    /// </summary>
    public static class ReflectionHelper
    {
        #region Methods

        /// <summary>
        /// Gets a field from a type, searching the base types when the type itself does not declare it.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="flags">The flags.</param>
        /// <returns>An instance of System.Reflection.FieldInfo with the information related to the given field.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
        public static System.Reflection.FieldInfo FindField(this Type type, string name, BindingFlags flags)
        {
            // A null type ends the search with null rather than throwing, which is also how the
            // recursion stops past the root of the hierarchy.
            if (type == null)
            {
                return null;
            }

            // get field info
            var fieldInfo = type.GetField(name, flags);
            // Walking up the base types is needed because private fields declared on a base class
            // are not returned by GetField on a derived type, even with NonPublic in the flags.
            if (fieldInfo == null && type.BaseType != null)
            {
                return FindField(type.BaseType, name, flags);
            }

            return fieldInfo;
        }

        /// <summary>
        /// Lambda expression -> member path
        /// </summary>
        /// <typeparam name="T">Type of item</typeparam>
        /// <typeparam name="TProp">Return type</typeparam>
        /// <param name="item">Item in question</param>
        /// <param name="expression">Expression for property</param>
        /// <remarks>
        /// <example>
        /// var item = new { Foo = "Bar" };
        /// string output = item.GetMemberPath(x => x.Foo);
        /// </example>
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Required for the ease of use of the generics.")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "item", Justification = "Required for the ease of use of the generics.")]
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Required for the ease of use of the generics.")]
        public static string GetMemberPath<T, TProp>(this T item, Expression<Func<T, TProp>> expression)
        {
            // The cast chooses the non-generic overload; without it the call would bind back to
            // this generic overload and recurse.
            return GetMemberPath(expression as Expression);
        }

        /// <summary>
        /// Try cast an expression to a memberexpression
        /// </summary>
        /// <param name="expression">expressionlambda</param>
        /// <returns>The memebr expression .</returns>
        public static MemberExpression AsMemberExpression(Expression expression)
        {
            // Accepts a bare member access, a lambda whose body is a member access, or a lambda
            // whose body is a unary node wrapping one, and returns null for anything else.
            var memberExpression = expression as MemberExpression;
            if (memberExpression != null)
                return memberExpression;

            var lambdaExpression = expression as LambdaExpression;
            if (lambdaExpression != null)
            {
                memberExpression = lambdaExpression.Body as MemberExpression;
                if (memberExpression != null)
                    return memberExpression;

                // A lambda returning a value type as object has its body wrapped in a Convert
                // node, so the member access is found as the operand.
                var unaryExpression = lambdaExpression.Body as UnaryExpression;
                // This cast throws InvalidCastException when the unary operand is not a member
                // access, for example a conversion of a method call.
                if (unaryExpression != null)
                    return (MemberExpression)unaryExpression.Operand;
            }

            return null;
        }

        /// <summary>
        /// Lambda expression -> member path
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The path of the member chain.</returns>
        public static string GetMemberPath(Expression expression)
        {
            // Example: x => x.Dimensions.Margin.Top gives "Dimensions_Margin_Top"; names are
            // prepended because the walk goes from the last member back to the root.
            var resultStringBuilder = new StringBuilder();
            // A null here, from a lambda whose body is not a member access, fails on the first
            // pass of the loop with a NullReferenceException.
            var memberExpression = AsMemberExpression(expression);
            do
            {
                if (resultStringBuilder.Length > 0)
                {
                    resultStringBuilder.Insert(0, "_".ToCurrentCulture());
                }

                resultStringBuilder.Insert(0, memberExpression.Member.Name);
                // The walk stops when the inner expression is no longer a member access, usually
                // the lambda parameter, so the parameter name never appears in the path.
                memberExpression = AsMemberExpression(memberExpression.Expression);
            }
            while (memberExpression != null);
            return resultStringBuilder.ToString();
        }

        /// <summary>
        /// Gets the member name when the expression body accesses a member of a constant (a captured variable).
        /// </summary>
        /// <param name="propertyExpression">The property expression.</param>
        /// <returns>A string containing the member name, or null when the member is not accessed on a constant.</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static string GetClosureMemberName(LambdaExpression propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
            // A member read on a constant is how a captured local shows up in a lambda, so a
            // member read on the lambda parameter returns null here.
            if (!(memberExpression?.Expression is ConstantExpression))
            {
                return null;
            }

            return memberExpression.Member.Name;
        }

        /// <summary>
        /// The property name for the given property expression.
        /// </summary>
        /// <typeparam name="TSource">The source type.</typeparam>
        /// <param name="selector">The property expression.</param>
        /// <returns>A string containing the property name.</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static string GetAccessedMemberName<TSource>(Expression<Func<TSource>> selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }

            // The selector is always a lambda, so the body is always taken, and a body that is not
            // a member access throws with no message.
            Expression body = selector is LambdaExpression ? ((LambdaExpression)selector).Body : selector;
            if (body.NodeType != ExpressionType.MemberAccess)
            {
                throw new InvalidOperationException();
            }

            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// Invokes the property chain on the given item, e.g. GetPathValue(item, "Dimensions.Margin.Top").
        /// </summary>
        /// <param name="item">The item to invoke the chain on.</param>
        /// <param name="path">
        /// The property chain to invoke, e.g. Dimensions.Margin.Top is to start at the item and invoke the
        /// Dimensions property then on this result invoke the Margin property and on this the
        /// top property retutring the result.
        /// </param>
        /// <returns>The result of the property chain invokation.</returns>
        /// <exception cref="ArgumentNullException">
        /// If either the <paramref name="item"/> or the
        /// <paramref name="path"/> is null.
        /// </exception>
        /// <example>
        /// ReflectionHelper.GetPathValue(widget, "Dimensions.Margin.Top");
        /// is analogous to:
        /// var prop = typeof(Dimensions).GetProperty("Margin");
        /// prop = prop.PropertyType.GetProperty("Top");
        /// prop.GetValue(widget.Dimensions.Margin);
        /// </example>
        public static object GetPathValue(object item, string path)
        {
            // Each segment is resolved against the runtime type of the current value rather than
            // the declared property type, so members of derived types can be reached.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // start at the top of the chain and work our way down
            var type = item.GetType();

            // loop over each value in the property path
            foreach (var name in path.Split('.'))
            {
                // if the current item is an ExpandoObject handle in a special way
                var provider = item as IDynamicMetaObjectProvider;
                // Dynamic objects such as ExpandoObject have no reflected properties, so the
                // segment is read through a C# runtime binder call site, the same path a dynamic
                // member access uses.
                if (provider != null)
                {
                    // create a product a dynamic call site for getting the member associated with the name
                    var binder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(
                        Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None,
                        name,
                        type,
                        new[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) });
                    // A new binder and call site are built for every dynamic segment, so nothing
                    // is cached between calls.
                    var callsite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>>.Create(binder);

                    // invoke the dynamic call site and look for our member to get the value
                    item = callsite.Target(callsite, provider);
                }
                else
                {
                    // get the property entitled 'name'
                    var property = type.GetProperty(name);
                    // A public property is tried first; only when none is found is a private
                    // instance property looked up, and static or inherited private properties are
                    // not searched.
                    if (property == null)
                    {
                        // if the property could not be found check private instance members
                        property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
                    }

                    // A segment that names no property leaves property null and throws a
                    // NullReferenceException here, not an ArgumentException.
                    item = property.GetValue(item, null);
                }

                // if there is no value for a part of the chain the value can not be invoked
                if (item == null)
                {
                    // A null part ends the walk early and null is returned, even when later
                    // segments remain.
                    break;
                }

                // otherwise continue up the chain
                type = item.GetType();
            }

            // return the value of the chain
            return item;
        }

        /// <summary>
        /// Invokes the property chain on the given item, e.g. GetPathValueWithIndexes(item, "Dimensions.Margin.Top", true).
        /// </summary>
        /// <param name="item">The item to invoke the chain on.</param>
        /// <param name="path">
        /// The property chain to invoke, e.g. Dimensions.Margin.Top is to start at the item and invoke the
        /// Dimensions property then on this result invoke the Margin property and on this the
        /// top property retutring the result.
        /// </param>
        /// <param name="indexer">if set to <c>true</c> [indexer].</param>
        /// <returns>
        /// The result of the property chain invokation.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If either the <paramref name="item" /> or the
        /// <paramref name="path" /> is null.
        /// </exception>
        /// <example>
        /// ReflectionHelper.GetPathValueWithIndexes(widget, "Dimensions.Margin.Top", false);
        /// is analogous to:
        /// var prop = typeof(Dimensions).GetProperty("Margin");
        /// prop = prop.PropertyType.GetProperty("Top");
        /// prop.GetValue(widget.Dimensions.Margin);
        /// </example>
        public static object GetPathValueWithIndexes(object item, string path, bool indexer)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // start at the top of the chain and work our way down
            var type = item.GetType();

            // loop over each value in the property path
            foreach (var name in path.Split('.'))
            {
                // if the current item is an ExpandoObject handle in a special way
                var provider = item as IDynamicMetaObjectProvider;
                // The dynamic branch comes first, so an index such as "Items[2]" on a dynamic
                // object is passed to the binder as a literal member name.
                if (provider != null)
                {
                    // create a product a dynamic call site for getting the member associated with the name
                    var binder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(
                        Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None,
                        name,
                        type,
                        new[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) });
                    var callsite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>>.Create(binder);

                    // invoke the dynamic call site and look for our member to get the value
                    item = callsite.Target(callsite, provider);
                }
                else if (indexer && IsIndexProperty(name))
                {
                    // Only the first bracketed number is used; for "Items[1][2]" the index is 1
                    // and the property name is "Items".
                    var index = ExtractIndex(name);
                    var propertyName = ExtractPropertyName(name);
                    var items = type.GetProperty(propertyName).GetValue(item, null);
                    // The collection must implement non-generic IList; an out-of-range index
                    // throws from the list itself.
                    item = ((System.Collections.IList)items)[index];
                }
                else
                {
                    // Unlike GetPathValue, this lookup has no fallback to private properties.
                    item = type.GetProperty(name).GetValue(item, null);
                }

                // if there is no value for a part of the chain the value can not be invoked
                if (item == null)
                {
                    break;
                }

                // otherwise continue up the chain
                type = item.GetType();
            }

            // return the value of the chain
            return item;
        }

        /// <summary>
        /// Sets the value of the property on the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">Null was passed as a value for item or path parameters.</exception>
        public static void SetPathValue(object item, string path, object value)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // start at the top of the chain and work our way down
            var type = item.GetType();
            // result trails one step behind item, holding the object that owns the property being
            // read, so the last segment is written on its owner.
            var result = item;

            var paths = path.Split('.');

            // loop over each value in the property path
            foreach (var name in paths)
            {
                result = item;
                var propertyInfo = type.GetProperty(name);
                // The value is read even for the last segment; this read runs the getter before
                // the setter is called.
                item = propertyInfo.GetValue(item, null);
                // The test compares text, so a segment equal to the last one, as in "Node.Node",
                // also triggers a write at the earlier step.
                if (name == paths.Last())
                {
                    propertyInfo.SetValue(result, value, null);
                }

                // if there is no value for a part of the chain the value can not be invoked
                if (item == null)
                {
                    // A null part before the last segment ends the walk and nothing is written,
                    // with no error.
                    break;
                }

                // otherwise continue up the chain
                type = item.GetType();
            }
        }

        /// <summary>
        /// Sets the value of a property on the given item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="path">The path.</param>
        /// <param name="value">The value.</param>
        /// <param name="indexer">if set to <c>true</c> [indexer].</param>
        /// <exception cref="ArgumentNullException">Item or path is null.</exception>
        public static void SetPathValueWithIndexes(object item, string path, object value, bool indexer)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // start at the top of the chain and work our way down
            var type = item.GetType();
            var result = item;
            var paths = path.Split('.');

            // loop over each value in the property path
            foreach (var name in paths)
            {
                result = item;
                PropertyInfo propertyInfo = null;
                System.Collections.IList list = null;
                int index = 0;
                if (indexer && IsIndexProperty(name))
                {
                    index = ExtractIndex(name);
                    var propertyName = ExtractPropertyName(name);
                    propertyInfo = type.GetProperty(propertyName);
                    // For an indexed segment the collection is kept, so writing at the last
                    // segment goes through the collection's indexer.
                    list = (System.Collections.IList)propertyInfo.GetValue(item, null);
                    item = list[index];
                }
                else
                {
                    propertyInfo = type.GetProperty(name);
                    item = propertyInfo.GetValue(item, null);
                }

                if (name == paths.Last())
                {
                    if (list != null)
                    {
                        list[index] = value;
                    }
                    else
                    {
                        propertyInfo.SetValue(result, value, null);
                    }
                }

                // if there is no value for a part of the chain the value can not be invoked
                if (item == null)
                {
                    break;
                }

                // otherwise continue up the chain
                type = item.GetType();
            }
        }

        /// <summary>
        /// Gets a property info for the given property path.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="path">The path.</param>
        /// <returns>The PropertyInfo updated. </returns>
        public static PropertyInfo GetPropertyInfoByPath(object item, string path)
        {
            // Null arguments throw the coded NullValueException rather than ArgumentNullException,
            // unlike the other path methods.
            CoreUtilities.Guard.RequireNotNull(item, "item", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{0FC7A173-9BA5-4FC4-9585-3D882B75DC5F}");
            CoreUtilities.Guard.RequireNotNull(path, "path", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{5D368B84-680A-4B4A-ABE5-B26611526126}");

            // start at the top of the chain and work our way down
            var type = item.GetType();
            // When a null part stops the walk, the PropertyInfo of that null segment is returned,
            // not that of the last segment in the path.
            PropertyInfo result = null;

            // loop over each value in the property path
            foreach (var name in path.Split('.'))
            {
                result = type.GetProperty(name);
                item = result.GetValue(item, null);

                // if there is no value for a part of the chain the value can not be invoked
                if (item == null)
                {
                    break;
                }

                // otherwise continue up the chain
                type = item.GetType();
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified item has method.
        /// </summary>
        /// <param name="item">The instance.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance has method; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasMethod(this object item, string methodName)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (methodName == null)
            {
                throw new ArgumentNullException("methodName");
            }

            // Any public method with that name counts, including overloaded ones.
            return item.GetType().GetMethods().Any(m => string.Equals(m.Name, methodName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Uses reflection to invoke a given method on a given object
        /// passing in an arry of parameters to the method.
        /// </summary>
        /// <param name="item">Object to invoke the method on.</param>
        /// <param name="methodName">Method name to invoke.</param>
        /// <param name="parameters">List of parameters to pass to the method.</param>
        /// <returns>The result of calling the method.</returns>
        public static object InvokeMethod(this object item, string methodName, params object[] parameters)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (methodName == null)
            {
                throw new ArgumentNullException("methodName");
            }

            // Only public methods are found, and overloaded names throw AmbiguousMatchException.
            var mi = item.GetType().GetMethod(methodName);

            if (mi == null)
            {
                throw new InvalidOperationException("Method " + methodName + " not found.");
            }

            // For a method without parameters, any arguments passed are dropped rather than
            // causing a count mismatch.
            if (mi.GetParameters().Length == 0)
            {
                parameters = null;
            }

            return mi.Invoke(item, parameters);
        }

        /// <summary>
        /// Uses reflection to invoke a given method on a given object
        /// passing in an arry of parameters to the method.
        /// </summary>
        /// <param name="item">Object to invoke the method on.</param>
        /// <param name="methodName">Method name to invoke.</param>
        /// <param name="bindingFlags">The binding flags.</param>
        /// <param name="parameters">List of parameters to pass to the method.</param>
        /// <returns>The result of calling the method.</returns>
        public static object InvokeMethodWithFlags(this object item, string methodName, BindingFlags bindingFlags, params object[] parameters)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (methodName == null)
            {
                throw new ArgumentNullException("methodName");
            }

            // Generic methods are skipped because they cannot be invoked without type arguments;
            // among overloads the first returned wins, whatever its parameters.
            var mi = item.GetType().GetMethods(bindingFlags).FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.Ordinal) && !m.IsGenericMethod);

            if (mi == null)
            {
                throw new InvalidOperationException("Method " + methodName + " not found.");
            }

            if (mi.GetParameters().Length == 0)
            {
                parameters = null;
            }

            return mi.Invoke(item, parameters);
        }

        /// <summary>
        /// Gets the names of the public instance properties declared by an interface.
        /// </summary>
        /// <typeparam name="T">The interface type.</typeparam>
        /// <param name="recursive">if set to <c>true</c> the extraction is done
        /// recursively on the parent interfaces.</param>
        /// <returns>
        /// List of property names.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">T must be an interface.</exception>
        public static IList<string> GetInterfacePropertyNames<T>(bool recursive)
        {
            var type = typeof(T);
            if (!type.IsInterface)
            {
                throw new InvalidOperationException("T must be an interface".ToCurrentCulture());
            }

            var names = new List<string>();
            ResolveContract(type, recursive, names);

            return names;
        }

        private static void ResolveContract(Type type, bool recursive, List<string> list)
        {
            // Only properties declared on this interface are returned; GetProperties on an
            // interface does not include those of its base interfaces.
            list.AddRange(type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Select(n => n.Name));

            if (!recursive)
            {
                return;
            }

            // GetInterfaces already returns every inherited interface, so the recursion visits
            // shared bases more than once and the list can hold duplicate names.
            var interfaces = type.GetInterfaces();
            foreach (var i in interfaces)
            {
                ResolveContract(i, true, list);
            }
        }

        private static bool IsIndexProperty(string name)
        {
            // The match is unanchored, so any segment containing a bracketed number, anywhere in
            // the text, counts as indexed.
            var pattern = @"\[\d+\]";
            return Regex.IsMatch(name, pattern);
        }

        private static int ExtractIndex(string name)
        {
            var pattern = @"\[(\d+)\]";
            // int.Parse throws OverflowException for a digit run larger than int.MaxValue.
            return int.Parse(Regex.Match(name, pattern).Groups[1].Value);
        }

        private static string ExtractPropertyName(string name)
        {
            var startIndex = name.IndexOf('[');
            return name.Substring(0, startIndex);
        }

        #endregion
    }
}
