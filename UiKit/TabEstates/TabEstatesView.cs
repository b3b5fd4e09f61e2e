/*
 * Shows one group of objects per tab and turns button clicks into intents. Show subscribes to the
 * presenter's state and Hide drops that subscription, so rendering happens only between the two
 * calls.
 */
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.TabEstates
{
	public class TabEstatesView : BaseView
	{
		private CompositeDisposable disposable = new CompositeDisposable();
		[Inject] private TabEstatesPresenter tabEstatesPresenter;

		[SerializeField]
		private GameObject[] activeUserEstates;
		
		[SerializeField]
		private GameObject[] activePortfolioEstates;

		public override void Show()
		{
			Subscribe(tabEstatesPresenter.State);
		}

		public override void Hide()
		{
			Unsubscribe();
		}

		public override void ClickClose()
		{

		}

		protected void Subscribe(IObservable<TabEstatesState> obs)
		{
			obs.Subscribe(Render).AddTo(disposable);
		}

		private void Unsubscribe()
		{
			// Clear disposes the subscriptions but keeps the composite usable, so a later Show can
			// subscribe again.
			disposable.Clear();
		}

		private void Render(TabEstatesState state)
		{
			if (state == null)
				return;

			// The two groups get opposite states: with true, portfolio objects are shown and user
			// objects hidden, and with false the reverse.
			foreach (var gameObject in activePortfolioEstates)
			{
				gameObject.SetActive(state.ShowPortfolioEstates);
			}
			foreach (var gameObject in activeUserEstates)
			{
				gameObject.SetActive(!state.ShowPortfolioEstates);
			}

		}

		public void ClickToPortfolioEstates()
		{
			// The tab switch is dispatched before the refresh of that tab's data.
			tabEstatesPresenter.Dispatch(new TabEstatesIntent.ChangeTab(true));
			tabEstatesPresenter.Dispatch(new TabEstatesIntent.RefreshPortfolioEstates());
		}

		public void ClickToUserEstates()
		{
			tabEstatesPresenter.Dispatch(new TabEstatesIntent.ChangeTab(false));
			tabEstatesPresenter.Dispatch(new TabEstatesIntent.RefreshUserEstates());
		}
	}
}
