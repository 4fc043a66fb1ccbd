/*
 * Backs the calibration dialog with a peak voltage and commands whose work is done by callbacks
 * the opener sets. Each command invokes its callback only when one is set; Apply can execute when
 * no check callback is set. Each read of a command property builds a new DelegateCommand.
 * IsSettingSaved turns true once Save runs and nothing here sets it back.
 */
using AppFramework.Wpf.Mvvm;
using AppFramework.Wpf.Mvvm.Service;
using System;
using System.Windows.Input;

namespace OscilloScope.View
{
    /// <summary>
    /// 校正ダイアログViewModel
    /// </summary>
    public class CalibrationDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// 初期化ボタンで戻す 電圧/div
        /// </summary>
        private const double InitialVoltPer = 1.0;

        /// <summary>
        /// Backing field of PeakVoltValue; starts at 0.
        /// </summary>
        private double _peakVoltValue;

        public CalibrationDialogViewModel()
        {
        }

        /// <summary>
        /// 左カーソル位置の波形が示すピーク電圧
        /// </summary>
        public double PeakVoltValue
        {
            get => _peakVoltValue;
            // A change is raised only when the new value differs from the stored one.
            set => SetProperty(ref _peakVoltValue, value);
        }

        /// <summary>
        /// ピーク電圧から 電圧/div を求めて反映するcallback
        /// </summary>
        public Action<double> CallbackActionCalibrationPeakValue { get; set; }

        /// <summary>
        /// 電圧/div をそのまま設定するcallback
        /// </summary>
        public Action<double> CallbackActionSetPeakValue { get; set; }

        /// <summary>
        /// 反映できるかどうかを返すcallback
        /// </summary>
        public Func<bool> CallbackFuncCanCommandApply { get; set; }

        /// <summary>
        /// 設定を保存するcallback
        /// </summary>
        public Action CallbackActionSave { get; set; }

        /// <summary>
        /// オシレーターの設定が変わった時のcallback
        /// </summary>
        public Action<OscillatorDialogViewModel> CallbackActionChangeOscillator { get; set; }

        /// <summary>
        /// ウィンドウが閉じた時に実行するコマンド
        /// </summary>
        public ICommand CommandWindowClose { get; set; }

        /// <summary>
        /// 設定を保存したかどうか
        /// </summary>
        public bool IsSettingSaved { get; private set; }

        /// <summary>
        /// 反映コマンド
        /// </summary>
        public ICommand ApplyCommand => new DelegateCommand(
            () => CallbackActionCalibrationPeakValue?.Invoke(PeakVoltValue),
            () => CallbackFuncCanCommandApply?.Invoke() ?? true);

        /// <summary>
        /// 保存コマンド
        /// </summary>
        public ICommand SaveCommand => new DelegateCommand(() =>
        {
            // With no save callback set, nothing is saved here.
            CallbackActionSave?.Invoke();
            // The flag is set even when no save callback was set.
            IsSettingSaved = true;
        });

        /// <summary>
        /// 初期化コマンド
        /// </summary>
        public ICommand InitCommand => new DelegateCommand(() => CallbackActionSetPeakValue?.Invoke(InitialVoltPer));

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ICommand CloseCommand => new DelegateCommand(() => GetService<IWindowService>().CloseWindow());

        /// <summary>
        /// オシレーターダイアログを開くコマンド
        /// </summary>
        public ICommand OscillatorCommand => new DelegateCommand(() =>
        {
            // The callback is copied when the dialog opens, so later changes to this property do
            // not reach a dialog already open.
            var vm = new OscillatorDialogViewModel
            {
                CallbackActionChangeOscillator = CallbackActionChangeOscillator
            };
            // The window service is looked up on each run and opens the window registered under
            // this key.
            GetService<IWindowService>().OpenNew("Oscillator", vm);
        });
    }
}
