/*
 * Immutable snapshot of which tab is shown; true means the portfolio tab.
 */
using UiKit.Base;

namespace UiKit.TabEstates
{
	public class TabEstatesState : IState
	{
		public readonly bool ShowPortfolioEstates;

		public TabEstatesState(bool showPortfolioEstates)
		{
			ShowPortfolioEstates = showPortfolioEstates;
		}
	}
}
