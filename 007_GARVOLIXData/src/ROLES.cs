/*
 * Named role with a comment, collecting the USERS linked to it; the collection starts empty for a
 * new role.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ROLES
    {
        public ROLES()
        {
            this.USERS = new HashSet<USERS>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
        public string COMMENT { get; set; }
    
        public virtual ICollection<USERS> USERS { get; set; }
    }
}
