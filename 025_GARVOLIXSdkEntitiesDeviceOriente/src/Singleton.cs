/*
 * Gives each T a single instance, which the nested creator's static initializer builds by calling
 * T's non-public parameterless constructor through reflection.
 */
using System;
using System.Reflection;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class Singleton<T> where T : class
    {
        protected Singleton()
        {
        }

        public static T Instance
        {
            get { return SingletonCreator<T>.CreatorInstance; }
        }

        private sealed class SingletonCreator<TS> where TS : class
        {
            /// <summary>
            /// Only non-public instance constructors are searched, so T must declare a private or
            /// protected parameterless one.
            /// </summary>
            private static readonly TS _instance = (TS)typeof(TS).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[0], new ParameterModifier[0]).Invoke(null);

            public static TS CreatorInstance
            {
                get { return _instance; }
            }
        }
    }
}
