/*
 * Acts as the view model of the main oscilloscope window. The constructor builds two
 * ChartViewModel instances, seeds their scale, window function and input time from
 * Config.GraphConfig, and registers WaveAvailable as the model's wave callback, so incoming sample
 * blocks are routed to the charts according to GraphMode. Commands start, stop, clear and restart
 * capture through _appCtrl.Model. The configuration and calibration dialogs edit the shared fields
 * (_selectedAudioDeviceName, _selectedSampleIndex, VoltPer, _oscillatorInfo), write them back to
 * Config and push them to the model with SetWaveInConfig. Chart1 and Chart2 must exist before
 * YDisplayRange is assigned, because that setter uses both charts without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppFramework.Wpf.Application;
using AppFramework.Wpf.Mvvm;
using AppFramework.Wpf.Mvvm.Service;
using OscilloScope.Model;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using OscilloScope.Configuration;
using AppFramework.Logging;
using OscilloScope.View.Resources;
using OscilloScope.Logics;

namespace OscilloScope.View
{
    public class MainWindowViewModel : ViewModelBase
    {

        /// <summary>
        /// Registered in the constructor as a log sink with -1, so log output is appended to this
        /// panel view model.
        /// </summary>
        public LogPanelViewModel LogPanelViewModel { get; } = new LogPanelViewModel();

        readonly IAppController _appCtrl;
        readonly ILogger _logger;
        public MainWindowViewModel(IAppController appCtrl, ILogManager logManager)
        {
            _appCtrl = appCtrl;
            _logger = logManager.GetLogger(this);
            // ログパネルにはすべてのロガーの出力を表示する
            logManager.AddLogSink(LogPanelViewModel, -1);
            // The charts are created first because the VoltPer, YDisplayRange and
            // SelectedWindowFunc assignments below forward their values to both charts.
            Chart1 = new ChartViewModel(_appCtrl,logManager);
            Chart2 = new ChartViewModel(_appCtrl,logManager);
            _selectedAudioDeviceName = Config.GraphConfig.SelectedSoundDeviceName;
            _selectedSampleIndex = Config.GraphConfig.SelectedSampleIndex;
            VoltPer = Config.GraphConfig.VoltPer;
            YDisplayRange = Config.GraphConfig.YDisplayRange;
            _windowItems = new List<WindowItem>()
            {
                new WindowItem(WindowItem.FuncType.Rectangular),
                new WindowItem(WindowItem.FuncType.Hanning),
                new WindowItem(WindowItem.FuncType.Hamming),
                new WindowItem(WindowItem.FuncType.FlatTop),
            };
            // WindowFuncIndex is used directly as an index into this four-item list, so a stored
            // value outside 0 to 3 throws ArgumentOutOfRangeException here.
            SelectedWindowFunc = _windowItems[Config.GraphConfig.WindowFuncIndex];
            // InputTimeList has seven entries, so only indexes 0 to 6 are accepted; a stored index
            // of 9 or -1 falls back to 3, which selects "5".
            if (Config.GraphConfig.InputTimeIndex >= 0 && Config.GraphConfig.InputTimeIndex < InputTimeList.Count)
            {
                SelectedInputTime = Config.GraphConfig.InputTimeIndex;
            }
            else
            {
                const int defaultTimeIndex = 3;
                SelectedInputTime = defaultTimeIndex;
            }

            // From here on each block the model delivers arrives in WaveAvailable together with
            // its channel number and oscillator flag.
            _appCtrl.Model.CallbackWaveAvailable = WaveAvailable;

            Chart1.GraphLabel = StringResource.Label.MainWindow.GraphNameCh1;
            Chart2.GraphLabel = StringResource.Label.MainWindow.GraphNameCh2;

            GraphMode = GraphModeType.BothGraph;
            IsTriggerRise = true;
            // Assigning the visibility mode also chooses GraphGridRows, so the two-chart row
            // layout is set up here.
            GraphVisibilityMode = GraphVisibilityType.BothVisible;
            WaveInputButtonText = StringResource.Label.MainWindow.SampleStart;
        }

        protected override void OnDisposeManagedResource()
        {
            base.OnDisposeManagedResource();
        }

        #region プロパティ

        #region 取り込み時間設定関連

        private int _selectedInputTime;

        public int SelectedInputTime
        {
            get { return _selectedInputTime; }
            set { 
                _selectedInputTime = value;
                SetProperty(ref _selectedInputTime, value);
            }
        }

        /// <summary>
        /// A new seven-item list is built on every read; SelectedInputTime is an index into it.
        /// </summary>
        public List<string> InputTimeList
        {
            get
            {
                return (new List<string>
                {  "0.04", "0.2", "1", "5", "25", "125","825" }
                );
            }
        }
        #endregion

        List<string> _audioDevices { get; set; } = new List<string>();

        /// <summary>
        /// Matched against device ProductName in OpenConfigCommand and resolved to a SoundDevice
        /// through SelectedDevice.
        /// </summary>
        string _selectedAudioDeviceName { get; set; }

        /// <summary>
        /// Index into _appCtrl.Model.SampleRateList, as shown by the configuration dialog.
        /// </summary>
        int _selectedSampleIndex { get; set; }

        List<WindowItem> _windowItems;

        WindowItem _selectedWindowFunc { get; set; }

        /// <summary>
        /// The null checks let this be assigned before the charts exist, in which case only the
        /// field is stored; otherwise both charts receive the same window function.
        /// </summary>
        public WindowItem SelectedWindowFunc
        {
            get { return _selectedWindowFunc; }
            set { 
                _selectedWindowFunc = value;
                if(Chart1 != null)Chart1.SelectedWindow = value;
                if (Chart2 != null) Chart2.SelectedWindow = value;
            }
        }

        #region 電圧/DiV

        double _voltPer;
        /// <summary>
        /// Forwarded to both charts so Chart1 and Chart2 always share one volts-per-division value;
        /// like SelectedWindowFunc it only stores the field while a chart is null.
        /// </summary>
        public double VoltPer
        {
            get { return _voltPer; }
            set { 
                _voltPer = value;
                if (Chart1 != null) Chart1.VoltPer = value;
                if (Chart2 != null) Chart2.VoltPer = value;
            }
        }

        #endregion

        /// <summary>
        /// Looked up by name on every read, so a new _selectedAudioDeviceName takes effect at the
        /// next SetWaveInConfig call.
        /// </summary>
        public SoundDevice SelectedDevice
        {
            get { return this._appCtrl.Model.GetSoundDevice(_selectedAudioDeviceName); }
        }

        #region Y軸目盛り幅

        /// <summary>
        /// Has no field of its own: the getter reads Chart1.YBiasRange only and the setter writes
        /// the same value to both charts.
        /// </summary>
        public int YDisplayRange
        {
            get
            {
                return Chart1.YBiasRange;
            }
            set
            {
                Chart1.YBiasRange = value;
                Chart2.YBiasRange = value;
            }
        }

        #endregion

        /// <summary>
        /// Rows are, in order, chart 1, the middle row and chart 2; here chart 1 takes all star
        /// height and the other two collapse to 0 pixels. Unlike GraphGridBoth, this list is built
        /// once and the same instance is handed out each time Ch1Only is chosen.
        /// </summary>
        List<RowDefinition> GraphGridOpenCh1 = new List<RowDefinition>()
        {              new RowDefinition()
                        {
                            Height = new GridLength (100, GridUnitType.Star)
                        },
                        new RowDefinition()
                        {
                            Height = new GridLength (0, GridUnitType.Pixel)
                        },
                        new RowDefinition()
                        {
                            Height = new GridLength(0, GridUnitType.Pixel)
                        }
        };

        /// <summary>
        /// Mirror of GraphGridOpenCh1 with all star height given to the third row, chart 2.
        /// </summary>
        List<RowDefinition> GraphGridOpenCh2 = new List<RowDefinition>()
        {              new RowDefinition()
                        {
                            Height = new GridLength (0, GridUnitType.Pixel)
                        },
                        new RowDefinition()
                        {
                            Height = new GridLength (0, GridUnitType.Pixel)
                        },
                        new RowDefinition()
                        {
                            Height = new GridLength(100, GridUnitType.Star)
                        }
        };
        /// <summary>
        /// Built anew on every read; the two 100-star rows split the height equally and the middle
        /// Auto row takes only the height of its content.
        /// </summary>
        private List<RowDefinition> GraphGridBoth
        {
            get {
                return new List<RowDefinition>()
                        {
                            new RowDefinition()
                            {
                                Height = new GridLength (100, GridUnitType.Star)
                            },
                            new RowDefinition()
                            {
                                Height = new GridLength (1, GridUnitType.Auto)
                            },
                            new RowDefinition()
                            {
                                Height = new GridLength (100, GridUnitType.Star)
                            }
                        };
            }
        }

        public ChartViewModel Chart1 
        {
            get { return _chart1; }
            set
            {
                SetProperty(ref _chart1, value);
            }
        }

        ChartViewModel _chart1;

        public ChartViewModel Chart2
        {
            get { return _chart2; }
            set
            {
                SetProperty(ref _chart2, value);
            }
        }

        ChartViewModel _chart2;

        #region LogView関連

        public bool IsLogViewVisible
        {
            get
            {
                return _isLogViewVisible;
            }
            set
            {
                SetProperty(ref _isLogViewVisible, value);
            }
        }

        private bool _isLogViewVisible;

        #endregion

        #region Wave入力

        /// <summary>
        /// Except for the first assignment, when the previous value is still null, every set clears
        /// both charts and starts capture again with the new time; this runs even if the new text
        /// equals the old.
        /// </summary>
        public string InputTimeText
        {
            get
            {
                return _inputTimeText;
            }
            set
            {
                var current = InputTimeText;
                SetProperty(ref _inputTimeText, value);
                if (current != null) WaveInputResetCommand.Execute(null);
            }
        }

        private string _inputTimeText;

        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }

        string _time;

        #endregion

        #region 表示グラフ制御

        public GraphModeType GraphMode { get { return _graphMode; } set { SetProperty(ref _graphMode, value); } }

        GraphModeType _graphMode;

        public bool EnableTrigger { get { return _enableTrigger; } set { SetProperty(ref _enableTrigger, value); } }

        bool _enableTrigger;

        public double TriggerLevel { get { return _triggerLevel; } set { SetProperty(ref _triggerLevel, value); } }

        double _triggerLevel;

        public bool IsTriggerRise { get { return _isTriggerRise; } set { SetProperty(ref _isTriggerRise, value); } }

        bool _isTriggerRise;



        public List<RowDefinition> GraphGridRows { get { return _graphGridRows; } set { SetProperty(ref _graphGridRows, value); } }
        List<RowDefinition> _graphGridRows;

        /// <summary>
        /// Besides storing the mode it swaps the grid row layout; with only one chart visible
        /// GraphMode is forced back to BothGraph, since the FFT modes draw one channel on both
        /// charts.
        /// </summary>
        public GraphVisibilityType GraphVisibilityMode
        {
            get { return _graphVisibilityType; }
            set
            {
                SetProperty(ref _graphVisibilityType, value);
                switch (value)
                {
                    case GraphVisibilityType.BothVisible:
                        GraphGridRows = GraphGridBoth;
                        break;
                    case GraphVisibilityType.Ch1Only:
                        GraphGridRows = GraphGridOpenCh1;
                        break;
                    case GraphVisibilityType.Ch2Only:
                        GraphGridRows = GraphGridOpenCh2;
                        break;
                }
                if (value!= GraphVisibilityType.BothVisible) GraphMode = GraphModeType.BothGraph;
            }
        }

        GraphVisibilityType _graphVisibilityType;

        #endregion

        #region 波形取込

        public string WaveInputButtonText { get { return _waveInputButtonText; } set { SetProperty(ref _waveInputButtonText, value); } }
        string _waveInputButtonText;

        public bool IsWaveStarted { get { return _isWaveStarted; } set { SetProperty(ref _isWaveStarted, value); } }
        bool _isWaveStarted;

        #endregion

        /// <summary>
        /// Stays null until the calibration dialog reports an oscillator change, and is passed with
        /// every SetWaveInConfig call.
        /// </summary>
        OscillatorInfo _oscillatorInfo;

        #endregion

        #region PBoxイベント

        #endregion

        #region メソッド

        /// <summary>
        /// デバイスの有無チェック
        /// </summary>
        /// <returns></returns>
        public bool CheckDevice()
        {
            // Shows a warning box and returns false when AppModel reports no sound devices; start
            // and calibration stop early on that result.
            if (!OscilloScope.Model.AppModel.HasSoundDevices())
            {
                this.GetService<IMessageBoxService>().ShowInformation(StringResource.Alert.Message.NoSoundDevice, StringResource.Alert.Title.NoSoundDevice, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        #endregion

        #region コマンド

        /// <summary>
        /// 初期化コマンド
        /// </summary>
        public ICommand InitializeCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                });
            }
        }

        /// <summary>
        /// ログビュー表示コマンド
        /// </summary>
        public ICommand LogViewShowCommand
        {
            get
            {
                // A new command is built on every read; the visible state lives in
                // IsLogViewVisible and is mirrored to the log panel after each toggle.
                return new DelegateCommand(() =>
                {
                    IsLogViewVisible = !IsLogViewVisible;
                    LogPanelViewModel.IsVisible = IsLogViewVisible;
                }, () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// 波形取り込み開始コマンド
        /// </summary>
        public ICommand WaveInputStartCommand
        {
            get
            {
                // The model is configured before Start, and Start reads Chart1.Interval only after
                // both charts have taken the new input time.
                return new DelegateCommand(() =>
                {
                    if (!CheckDevice())
                    {
                        IsWaveStarted = false;
                        return;
                    }

                    _appCtrl.Model.SetWaveInConfig(_selectedSampleIndex, SelectedDevice, _oscillatorInfo);
                    // If InputTimeText is null or not a number, TryParse fails and inputTime stays
                    // 0, which is still passed to both charts.
                    float.TryParse(InputTimeText, out float inputTime);
                    Chart1.UpdateInputTime(inputTime);
                    Chart2.UpdateInputTime(inputTime);

                    _appCtrl.Model.Start(Chart1.Interval);
                    IsWaveStarted = true;
                    WaveInputButtonText = StringResource.Label.MainWindow.SampleEnd;
                }
               );
            }
        }

        /// <summary>
        /// 波形取り込み終了コマンド
        /// </summary>
        public ICommand WaveInputStopCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // IsWaveStarted and the button text go back to their idle values; chart data
                    // is left as it is.
                    _appCtrl.Model.Stop();
                    IsWaveStarted = false;
                    WaveInputButtonText = StringResource.Label.MainWindow.SampleStart;
                });
            }
        }

        /// <summary>
        /// 波形取り込み初期化コマンド
        /// </summary>
        public ICommand WaveInputClearCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    Chart1.Clear();
                    Chart2.Clear();
                }
               );
            }
        }

        /// <summary>
        /// 波形取り込みリセットコマンド
        /// </summary>
        public ICommand WaveInputResetCommand
        {
            get
            {
                // No stop runs in between, so a reset while capturing calls Start on the model
                // again directly.
                return new DelegateCommand(() =>
                {
                    //  取り込み状態をリセット
                    WaveInputClearCommand.Execute(null);
                    //  波形取り込み開始
                    WaveInputStartCommand.Execute(null);
                }
               );
            }
        }
        /// <summary>
        /// 波形取り込みトグルコマンド
        /// </summary>
        public ICommand WaveInputToggleCommand
        {
            get
            {
                // True starts capture, gated by the start command's CanExecute; false stops it.
                return new DelegateCommand<bool>((parameter) =>
                {
                    if (parameter)
                    {
                        if (WaveInputStartCommand.CanExecute(null)) WaveInputStartCommand.Execute(null);
                    }
                    else
                    {
                        WaveInputStopCommand.Execute(null);
                    }
                }
                );
            }
        }

        public ICommand OpenConfigCommand
        {
            get
            {
                // The command is disabled while the calibration window is open; on a true dialog
                // result the new settings are applied, saved to Config and sent to the model.
                return new DelegateCommand(() =>
                {
                    var vm = ApplicationBase.ServiceContainer.CreateInstance<ConfigDialogViewModel>();
                    // GetDevice returns an empty list when no sound device exists, so the dialog
                    // then shows no devices.
                    var devices = GetDevice().Select(s => s.ProductName).ToList();
                    vm.SoundDeviceList = new ObservableCollection<string>(devices);
                    // IndexOf gives -1 when the saved name is no longer present, and the index
                    // falls back to the first entry.
                    var index = devices.IndexOf(_selectedAudioDeviceName);
                    if(index < 0 || index >= devices.Count)
                    {
                        index = 0;
                    }
                    vm.SelectedDeviceIndex = index;
                    var sampleRateList = this._appCtrl.Model.SampleRateList;
                    vm.SampleRateSources = new ObservableCollection<int>(sampleRateList);
                    vm.SelectedSampleIndex = _selectedSampleIndex;
                    vm.YDisplayRange = YDisplayRange;
                    // A range of 0 is replaced by the chart's actual bitmap height so the dialog
                    // starts with a usable value.
                    if (vm.YDisplayRange == 0) vm.YDisplayRange = (int)Chart1.ActualBitmapHeight;
                    var windowItem = new List<WindowItem>()
                    {
                        new WindowItem(WindowItem.FuncType.Rectangular),
                        new WindowItem(WindowItem.FuncType.Hanning),
                        new WindowItem(WindowItem.FuncType.Hamming),
                        new WindowItem(WindowItem.FuncType.FlatTop)
                    };
                    vm.WindowItemSources = new ObservableCollection<WindowItem>(windowItem);
                    // The match is by Type because this list holds fresh WindowItem instances, not
                    // the ones in _windowItems; First throws if no type matches.
                    vm.SelectedWindowFuncIndex = windowItem.IndexOf(windowItem.First(f => f.Type == SelectedWindowFunc.Type));
                    vm.VoltPer = VoltPer;

                    // The old value is kept so the Y zoom can be rescaled by old over new once the
                    // dialog is accepted.
                    var tempPer = VoltPer;
                    if (GetService<IWindowService>().OpenNew("Dialog", vm).Value)
                    {
                       this._selectedAudioDeviceName = vm.SelectedDeviceName;
                       this._selectedSampleIndex = vm.SelectedSampleIndex;
                       this.SelectedWindowFunc = windowItem[vm.SelectedWindowFuncIndex];
                       // 電圧/ｄｉｖを変更するとYRatioも後で設定し直すが
                       // 初めてOWindowを開いたときにチャートビューモデルにVoltPerを代入する。
                       VoltPer = vm.VoltPer;
                       YDisplayRange = vm.YDisplayRange;
                       // With an old VoltPer of 0.5 and a new one of 1.0 the ratio is 0.5, so each
                       // chart's YRatio is halved.
                       var ratio = tempPer / vm.VoltPer;
                       // Scales YRatio but clamps to the chart's limits: YRatio 4 and scale 0.5
                       // give 2, unless MinYRatio is 3, in which case the result is 3.
                       Action<ChartViewModel, double> f = (chart, scale) =>
                       {
                           if (chart.YRatio * scale > chart.MaxYRatio)
                           {
                               chart.YRatio = chart.MaxYRatio;
                           }
                           else if (chart.YRatio * scale < chart.MinYRatio)
                           {
                               chart.YRatio = chart.MinYRatio;
                           }
                           else
                           {
                               chart.YRatio = chart.YRatio * scale;
                           }
                       };
                       f(Chart1, ratio);
                       f(Chart2, ratio);

                        // 設定更新
                        Config.GraphConfig.SelectedSoundDeviceName = vm.SelectedDeviceName;
                        // _voltPer was already set by the VoltPer assignment above, so the saved
                        // values match what the charts now use.
                        Config.GraphConfig.SelectedSampleIndex = _selectedSampleIndex;
                        Config.GraphConfig.VoltPer = _voltPer;
                        Config.GraphConfig.WindowFuncIndex = vm.SelectedWindowFuncIndex;
                        Config.GraphConfig.YDisplayRange = vm.YDisplayRange;

                        // The model is reconfigured with the new device and rate, then both charts
                        // are cleared so data captured with the old settings is dropped.
                        _appCtrl.Model.SetWaveInConfig(_selectedSampleIndex, SelectedDevice, _oscillatorInfo);
                        WaveInputClearCommand.Execute(null);
                    }
                },()=>!_isOpenCalibrationDialog);
                
            }
        }

        /// <summary>
        /// Set when the calibration window is opened and cleared by its close command; while true,
        /// neither dialog command can execute.
        /// </summary>
        bool _isOpenCalibrationDialog = false;
        /// <summary>
        /// 波形取り込み設定ダイアログを開くコマンド
        /// </summary>
        public ICommand OpenCalibrationCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (!CheckDevice())
                    {
                        return;
                    }

                    // Restored by the close command when the dialog ends without IsSettingSaved,
                    // so trial values are undone.
                    double prevVoltPer = VoltPer;
                    var vm = ApplicationBase.ServiceContainer.CreateInstance<CalibrationDialogViewModel>();
                    vm.PeakVoltValue = 100;
                    vm.CallbackActionCalibrationPeakValue = (f) =>
                    {
                        // Derives VoltPer from the entered peak value and Chart1's vertical line
                        // position: f = 100 with VLinePos = 4 gives 25.
                        var div = Chart1.VLinePos;
                        var per = f / div;
                        VoltPer = per;
                    };
                    vm.CallbackActionSetPeakValue = (f) =>
                    {
                        VoltPer = f;
                    };
                    // Applying is only allowed once Chart1 has a vertical line position, which
                    // keeps NaN out of the division above.
                    vm.CallbackFuncCanCommandApply = () => !double.IsNaN(Chart1.VLinePos);
                    
                    // Only VoltPer is written to the configuration; oscillator settings are not
                    // persisted here.
                    vm.CallbackActionSave = () =>
                    {

                        Config.GraphConfig.VoltPer = VoltPer;

                    };

                    vm.CallbackActionChangeOscillator = (f) =>
                    {
                        var info = new OscillatorInfo()
                        {
                            Frequency = f.Frequency,
                            Use = f.EnableOscillator,
                            Volume = f.Volume,
                            Wave = f.Wave
                        };
                        // Stored for later SetWaveInConfig calls and applied to the model at once.
                        _oscillatorInfo = info;
                        _appCtrl.Model.SetWaveInConfig(_selectedSampleIndex, SelectedDevice,info);
                    };

                    vm.CommandWindowClose = new DelegateCommand(() =>
                    {
                        if (!vm.IsSettingSaved)
                        {
                            VoltPer = prevVoltPer;
                        }
                        _isOpenCalibrationDialog = false;
                    });
                    // The flag is raised after OpenNew returns and lowered again by
                    // CommandWindowClose.
                    this.GetService<IWindowService>().OpenNew("Calibration",vm);
                    _isOpenCalibrationDialog = true;
                },()=>!_isOpenCalibrationDialog);
            }
        }

        /// <summary>
        /// CSVを保存する
        /// </summary>
        public ICommand SaveCsvCommand
        {
            get
            {
                // Cancelling the dialog returns with no message; any exception from the dialog or
                // the write shows the failure message. The command is only enabled when both
                // charts and their ChartDataList exist and the model is not stopped.
                return new DelegateCommand(
                    () =>
                    {
                        try
                        {
                            var setting = new FileSaveDialogSetting
                            {
                                Title = StringResource.Label.MainWindow.CSVSaveDialogTitle,
                                AddExtension = true,
                                DefaultExtension = ".csv",
                                Filter = StringResource.Label.MainWindow.CSVFile + "(*.csv)|*.csv||",
                            };

                            var paths = GetService<IFileDialogService>().ShowDialog(setting);

                            if (paths == null || paths.Length == 0)
                            {
                                return;
                            }
                            SaveCsv(paths[0]);
                            this.GetService<IMessageBoxService>().ShowInformation(StringResource.Message.FileSaveCompleted,
                                        "", MessageBoxImage.Information);
                        }catch (Exception)
                        {
                            this.GetService<IMessageBoxService>().ShowInformation(StringResource.Message.FileSaveFailed,
                                        "", MessageBoxImage.Error);
                        }
                    },
                    () =>
                    {
                        if (Chart1 == null || Chart2 == null) return false;
                        if (Chart1.ChartDataList == null || Chart2.ChartDataList == null) return false;
                        if (_appCtrl.Model.IsStopped) return false;
                        return true;
                    });
            }
        }

        /// <summary>
        /// 使用可能な音声デバイスを取得する
        /// </summary>
        /// <returns></returns>
        private List<SoundDevice> GetDevice()
        {
            // Returns an empty list instead of querying the model when AppModel reports no sound
            // devices.
            if (!OscilloScope.Model.AppModel.HasSoundDevices())
            {
                return new List<SoundDevice>();
            }
            return _appCtrl.Model.GetSoundDevices();
        }

        /// <summary>
        /// Trigger settings are read once so every SetWaveInConfig-driven block uses one consistent
        /// set. BothGraph draws channel 1 on Chart1 and channel 2 on Chart2; Ch1FFT sends channel 1
        /// to both, Chart2 as FFT, and ignores channel 2; Ch2FFT sends channel 2 to both, Chart1 as
        /// FFT, and ignores channel 1. Other channel numbers are ignored.
        /// </summary>
        private void WaveAvailable(List<float>results,int ch,bool isOscillator)
        {
            double level = TriggerLevel;
            bool triggerUse = EnableTrigger;
            bool triggerRise = IsTriggerRise;

            if (GraphMode == GraphModeType.BothGraph)
            {
                Chart1.GraphLabel = StringResource.Label.MainWindow.GraphNameCh1;
                Chart2.GraphLabel = StringResource.Label.MainWindow.GraphNameCh2;

                if (ch == 1)
                {
                    Chart1.FFTMode = false;
                    Chart1.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);
                }
                else if (ch == 2)
                {
                    Chart2.FFTMode = false;
                    Chart2.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);
                }
            }
            else if (GraphMode == GraphModeType.Ch1FFT)
            {
                if (ch == 1)
                {
                    Chart1.FFTMode = false;
                    Chart1.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);

                    Chart2.FFTMode = true;
                    Chart2.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);
                    Chart1.GraphLabel = StringResource.Label.MainWindow.GraphNameCh1;
                    Chart2.GraphLabel = StringResource.Label.MainWindow.GraphNameCh1;
                }
            }
            else if(GraphMode == GraphModeType.Ch2FFT)
            {
                if (ch == 1)
                {
                }
                else if (ch == 2)
                {
                    Chart1.FFTMode = true;
                    Chart1.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);

                    Chart2.FFTMode = false;
                    Chart2.SetWaveData(results, triggerUse, isOscillator, level, triggerRise);
                    Chart1.GraphLabel = StringResource.Label.MainWindow.GraphNameCh2;
                    Chart2.GraphLabel = StringResource.Label.MainWindow.GraphNameCh2;
                }
            }

        }

        /// <summary>
        /// Writes one row per index up to the shorter list, as index, Chart1 Y, Chart2 Y; lists of
        /// 1000 and 998 points give 998 rows such as "0,120,-35". The file is overwritten and
        /// encoded as UTF-8.
        /// </summary>
        private void SaveCsv(string path)
        {
            var list1 = Chart1.SavedChartDataList;
            var list2 = Chart2.SavedChartDataList;

            int minLength = Math.Min(list1.Count, list2.Count);

            using (var writer = new System.IO.StreamWriter(path,false,System.Text.Encoding.UTF8))
            {
                for (int i = 0; i < minLength; i++)
                {
                    int v1 = list1[i].Point.Y;
                    int v2 = list2[i].Point.Y;

                    string line = $"{i},{v1},{v2}";
                    writer.WriteLine(line);
                }
            }
        }
    }
    #endregion

}
