/*
 * Lists five concrete status values, followed by an All member.
 */
namespace eServiceXamarinFrontEnd.Model
{
    public enum StatusTypes
    {
        Initiated, Assigned, Escalated, Resolved, ReOpened, All
    }
}
