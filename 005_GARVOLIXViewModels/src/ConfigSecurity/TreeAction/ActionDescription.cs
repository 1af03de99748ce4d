/*
 * Immutable view-model item that binds a display name and hint text to one
 * MarshalSecurityOperation; all three values are set once in the constructor and can only be read
 * afterwards.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.ViewModels.ConfigSecurity.TreeAction
{
    public class ActionDescription : ViewModelBase
    {
        public string Name { get; private set; }
        public MarshalSecurityOperation Operation { get; private set; }
        public string Hint { get; private set; }

        public ActionDescription(string name, MarshalSecurityOperation operation,string hint)
        {
            Name = name;
            Operation = operation;
            Hint = hint;
        }
    }
}
