/*
 * Access entry linking a subject GUID to an object GUID, an object type and an operation id,
 * without navigation properties.
 */
namespace GARVOLIX.Data
{
    public partial class SECURITY_OBJECTS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string ACCESS_SUBJECT_GUID { get; set; }
        public string OBJECT_GUID { get; set; }
        public int OBJECT_TYPE { get; set; }
        public int OPERATION_ID { get; set; }
    }
}
