/*
 * Defines the messages a tab-estates view dispatches to its presenter; each nested subclass is one
 * request, and only ChangeTab carries data, the tab to show.
 */
using UiKit.Base;

namespace UiKit.TabEstates
{
	public abstract class TabEstatesIntent : IIntent
	{
		protected TabEstatesIntent() { }

		public class ChangeTab : TabEstatesIntent
		{
			/// <summary>
			/// True selects the portfolio tab and false the user tab, as TabEstatesView dispatches
			/// them.
			/// </summary>
			public readonly bool ShowPortfolioEstates;
			
			public ChangeTab(bool showPortfolioEstates)
			{
				ShowPortfolioEstates = showPortfolioEstates;
			}
		}

		public class ToPortfolioIfNotPortfolio : TabEstatesIntent
		{
			public ToPortfolioIfNotPortfolio() { }
		}

		public class RefreshPortfolioEstates : TabEstatesIntent
		{
			public RefreshPortfolioEstates() { }
		}

		public class RefreshUserEstates : TabEstatesIntent
		{
			public RefreshUserEstates() { }
		}
	}
}
