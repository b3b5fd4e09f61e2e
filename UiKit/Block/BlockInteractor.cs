/*
 * Hands the tour-deleting flag from the DeleteTour use case to the presenter as the signal to show
 * the block overlay, unchanged.
 */
using System;
using Domain.UseCases.CachingCases;
using UiKit.Base;

namespace UiKit.Block
{
    public class BlockInteractor : IBlockInteractor
    {
        private readonly DeleteTour deleteTour;

        public BlockInteractor(DeleteTour deleteTour)
        {
            this.deleteTour = deleteTour;
        }

        public IObservable<bool> ObserveShowBlock()
        {
            return deleteTour.ObserveDeleting;
        }
    }
}
