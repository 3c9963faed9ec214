using Products.BusinessObjects;


namespace Products.BusinessLogic
{
    /// <summary>
    /// Each calculator creates its own leave group and leave type instance.
    /// </summary>
    public class csCalculateLeave
    {
        
        private csLeaveGroup _lg = new csLeaveGroup();
        private csLeaveType _lt = new csLeaveType();

        public csCalculateLeave()
        {
        }
    }
}
