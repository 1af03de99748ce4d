/*
 * Marks a class so that its instances are created in a remoting context carrying
 * CrossDomainContextProperty. The runtime calls IsContextOK first; when it returns false, the
 * runtime creates a new context and calls GetPropertiesForNewContext.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;

namespace GARVOLIX.TaskServer.Domains
{
    [AttributeUsage(AttributeTargets.Class)]
    class CrossDomainContextAttribute : ContextAttribute
    {
        public CrossDomainContextAttribute()
            : base("Interception") {/*DO NOTHING...*/ }

        public override bool IsContextOK(Context context, IConstructionCallMessage ctor)
        {
            // The caller's context is reused only if it already has a property named
            // "Interception".
            return context.GetProperty("Interception") != null;
        }

        public override void GetPropertiesForNewContext(IConstructionCallMessage ctor)
        {
            ctor.ContextProperties.Add(new CrossDomainContextProperty());
        }
    }
}
