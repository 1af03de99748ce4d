/*
 * Standalone login and password pair with no relations to other entities.
 */
namespace GARVOLIX.Data
{
    public partial class PASSWORDS_FOR_AUTHENTICATION
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string LOGIN { get; set; }
        public string PASSWORD { get; set; }
    }
}
