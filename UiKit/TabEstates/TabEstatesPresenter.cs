/*
 * Connects the tab view to the interactor by splitting dispatched intents by runtime type and
 * routing each to one interactor call. The use case's tab flag is mapped back into
 * TabEstatesState, so the tab state makes a round trip: ChangeTab updates the use case, and its
 * stream then produces the new state.
 */
using System.Linq;
using UiKit.Base;
using UniRx;

namespace UiKit.TabEstates
{
	public class TabEstatesPresenter : Presenter<TabEstatesState, TabEstatesIntent, ITabEstatesInteractor>
	{
		public TabEstatesPresenter(ITabEstatesInteractor interactor) : base(interactor)
		{
		}

		protected override void Bind()
		{
			// Seeds the portfolio tab as the state. The next subscription replaces it at once with
			// the use case's current value, because that stream is a BehaviorSubject.
			SetState(true);
			interactor.ObserveShowPortfolioEstates().Subscribe(SetState);
			// Each filter matches one concrete intent type, so a dispatched intent reaches exactly
			// one handler below.
			intents.Where(intent => intent is TabEstatesIntent.ChangeTab)
				.Select(intent => (TabEstatesIntent.ChangeTab) intent)
				.Subscribe(ChangeTab);
			
			intents.Where(intent => intent is TabEstatesIntent.RefreshPortfolioEstates)
				.Select(intent => (TabEstatesIntent.RefreshPortfolioEstates) intent)
				.Subscribe(RefreshPortfolioEstates);
			intents.Where(intent => intent is TabEstatesIntent.RefreshUserEstates)
				.Select(intent => (TabEstatesIntent.RefreshUserEstates) intent)
				.Subscribe(RefreshUserEstates);
			intents.Where(intent => intent is TabEstatesIntent.ToPortfolioIfNotPortfolio)
				.Select(intent => (TabEstatesIntent.ToPortfolioIfNotPortfolio) intent)
				.Subscribe(ToPortfolioIfNotPortfolio);
		}

		private void RefreshUserEstates(TabEstatesIntent.RefreshUserEstates obj)
		{
			interactor.RefreshUserEstates();
		}

		private void RefreshPortfolioEstates(TabEstatesIntent.RefreshPortfolioEstates obj)
		{
			interactor.RefreshPortfolioEstates();
		}

		private void ChangeTab(TabEstatesIntent.ChangeTab obj)
		{
			interactor.ChangeTab(obj.ShowPortfolioEstates);
		}
		
		private void ToPortfolioIfNotPortfolio(TabEstatesIntent.ToPortfolioIfNotPortfolio intent)
		{
			interactor.ToPortfolioIfNotPortfolio();
		}

		private void SetState(bool showPortfolioEstates)
		{
			SetState(new TabEstatesState(showPortfolioEstates));
		}
	}
}
