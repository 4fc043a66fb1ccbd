/*
 * Holds the oscillator dialog's settings (wave type, on/off, volume and frequency). SetProperty is
 * overridden, so every assignment is pushed to the application through
 * CallbackActionChangeOscillator. Waves supplies the selectable wave types with their localized
 * names for the dialog's list. The closed command switches the oscillator off, which also goes
 * through the change callback, and then runs CallbackActionClosed. The owner must set the change
 * callback to hear about edits, and assignments made before that, including the constructor's
 * defaults, reach no one.
 */
using AppFramework.Wpf.Mvvm;
using OscilloScope.Model;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace OscilloScope.View
{
    /// <summary>
    /// OscillatorDialogで表示するWave情報
    /// </summary>
    public class DisplayWave
    {
        /// <summary>
        /// Waveタイプ
        /// </summary>
        public OscillatorInfo.WaveType Wave { get; set; }

        /// <summary>
        /// Wave名称
        /// </summary>
        /// <remarks>復唱させるのは無駄だが、Model側を汚さない様に補助クラスを作成</remarks>
        public string WaveName { get; set; }
    }

    /// <summary>
    /// オシレーターダイアログViewModel
    /// </summary>
    public class OscillatorDialogViewModel : ViewModelBase
    {
        //
        // 内部変数
        //
        OscillatorInfo.WaveType _waveType; 
        bool _enableOscillator;
        double _volume;
        double _freq;

        /// <summary>
        /// ダイアログが閉じた時のcallback
        /// </summary>
        /// <remarks>EventHandlerに置き換えて良い(置き換えても面倒になるだけだが)</remarks>
        public Action CallbackActionClosed { get; set; } = () => { };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OscillatorDialogViewModel()
        {
            // These assignments run through the overridden SetProperty, but the change callback is
            // still null at this point, so they only set the starting values of 100.
            Volume = 100;
            Frequency = 100;
        }

        /// <summary>
        /// Oscillatorパラメーターが変更された時に通知されるcallback
        /// </summary>
        public Action<OscillatorDialogViewModel> CallbackActionChangeOscillator { get; set; }

        /// <summary>
        /// Wave一覧
        /// </summary>
        public List<DisplayWave> Waves
        {
            // A fresh list is built on every read, so each binding gets new DisplayWave objects
            // rather than a shared list.
            get => new List<DisplayWave>()
            {
                new DisplayWave(){ Wave = OscillatorInfo.WaveType.Sine, WaveName = View.Resources.StringResource.Description.Wave.Sine},
                new DisplayWave(){ Wave = OscillatorInfo.WaveType.Triangular, WaveName = View.Resources.StringResource.Description.Wave.Triangle},
                new DisplayWave(){ Wave = OscillatorInfo.WaveType.Rectangle, WaveName = View.Resources.StringResource.Description.Wave.Rectangle},
                new DisplayWave(){ Wave = OscillatorInfo.WaveType.Sawlike, WaveName = View.Resources.StringResource.Description.Wave.Sawlike},
            };
        }

        /// <summary>
        /// プロパティ値が変更した時の処理
        /// </summary>
        /// <typeparam name="T">プロパティ型</typeparam>
        /// <param name="storage">プロパティ</param>
        /// <param name="value">値</param>
        /// <param name="propName">プロパティ名</param>
        /// <returns>成功/失敗</returns>
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propName = null)
        {
            // 値が変化時はcallbackを発行して、APP側の値と同期する。(Prevewが変わる)
            var result = base.SetProperty<T>(ref storage, value, propName);
            // The callback runs whether or not the value changed, because the base result is not
            // checked, so setting the same value again still notifies the owner.
            if (CallbackActionChangeOscillator != null)
            {
                // The whole view model is passed, so the receiver sees all four current settings
                // and not only the changed one.
                CallbackActionChangeOscillator.Invoke(this);
            }
            return result;
        }

        /// <summary>
        /// Wave
        /// </summary>
        public OscillatorInfo.WaveType Wave
        {
            get => _waveType;
            set => SetProperty(ref _waveType, value);
        }

        /// <summary>
        /// オシレーター機能有効/無効
        /// </summary>
        public bool EnableOscillator
        {
            get => _enableOscillator;
            set => SetProperty( ref _enableOscillator, value);
        }
        
        /// <summary>
        /// 音量(0～100[%])
        /// </summary>
        public double Volume
        {
            get => _volume;
            set => SetProperty(ref _volume, value);
        }

        /// <summary>
        /// Frequency
        /// </summary>
        public double Frequency
        {
            get => _freq;
            set => SetProperty(ref _freq, value);
        }

        //
        // コマンド
        //

        /// <summary>
        /// ダイアログ閉じる(≠無効化する)
        /// </summary>
        public ICommand ClosedCommand
        {
            // The order matters: setting EnableOscillator first sends a change notification with
            // the oscillator off, and only then does the closed callback run. A new command object
            // is created on each read.
            get => new DelegateCommand(
                () =>
                {
                    // オシレーターの機能を無効
                    EnableOscillator = false;

                    // この画面のcallbackを呼ぶ
                    CallbackActionClosed();
                }
            );
        }
    }
}
