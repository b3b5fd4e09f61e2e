/*
 * Streams boolean values for whether the block should be shown.
 */
using System;
using UiKit.Base;

namespace UiKit.Block
{
    public interface IBlockInteractor : IInteractor
    {
        IObservable<bool> ObserveShowBlock();
    }
}
