/*
 * Reflection helpers that test whether a type implements an interface or inherits from a generic
 * type definition.
 */
using System;

namespace GARVOLIX.ViewModels.Helpers
{
    using System;
    using System.Linq;
 

    public static class TypeExtensions
    {
        /// <summary>
        /// Generic interfaces are compared by their open definition, so List&lt;int&gt; matches
        /// typeof(IEnumerable&lt;&gt;) but not typeof(IEnumerable&lt;int&gt;).
        /// </summary>
        public static bool ImplementsInterface(this Type typeToTest, Type interfaceType)
        {
            return typeToTest.GetInterfaces().Any(x => x.IsGenericType ? x.GetGenericTypeDefinition() == interfaceType : x == interfaceType);
        }

        /// <summary>
        /// Walks the base chain recursively and opens each generic base to its definition, stopping
        /// with false at object.
        /// </summary>
        public static bool IsDerivedFromGenericType(this Type typeToTest, Type genericType)
        {
            if (typeToTest == typeof(object))
                return false;

            var baseType = typeToTest.BaseType;
            baseType = baseType.IsGenericType ? baseType.GetGenericTypeDefinition() : baseType;
 
            if (baseType == genericType)
                return true;

            return IsDerivedFromGenericType(baseType, genericType);
        }

    }
}
