/*
 * Empty abstract intent type that fills the control player presenter's intent slot.
 */
using UiKit.Base;

namespace UiKit.ControlPlayer
{
    public abstract class ControlPlayerIntent : IIntent
    {
        
    }
    
}
