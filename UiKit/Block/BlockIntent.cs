/*
 * Empty abstract intent type that fills the block presenter's intent slot.
 */
using UiKit.Base;

namespace UiKit.Block
{
    public abstract class BlockIntent : IIntent
    {
        
    }
}
