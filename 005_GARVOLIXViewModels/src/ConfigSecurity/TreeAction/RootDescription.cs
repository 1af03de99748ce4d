namespace GARVOLIX.ViewModels.ConfigSecurity.TreeAction
{
    /// <summary>
    /// Names one group of security operations in the TreeActions catalogue; the catalogue keys
    /// its groups by these instances. The value is set only by the constructor.
    /// </summary>
    public class RootDescription
    {
        public string Name { get; private set; }

        public RootDescription(string name)
        {
            Name = name;
        }
    }
}
