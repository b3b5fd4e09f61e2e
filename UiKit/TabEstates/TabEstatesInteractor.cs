/*
 * Routes the presenter's calls onto two use cases: tab selection goes to TabEstatesUseCase, and
 * refresh requests go to refreshDataRenameMePlease. It keeps no state of its own, and every method
 * forwards a single call.
 */
using System;
using Domain.UseCases;
using UiKit.Base;

namespace UiKit.TabEstates
{
	public class TabEstatesInteractor : ITabEstatesInteractor
	{
		private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
		private readonly TabEstatesUseCase tabEstatesUseCase;

		public TabEstatesInteractor
		(
			RefreshDataRenameMePlease refreshDataRenameMePlease,
			TabEstatesUseCase tabEstatesUseCase
		)
		{
			this.refreshDataRenameMePlease = refreshDataRenameMePlease;
			this.tabEstatesUseCase = tabEstatesUseCase;
		}

		public void ChangeTab(bool showPortfolioEstates)
		{
			tabEstatesUseCase.SetShowPortfolioEstates(showPortfolioEstates);
		}

		/// <summary>
		/// Passes on the use case's BehaviorSubject-backed stream, so a subscriber gets the current
		/// tab at once and then every later change.
		/// </summary>
		public IObservable<bool> ObserveShowPortfolioEstates()
		{
			return tabEstatesUseCase.ObserveShowPortfolioEstates();
		}

		public void RefreshUserEstates()
		{
			refreshDataRenameMePlease.RefreshUserEstates();
		}

		public void RefreshPortfolioEstates()
		{
			refreshDataRenameMePlease.RefreshPortfolioEstates();
		}

		public void ToPortfolioIfNotPortfolio()
		{
			tabEstatesUseCase.ToPortfolioIfNotPortfolio();
		}
	}
}
