using System;
using System.Reflection;
using System.Transactions;
using Xunit.Sdk;

[assembly: GARVOLIX.Tests.NoAmbientTransaction]

namespace GARVOLIX.Tests
{
    /// <summary>
    /// Mono's net.tcp and named-pipe bindings open a TransactionScope of their own on the thread that opens a
    /// channel factory or listener and complete it when that closes; a later test on the same thread would
    /// find it as its ambient transaction. Each test, and each test database made in a fixture or a test class's
    /// constructor (which run before this), starts on a thread without one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    internal sealed class NoAmbientTransaction : BeforeAfterTestAttribute
    {
        private static readonly FieldInfo Ambient = typeof(Transaction).GetField("ambient", BindingFlags.NonPublic | BindingFlags.Static);

        public override void Before(MethodInfo methodUnderTest)
        {
            Clear();
        }

        public static void Clear()
        {
            if (Ambient != null)
                Ambient.SetValue(null, null);
        }
    }
}
