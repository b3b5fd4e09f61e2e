/*
 * Holds the selected tab in a BehaviorSubject, so new observers get the current value first and
 * then each value pushed by the setters.
 */
using System;
using UniRx;

namespace UiKit.TabEstates
{
	public class TabEstatesUseCase
	{
		private readonly BehaviorSubject<bool> showPortfolioEstates;

		public TabEstatesUseCase(bool showPortfolioEstates)
		{
			this.showPortfolioEstates = new BehaviorSubject<bool>(showPortfolioEstates);
		}

		public void SetShowPortfolioEstates(bool showPortfolioEstates)
		{
			this.showPortfolioEstates.OnNext(showPortfolioEstates);
		}

		public IObservable<bool> ObserveShowPortfolioEstates()
		{
			return showPortfolioEstates;
		}

		public void ToPortfolioIfNotPortfolio()
		{
			// Emits only on a change, so an observer sees no repeated true.
			// SetShowPortfolioEstates, by contrast, emits even an unchanged value.
			if (!showPortfolioEstates.Value)
			{
				showPortfolioEstates.OnNext(true);
			}
		}
	}
}
