/*
 * Backs the configurator window, where a server address is entered and saved and the point can be
 * stopped or boosted for a number of hours. Toggling IsStopped or IsBoosted triggers a
 * control-service call, after which UpdateStatus reads the real status back and rewrites the
 * toggles and hour fields. The isUpdatingFromServer flag keeps that rewrite from firing the toggle
 * subscriptions again. Loading and saving run as ReactiveUI commands. Saving is allowed only when
 * the server is non-empty, checks connectivity and adds the auth token before writing the config.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using Splat;
using Clients.EvoKitchen.Models;
using Plugin.Sdk.Services;

namespace Plugin.App.Wpf.ViewModels
{
    public class EvoKitchenConfiguratorViewModel: ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly CompositeDisposable _disposables;
        private readonly IOperationService _operationService;
        private readonly ILogger _logger;
        private readonly BaseConfigurationService<EvoKitchenConfig> _configurationService;
        private readonly IControlService _controlService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set only for the length of UpdateStatus; the IsStopped and IsBoosted subscriptions
        /// ignore changes made while it is true.
        /// </summary>
        private bool isUpdatingFromServer = false; // флаг для предотвращения циклов

        private EvoKitchenConfig _config;
        public IObservable<bool> CanSaveConfigObservable { get; }


        public EvoKitchenConfiguratorViewModel(
            ILogger logger,
            IOperationService operationService,
            BaseConfigurationService<EvoKitchenConfig> configurationService,
            IScreen screen,
            IControlService controlService,
            IDialogService dialogService,
            IViewManager viewManager
            )
        {
            HostScreen = screen;
            _configurationService = configurationService;
            ViewManager = viewManager;
            _logger = logger;
            _operationService = operationService;
            _controlService = controlService;
            _dialogService = dialogService;
            // Выполняет обратные вызовы при наблюдаемом изменении значений в цепочке свойств.
            this.CanSaveConfigObservable = this.WhenAnyValue(x => x.Server, this.CanSaveConfig);
            // Skip(1) drops the value WhenAnyValue emits on subscription, so the initial false
            // does not send a resume request when the view model is built.
            this.WhenAnyValue(v => v.IsStopped).Skip(1).Subscribe(stopped =>
            {
                if (stopped && !isUpdatingFromServer)
                    this.StartStopTime();
                else if (!stopped && !isUpdatingFromServer)
                    CancelStopTime();
            });
            this.WhenAnyValue(v => v.IsBoosted).Skip(1).Subscribe(boosted =>
            {
                if (boosted && !isUpdatingFromServer)
                    this.StartBoostTime();
                else if (!boosted && !isUpdatingFromServer)
                    CancelBoostTime();
            });

            this.LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            this.SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig, CanSaveConfigObservable);

            _disposables = new CompositeDisposable();
            // Errors thrown inside the commands are logged here; without a subscriber ReactiveUI
            // passes them to its default exception handler.
            _disposables.Add(
                this.LoadConfigCommand.ThrownExceptions
                    .Subscribe(ex =>
                    {
                        _logger.Error(ex, ex.Message);
                    })
            );
            _disposables.Add(
                this.SaveConfigCommand.ThrownExceptions
                    .Subscribe(ex =>
                    {
                        _logger.Error(ex, ex.Message);
                    })
            );
        }

        [Reactive]
        public string Server { get; set; }
        [Reactive]
        public int StopHours { get; set; }
        [Reactive]
        public bool IsStopped { get; set; } = false;
        [Reactive]
        public int BoostHours { get; set; }
        [Reactive]
        public bool IsBoosted { get; set; } = false;
        [Reactive]
        public bool IsConfigurated { get; set; } = false;
        [Reactive]
        public string StopTime { get; set; }
        [Reactive]
        public string BoostTime { get; set; }
        [Reactive]
        public bool IsWaiting { get; set; } = true;
        /// <summary>
        /// UI dispatcher of the hosting window, used by SaveConfig to show dialogs and close the
        /// window from its background task.
        /// </summary>
        public System.Windows.Threading.Dispatcher Dispatcher => ((AppRouterScreen)HostScreen).View.Dispatcher;


        public string UrlPathSegment => "EvoKitchenConfiguratorView";
        /// <inheritdoc />
        public IScreen HostScreen { get; }
        public IViewManager ViewManager { get; }

        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }
        /// <summary>
        /// Builds a new command on each read of the property.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create(((AppRouterScreen)HostScreen).View.Close);
        public void StartStopTime()
        {
            IsWaiting = true;
            // Hours are sent as minutes, so StopHours 3 becomes 180.
            _controlService.SetStatus(PointStatus.Stopped, (StopHours*60));
            UpdateStatus();
        }
        public void StartBoostTime()
        {
            IsWaiting = true;
            _controlService.SetStatus(PointStatus.Boosted, (BoostHours * 60));
            UpdateStatus();
        }
        public void CancelStopTime()
        {
            IsWaiting = true;
            // The minutes value is not used when the desired status is Normal; the current status
            // Stopped makes ControlService resume the point.
            _controlService.SetStatus(PointStatus.Normal, (BoostHours * 60), PointStatus.Stopped);
            UpdateStatus();
            
        }
        public void CancelBoostTime()
        {
            IsWaiting = true;
            _controlService.SetStatus(PointStatus.Normal, (BoostHours * 60), PointStatus.Boosted);
            UpdateStatus();
        }
        public IObservable<Unit> LoadConfig()
        {
            return Observable.Start(
                () =>
                {
                    // Runs on the main thread scheduler, and the loaded config already carries the
                    // token from the configuration service's Load.
                    _config = _configurationService.Load();
                    Server = _config.Server;
                    IsConfigurated = true;
                    UpdateStatus();
                }
                , RxApp.MainThreadScheduler);
        }

        internal bool CanSaveConfig(string server)
        {
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }

            return true;
        }

        public IObservable<Unit> SaveConfig()
        {
            return Observable.StartAsync(() =>
            {
                // The connection check and save run on a pool thread; UI work inside it goes
                // through Dispatcher.Invoke.
                return Task.Factory.StartNew(() =>
                {
                    var config = new EvoKitchenConfig
                    {
                        Server = Server,

                    };
                    try
                    {
                        // The config is saved only when the server answers with 200. Otherwise a
                        // connection error is shown and nothing is written. Any exception,
                        // including one from the check itself, shows the generic data error
                        // instead.
                        if (_controlService.IsConnectAvailable(Server))
                        {
                            _configurationService.Save(AuthHelper.AddToken(config, _operationService, _logger));
                            IsConfigurated = true;
                            Dispatcher.Invoke(() =>
                            {
                                _dialogService.ShowNotification("ПЛАГИН УСПЕШНО АКТИВИРОВАН", "", "ХОРОШО");
                                ((AppRouterScreen)HostScreen).View.Close();
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                _dialogService.ShowNotification("ОШИБКА", "Не удалось отправить данные, проверьте подключение к интернету.", "НАЗАД");
                            });

                        }

                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            _dialogService.ShowNotification("ОШИБКА", "Проверьте корректность введенных данных.", "Назад");
                        });

                    }

                });
            }, RxApp.MainThreadScheduler);
        }
        /// <summary>
        /// Calls the server synchronously and rewrites both toggles and both hour fields from its
        /// answer. The flag is set so that these writes do not call back into the control service.
        /// </summary>
        private void UpdateStatus()
        {
            IsWaiting = true;

            isUpdatingFromServer = true;
            // If a stop request failed, the server still reports Normal and IsStopped is set back
            // to false here without triggering a resume call.
            var (status, time) = _controlService.GetStatus();

            if (status == PointStatus.Normal)
            {
                IsStopped = false;
                IsBoosted = false;
                StopHours = 0;
                BoostHours = 0;

            }
            else if (status == PointStatus.Boosted)
            {
                StopHours = 0;
                // Remaining time is rounded up to whole hours, so 90 becomes 1.5 and then 2, and 1
                // becomes 1.
                BoostHours = (int)Math.Ceiling((double)time / 60);
                IsBoosted = true;
                IsStopped = false;

            }
            else if (status == PointStatus.Stopped)
            {
                BoostHours = 0;
                StopHours = (int)Math.Ceiling((double)time / 60);
                IsBoosted = false;
                IsStopped = true;


            }
            else
            {
                // Reached only for a status other than the three handled above.
                IsConfigurated = false;
            }

            isUpdatingFromServer = false;
            IsWaiting = false;
        }

    }

}
