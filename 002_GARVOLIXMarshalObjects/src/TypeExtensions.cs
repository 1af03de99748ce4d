/*
 * Reflection helpers that match a type's interfaces or base classes against a given type,
 * comparing generic ones by their open definition.
 */
using System;
using System.Linq;

namespace GARVOLIX.MarshalObjects
{
    public static class TypeExtensions
    {
        /// <summary>
        /// A generic interface matches only by its definition, so a type implementing
        /// IList&lt;int&gt; matches typeof(IList&lt;&gt;) but not typeof(IList&lt;int&gt;).
        /// </summary>
        public static bool ImplementsInterface(this Type typeToTest, Type interfaceType)
        {
            return typeToTest.GetInterfaces().Any(x => x.IsGenericType ? x.GetGenericTypeDefinition() == interfaceType : x == interfaceType);
        }

        /// <summary>
        /// Walks the base-class chain recursively and never compares typeToTest itself. Each closed
        /// generic base is reduced to its definition, so a class deriving from List&lt;int&gt;
        /// matches typeof(List&lt;&gt;).
        /// </summary>
        public static bool IsDerivedFromGenericType(this Type typeToTest, Type genericType)
        {
            if (typeToTest == typeof(object)) return false; // the object superclass cannot be assigned to a variable of the generic type

            var parentType = typeToTest.BaseType;
            parentType = parentType.IsGenericType ? parentType.GetGenericTypeDefinition() : parentType;

            if (parentType == genericType)
            {
                return true;
            }

            return IsDerivedFromGenericType(parentType, genericType);
        }
    }
}
