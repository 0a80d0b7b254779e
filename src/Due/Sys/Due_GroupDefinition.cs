/*
 * Names a group by its GroupID, which is also its string form.
 */
namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Due_GroupDefinition
    {
        public string GroupID { get; set; }
        
        public override string ToString()
        {
            return this.GroupID;
        }
    }
}
