/*
 * Estate tabs: a stream of whether portfolio estates are shown, refreshes for the user and
 * portfolio lists, and calls to change tab.
 */
using System;
using UiKit.Base;

namespace UiKit.TabEstates
{
    public interface ITabEstatesInteractor : IInteractor
    {
        IObservable<bool> ObserveShowPortfolioEstates();
        void RefreshUserEstates();
        void RefreshPortfolioEstates();
        void ChangeTab(bool showPortfolioEstates);
        void ToPortfolioIfNotPortfolio();
    }
}
