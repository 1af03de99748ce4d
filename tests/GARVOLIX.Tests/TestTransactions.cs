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
    /// find it as its ambient transaction. Each test starts on a thread without one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    internal sealed class NoAmbientTransaction : BeforeAfterTestAttribute
    {
        private static readonly FieldInfo Ambient = typeof(Transaction).GetField("ambient", BindingFlags.NonPublic | BindingFlags.Static);

        public override void Before(MethodInfo methodUnderTest)
        {
            if (Ambient != null)
                Ambient.SetValue(null, null);
        }
    }
}
