/*
 * Declares a scope that holds a DynamicModel and an FSM, both settable; the FSM type is named by
 * its full path.
 */
using ZalmeNo.Model;

namespace ZalmeNo.Base
{
    public interface IBinderScope
    {
        DynamicModel       Model { get; set; }
        ZalmeNo.FSM.FSM    Fsm   { get; set; }
    }
}
