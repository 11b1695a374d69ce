/*
 * Resolves its view model from the DI container as the binding context, reloads the view model's
 * data each time the page appears or the user pulls to refresh, and asks the view model to
 * navigate when the risk index view is tapped.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using System;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThreatIntelligencePage : ContentPage
	{
		private ThreatIntelligencePageViewModel viewModel;

		public ThreatIntelligencePage()
		{
			// The binding context is set before InitializeComponent, so bindings created from the
			// XAML already find the view model.
			BindingContext = viewModel = DI.Container.Resolve<ThreatIntelligencePageViewModel>();

			InitializeComponent();

			pullToRefresh.Refreshed += PullToRefresh_Refreshed;
			pullToRefresh.Refreshing += PullToRefresh_Refreshing;
		}

		private async void PullToRefresh_Refreshing(object sender, EventArgs args)
		{
			// The spinner stays on until the awaited load returns.
			pullToRefresh.IsRefreshing = true;
			await viewModel.LoadPageData();
			pullToRefresh.IsRefreshing = false;
		}

		private void PullToRefresh_Refreshed(object sender, EventArgs args)
		{
			pullToRefresh.IsRefreshing = false;
		}

		protected override async void OnAppearing()
		{
			await viewModel.LoadPageData();
		}

		private void RiskIndexView_Tapped(object sender, EventArgs e)
		{
			// The view model's navigation is queued on the main thread.
			Device.BeginInvokeOnMainThread(async () => { await viewModel.GotoRiskIndex(); });
		}
	}
}
