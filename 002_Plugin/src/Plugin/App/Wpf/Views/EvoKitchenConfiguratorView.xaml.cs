/*
 * Binds a WPF view to EvoKitchenConfiguratorViewModel with ReactiveUI. On activation it ties the
 * server, stop and boost inputs, the two check boxes and the save and close buttons to the view
 * model, and it disposes every binding on deactivation. The stop and boost check boxes exclude
 * each other: each is enabled only after configuration and while the other flag is off. On load it
 * gives its inputs the view model's ViewManager and starts the config load command.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Converters;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views
{
	/// <summary>
	/// Interaction logic for EvoKitchenConfiguratorView.xaml
	/// </summary>
	public partial class EvoKitchenConfiguratorView : IViewFor<EvoKitchenConfiguratorViewModel>
	{
		/// <summary>
		/// Stores ViewModel as a dependency property, so both XAML and ReactiveUI can observe
		/// changes to it.
		/// </summary>
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(EvoKitchenConfiguratorViewModel), typeof(EvoKitchenConfiguratorView));

		public EvoKitchenConfiguratorView()
		{
			InitializeComponent();

			// Bindings are made in OnActivated so they join its CompositeDisposable and are
			// released on each deactivation.
			this.WhenActivated(OnActivated);

			// The theme is applied only when a locator and a ResourceService exist; otherwise the
			// null-conditional calls skip it.
			Locator.Current?.GetService<ResourceService>()
				?.SetTheme(Resources);
		}

		public EvoKitchenConfiguratorViewModel ViewModel
		{
			get => (EvoKitchenConfiguratorViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}

		object IViewFor.ViewModel
		{
			get => ViewModel;
			// A value of any other type makes this cast throw InvalidCastException.
			set => ViewModel = (EvoKitchenConfiguratorViewModel)value;
		}


		private void OnActivated(CompositeDisposable disposable)
		{
			this.Bind(ViewModel, x => x.Server, x => x.ServerInput.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsWaiting, x => x.IsWaiting.Visibility, x => x ? Visibility.Visible : Visibility.Collapsed)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.ContinueButton)
				.DisposeWith(disposable);

			// Sends the save command's IsExecuting stream into the whole view's Visibility through
			// TrueToHiddenConverter.
			this.WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
				.BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter())
				.DisposeWith(disposable);


			this.Bind(ViewModel, x => x.StopHours, x => x.StopTimeInput.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel, x => x.IsStopped, x => x.IsStoppedCheckBox.IsChecked)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsStopped,
					x => x.IsStoppedCheckBox.ContentStringFormat,
					x => x ? "Снять точку со стопа".ToUpper() : "Поставить точку на стоп".ToUpper())
				.DisposeWith(disposable);

			// Two bindings write the same IsEnabled, and each converter reads the other flag, so
			// whichever flag changes last sets it; for example, IsConfigurated true with IsBoosted
			// true gives false.
			this.OneWayBind(ViewModel, x => x.IsConfigurated, x => x.IsStoppedCheckBox.IsEnabled, x => x && !ViewModel.IsBoosted)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsBoosted, x => x.IsStoppedCheckBox.IsEnabled, x => !x && ViewModel.IsConfigurated)
				.DisposeWith(disposable);


			this.Bind(ViewModel, x => x.BoostHours, x => x.BoostTimeInput.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel, x => x.IsBoosted, x => x.IsBoostedCheckBox.IsChecked)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsBoosted,
					x => x.IsBoostedCheckBox.ContentStringFormat,
					x => x ? "Снять точку с буста".ToUpper() : "Поставить точку на буст".ToUpper())
				.DisposeWith(disposable);

			// Mirrors the stop check box: boost is enabled only while not stopped and already
			// configured.
			this.OneWayBind(ViewModel, x => x.IsStopped, x => x.IsBoostedCheckBox.IsEnabled, x => !x && ViewModel.IsConfigurated)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsConfigurated, x => x.IsBoostedCheckBox.IsEnabled, x => x && !ViewModel.IsStopped)
				.DisposeWith(disposable);


			this.BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton)
				.DisposeWith(disposable);
		}

		/// <summary>
		/// Requires ViewModel to be set already, since it is dereferenced without a check; the load
		/// command is started without awaiting its result.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			ServerInput.ViewManager = ViewModel.ViewManager;
			StopTimeInput.ViewManager = ViewModel.ViewManager;
			BoostTimeInput.ViewManager = ViewModel.ViewManager;
			ViewModel.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
		}
	}
}
