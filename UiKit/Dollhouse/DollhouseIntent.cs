/*
 * Empty abstract intent type that fills the dollhouse presenter's intent slot.
 */
using UiKit.Base;

namespace UiKit.Dollhouse
{
    public abstract class DollhouseIntent : IIntent
    {
        
    }
}
