// Stand-in for the WPF part of the maker's plug-in SDK (Plugin.Sdk.Wpf), which no registry serves, and for the
// view activation and dependency-property binding of ReactiveUI.WPF, which no registry serves either.
using System;
using System.ComponentModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autofac;
using Expression = System.Linq.Expressions.Expression;
using IContainer = Autofac.IContainer;
using ReactiveUI;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf
{
    public static class PluginContext
    {
        public static IContainer Container { get; private set; }

        public static void SetContainer(IContainer container) => Container = container;
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        void ShowNotification(string title, string message, string button);
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>A dialog window that shows the view of the view model its router is at.</summary>
    public sealed class AppRouterScreen : IScreen
    {
        public AppRouterScreen()
        {
            Router.CurrentViewModel.Where(viewModel => viewModel != null).Subscribe(viewModel =>
            {
                var view = ViewLocator.Current.ResolveView(viewModel);
                view.ViewModel = viewModel;
                View.Content = view;
            });
        }

        public RoutingState Router { get; } = new();

        public Window View { get; } = new() { SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };

        public static void Show(IContainer container, Type viewModelType, IViewManager viewManager)
        {
            RxApp.MainThreadScheduler = DispatcherScheduler.Current;
            var screen = new AppRouterScreen();
            var viewModel = (IRoutableViewModel)container.Resolve(viewModelType,
                new TypedParameter(typeof(IScreen), screen), new TypedParameter(typeof(IViewManager), viewManager));
            screen.Router.Navigate.Execute(viewModel).Subscribe();
            screen.View.ShowDialog();
        }
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public sealed class DialogService : Interfaces.IDialogService
    {
        public void ShowNotification(string title, string message, string button)
        {
            var window = new Window { Title = title, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            var close = new Button { Content = button, Margin = new Thickness(10) };
            close.Click += (_, _) => window.Close();
            window.Content = new StackPanel { Children = { new TextBlock { Text = message, Margin = new Thickness(10) }, close } };
            window.ShowDialog();
        }
    }

    public abstract class ResourceService
    {
        private ResourceDictionary _theme;

        protected abstract bool IsDarkTheme { get; }

        public void Load() => _theme = new ResourceDictionary
        {
            [SystemColors.WindowBrushKey] = IsDarkTheme ? Brushes.Black : Brushes.White,
            [SystemColors.ControlTextBrushKey] = IsDarkTheme ? Brushes.White : Brushes.Black
        };

        public void SetTheme(ResourceDictionary resources) => resources.MergedDictionaries.Add(_theme);
    }

    /// <summary>What ReactiveUI.WPF gives: views activate on Loaded, dependency properties notify their changes.</summary>
    public sealed class WpfReactiveSupport : IActivationForViewFetcher, ICreatesObservableForProperty
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            return Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Loaded += h, h => element.Loaded -= h).Select(_ => true)
                .Merge(Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Unloaded += h, h => element.Unloaded -= h).Select(_ => false))
                .StartWith(element.IsLoaded)
                .DistinctUntilChanged();
        }

        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            !beforeChanged && typeof(DependencyObject).IsAssignableFrom(type) && Property(type, propertyName) != null ? 4 : 0;

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression, string propertyName,
            bool beforeChanged = false, bool suppressWarnings = false)
        {
            var property = Property(sender.GetType(), propertyName);
            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                EventHandler handler = (_, _) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));
                property.AddValueChanged(sender, handler);
                return () => property.RemoveValueChanged(sender, handler);
            });
        }

        private static DependencyPropertyDescriptor Property(Type type, string name) => DependencyPropertyDescriptor.FromName(name, type, type);
    }
}

namespace Plugin.Sdk.Wpf.Controls
{
    public sealed class WaitBorder : Border
    {
        public WaitBorder()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            Child = new TextBlock { Text = "Подождите...", Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        }
    }

    /// <summary>A text box whose Text notifies its changes, so that it binds two ways.</summary>
    public sealed class TouchInputWithDescription : UserControl, INotifyPropertyChanged
    {
        private readonly TextBox _input = new();

        public TouchInputWithDescription()
        {
            Content = _input;
            _input.TextChanged += (_, _) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get => _input.Text;
            set => _input.Text = value;
        }

        public IViewManager ViewManager { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Converters
{
    public sealed class TrueToHiddenConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) => fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is true ? Visibility.Hidden : Visibility.Visible;
            return true;
        }
    }
}
