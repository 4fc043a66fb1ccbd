/*
 * Turns incoming sample buffers into plotted points and keeps the visible axis window in step with
 * zoom, pan and bias settings. SetWaveData adds scaled, rounded points to a bounded queue. It can
 * also thin oscillator input and mark trigger crossings. It then publishes a copy as ChartDataList
 * and, in FFT mode, a windowed result as ChartDataListFFT. Setting XRatio, YRatio, XStartPosition
 * or YBiasPer, or running CommandUpdateGraphRange, recomputes DisplayXMin, DisplayXMax,
 * DisplayYMin and DisplayYMax through UpdateGraphRange. Display times are looked up by exact float
 * key, so UpdateInputTime must receive a time that appears in the tables.
 */
using AppFramework.Logging;
using OscilloScope.Logics;
using OscilloScope.Models.Scope;
using AppFramework.Wpf.Mvvm;
using OscilloScope;
using OscilloScope.Configuration;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

namespace OscilloScope.View
{
	public class ChartViewModel : ViewModelBase
	{
		#region 変数定義

		private readonly ILogger _logger;
		/// <summary> グラフ １画面のデータ </summary>
		private Queue<ChartData> _queueChart;

		private readonly IAppController _appCtrl;

		/// <summary> 表示モード(時間) </summary>
		private float _inputTime;

		/// <summary> 表示対象範囲の上限値 </summary>
		private const int MaxPlotCount = 40000;

		/// <summary> トリガして描画したかどうか </summary>
		private bool _triggered;

		private int _inputSampleMax;
		private double _maxYRatio;
		private double _minYRatio;
		private double _maxXRatio;
		private double _minXRatio;
		private double _xRatio;
		private double _yRatio;

		/// <summary> X軸のスライダーの最大値 </summary>
		private int _xPositionMax;
		/// <summary> X方向の描画開始点 </summary>
		private int _xStartPosition;

		/// <summary> Y方向のバイアス </summary>
		private double _yBiasPer;
		private bool _fftMode;
		/// <summary> Y方向の倍率自動調整するかどうか </summary>
		private bool _isAutoRatioY;
		private bool _isGraphLog;
		private List<ChartData> _chartDataList = new List<ChartData>();
		private string _graphLabel;
		private double _displayXMin;
		private double _displayXMax;
		private double _displayYMin;
		private double _displayYMax;
		private double _actualBitmapHeight;
		private double _actualBitmapWidth;
		private string _xUnit;
		private double _vLinePos;
		/// <summary> バイアスの範囲</summary>
		private int _yBiasRange;
		private bool _inputTimeCompleted;
		/// <summary>
		/// Every listed display time maps to a multiplier of 10. Interval looks it up by exact
		/// float key, so a time not in this table throws KeyNotFoundException from GetMaxSample and
		/// from everything built on it.
		/// </summary>
		Dictionary<float, int> _intervalDict = new Dictionary<float, int>
		{
			{ 0f, 10},
			{ 0.04f, 10},
			{ 0.2f, 10},
			{ 1f, 10},
			{ 5f, 10},
			{ 25f, 10},
			{ 125f, 10},
			{ 825f, 10}
		};

		public int Interval => _intervalDict[_inputTime];
        #endregion

        public bool Triggered => _triggered;


        /// <summary>
        /// Zoom level at or below which the XRatio setter snaps the pan position back to 0.
        /// </summary>
        double _originSizeXRatio = 1;

		/// <summary>
		/// Running counter for oscillator decimation. It lives across SetWaveData calls, so the
		/// keep-one-in-N pattern carries on from one buffer into the next instead of restarting.
		/// </summary>
		int _samplingCount = 1;

		private readonly string XUnitWave = OscilloScope.View.Resources.StringResource.Label.MainWindow.XUnit;
		private readonly string XUnitFFT = OscilloScope.View.Resources.StringResource.Label.MainWindow.XUnitFFT;

		/// <summary> Logパネルのビューモデル </summary>
		public LogPanelViewModel LogPanelViewModel { get; } = new LogPanelViewModel();

		/// <summary> 計測する電圧 </summary>
		public double VoltPer { get; set; } = 1.0;

		public List<ChartData> ChartDataList
		{
			get { return _chartDataList; }
			set { SetProperty(ref _chartDataList, value); }
		}

		/// <summary>　チャート形式が時間領域でない場合の時間領域の波形格納　</summary>
		public List<ChartData> ChartDataListFFT { get; set; } = new List<ChartData>();

		/// <summary>　オシロスコープ用のデータ</summary>
		public List<ChartData> ChartDataOscillator { get; set; } = new List<ChartData>();


		/// <summary>　表示されているデータのみの取得するFunc</summary>
		public Func<IEnumerable<ChartData>> FuncGetDisplayedChartDataList { get; set; }

		/// <summary>
		/// The source for saving is chosen by mode: oscillator data first, then the FFT result,
		/// otherwise a list built from FuncGetDisplayedChartDataList. If that Func is unset, the
		/// result is null.
		/// </summary>
		public List<ChartData> SavedChartDataList
		{
			get
			{
				if(IsOscillatorWave)
				{
					return ChartDataOscillator;
				}

				// FFT時は保存上限まで波形データを出力する
				if (FFTMode)
				{
					return ChartDataListFFT;
				}
				else
				{
					return FuncGetDisplayedChartDataList?.Invoke().ToList();
				}
			}
		}

		public int InputSampleMax { get => _inputSampleMax; set { SetProperty(ref _inputSampleMax, value); } }
		public double MaxYRatio { get => _maxYRatio; set { SetProperty(ref _maxYRatio, value); } }
		public double MinYRatio { get => _minYRatio; set { SetProperty(ref _minYRatio, value); } }
		public double MaxXRatio { get => _maxXRatio; set { SetProperty(ref _maxXRatio, value); } }
		public double MinXRatio { get => _minXRatio; set { SetProperty(ref _minXRatio, value); } }

		/// <summary>
		/// X表示倍率
		/// </summary>
		public double XRatio
		{
			get => _xRatio;
			set
			{
				SetProperty(ref _xRatio, value);
				// Zooming out to 1x or less resets the pan to the start. That setter already
				// recomputes the range, and the call below runs it again with the new ratio.
				if (value <= _originSizeXRatio)
				{
					XStartPosition = 0;
				}
				UpdateDisplayValue();
			}
		}
		/// <summary>
		/// Y表示倍率
		/// </summary>
		public double YRatio
		{
			get => _yRatio;
			set
			{
				// Truncates to one decimal before clamping, so 2.37 becomes 2.3. The result is
				// then held inside [MinYRatio, MaxYRatio], so both bounds must be set before the
				// first assignment.
				value = Math.Floor(value * 10) / 10;
				var ratio = value;
				if (MaxYRatio < value) ratio = MaxYRatio;
				if (MinYRatio > value) ratio = MinYRatio;
				SetProperty(ref _yRatio, ratio);
				UpdateDisplayValue();
			}
		}
		/// <summary> X Position 最大 </summary>
		public int XPositionMax
		{
			get => _xPositionMax;
			set
			{
				SetProperty(ref _xPositionMax, value);
			}
		}
		/// <summary>
		/// X描画開始位置
		/// </summary>
		public int XStartPosition
		{
			get => _xStartPosition;
			set
			{
				SetProperty(ref _xStartPosition, value);
				UpdateDisplayValue();
			}
		}

		/// <summary>
		/// Yバイアスの位置
		/// </summary>
		public double YBiasPer
		{
			get => _yBiasPer;
			set
			{
				SetProperty(ref _yBiasPer, value);
				UpdateDisplayValue();
			}
		}
		/// <summary>
		/// FFTモードかどうか
		/// tureの時FFTとして表示
		/// </summary>
		public bool FFTMode
		{
			get => _fftMode;
			set
			{
				SetProperty(ref _fftMode, value);
				if (!FFTMode)
					XUnit = XUnitWave;
				else
					XUnit = XUnitFFT;
			}
		}
        /// <summary>
        /// Y方向の倍率自動調整するかどうか
        /// </summary>
        public bool IsAutoRatioY
		{
			get => _isAutoRatioY;
			set
			{
				SetProperty(ref _isAutoRatioY, value);
			}
		}

		/// <summary>
		/// グラフを対数目盛りにするかどうか
		/// </summary>
		public bool IsGraphLog
		{
			get => _isGraphLog;
			set => SetProperty(ref _isGraphLog, value);
		}
		public string GraphLabel
		{
			get => _graphLabel;
			set => SetProperty(ref _graphLabel, value);
		}

		/// <summary>
		/// グラフ値の表示範囲下　※データが範囲外の場合原点とする
		/// </summary>
		public double DisplayXMin
		{
			get => _displayXMin;
			set => SetProperty(ref _displayXMin, value);
		}

		/// <summary>
		/// グラフ値の表示範囲上　※データが範囲外の場合原点とする
		/// </summary>
		public double DisplayXMax
		{
			get => _displayXMax;
			set => SetProperty(ref _displayXMax, value);
		}

		/// <summary>
		/// グラフ値の表示範囲下　※データが範囲外の場合原点とする
		/// </summary>
		public double DisplayYMin
		{
			get => _displayYMin;
			set => SetProperty(ref _displayYMin, value);
		}


		/// <summary>
		/// グラフ値の表示範囲上　※データが範囲外の場合原点とする
		/// </summary>
		public double DisplayYMax
		{
			get => _displayYMax;
			set => SetProperty(ref _displayYMax, value);
		}

		/// <summary>
		/// グラフの高さ
		/// </summary>
		public double ActualBitmapHeight
		{
			get => _actualBitmapHeight;
			set => SetProperty(ref _actualBitmapHeight, value);
		}

		/// <summary>
		/// グラフの幅
		/// </summary>
		public double ActualBitmapWidth
		{
			get => _actualBitmapWidth;
			set => SetProperty(ref _actualBitmapWidth, value);
		}

		/// <summary>
		/// X軸の単位
		/// </summary>
		public string XUnit
		{
			get => _xUnit;
			set => SetProperty(ref _xUnit, value);
		}

		/// <summary>
		/// 垂直線の位置
		/// </summary>
		public double VLinePos
		{
			get => _vLinePos;
			set => SetProperty(ref _vLinePos, value);
		}

		/// <summary>
		/// Yバイアスの範囲
		/// </summary>
		public int YBiasRange
		{
			get => _yBiasRange;
			set => SetProperty(ref _yBiasRange, value);
		}

		public bool InputTimeCompleted
		{
			get => _inputTimeCompleted;
			set => SetProperty(ref _inputTimeCompleted, value);
		}
		/// <summary>
		/// 入力側の時間が閾値を超えて描画を終了出来る状態になったかどうか調査するFunc
		/// </summary>
		public Func<bool> FuncIsInputTimeCompleted { get; set; }

		/// <summary>
		/// Each read builds a new command. Zeroing the bias recomputes the range through the
		/// YBiasPer setter.
		/// </summary>
		public ICommand CommandYOriginInitialize => new DelegateCommand(() => { YBiasPer = 0; });
		public ICommand CommandUpdateGraphRange => new DelegateCommand(() => { UpdateGraphRange(); });

		public WindowItem SelectedWindow { get; set; }

		public ChartViewModel(IAppController appCtrl, ILogManager logManager)
		{
			_logger = logManager.GetLogger(this);
			// Must be assigned before the ratio setters below, which reach
			// _appCtrl.Model.BufferSize through UpdateGraphRange.
			_appCtrl = appCtrl;
			// 描画リングバッファ作成
			int iMaxRingBuff = 100;
			// This is only the starting capacity; the Queue grows as needed. Its real size limit
			// comes from the trim loops in UpdateInputTime and SetWaveData.
			_queueChart = new Queue<ChartData>(iMaxRingBuff);

			// Bounds are set before YRatio = 1. If both bounds were still 0, the clamp would turn
			// that 1 into 0.
			MaxYRatio = Config.GraphConfig.YRatioMax;
			MinYRatio = Config.GraphConfig.YRatioMin;
			YRatio = 1;
			MaxXRatio = Config.GraphConfig.XRatioMax;
			MinXRatio = Config.GraphConfig.XRatioMin;
			XRatio = 1;
			FFTMode = false;
			YBiasRange = 1;
		}

        protected override void OnDisposeManagedResource()
        {
            base.OnDisposeManagedResource();
        }


		/// <summary> 計測できる時間 </summary>
		Dictionary<float, double> _dictMaxQueueCountToInputTime = new Dictionary<float, double>
		{
			{0f, 1.0},
			{0.04f, 1.0},
			{0.2f, 1.0},
			{1f, 50.0},
			{5f, 150000.0},
			{25f, 2000000.0},
			{125f, 20000000.0},
			{825f, 39600000.0}
		};

		private void UpdateDisplayValue()
		{
			UpdateGraphRange();
		}

		/// <summary>
		/// 表示時間を更新する
		/// </summary>
		/// <param name="inputTime">表示時間</param>
		public void UpdateInputTime(float inputTime)
		{
			_inputTime = inputTime;
			var maxSample = GetMaxSample();
			var xRatio = GetRatioX();
			// Queue capacity is the screen sample count scaled down to at most MaxPlotCount, e.g.
			// 4000*25*10 = 1,000,000 gives ratio 0.04 and 40000 points.
			InputSampleMax = (int)(maxSample * (float)xRatio);
			// 新しいレンジのサイズ以上だったら古い値を削除する
			while (_queueChart.Count > 0 && _queueChart.Count >= InputSampleMax)
			{
				// Trimming stops once the count is below InputSampleMax, so a cap of 40000 leaves
				// at most 39999. A cap of 0 (input time 0) empties the queue.
				_queueChart.Dequeue();
			}
		}

		/// <summary>
		/// 表示されているグラフを削除する
		/// </summary>
		public void Clear()
		{
			// With the queue emptied, the next SetWaveData starts X again from Point.Empty, and
			// the trigger flag is reset as well.
			ChartDataList = new List<ChartData>();

			_queueChart.Clear();
			_triggered = false;

			// リセットボタンを押し時もラインを削除する
            var chartControl = GetService<IChartControlService>();
            // Also removes the lines held by the chart control service, which is looked up on each
            // call.
            chartControl.ClearLines();

        }

        public System.Action ActionClearGraphView { get; set; }

        // ボタン押下時のスライダーの描画をする
        private void UpdateGraphRange()
        {
            var inputTime = _inputTime;
            var maxSample = GetMaxSample();
            var xRatio = GetRatioX();
            // The pan range in samples is the plotted width minus one zoomed screen. For example,
            // 40000 points at XRatio 4 gives 40000 - 10000 = 30000.
            XPositionMax = (int)(maxSample * xRatio
                - maxSample * xRatio / XRatio);

            if (XStartPosition > XPositionMax)
            {
                // Setting XStartPosition re-enters this method through its setter, which finishes
                // the work with the clamped start. Returning here avoids computing the range
                // twice.
                XStartPosition = XPositionMax;
                return;
            }

            // Fraction of the pan range from 0 to 1. A zero range gives NaN or infinity, which is
            // treated as the start.
            double rateStartPos = (double)XStartPosition / XPositionMax;

            if (double.IsNaN(rateStartPos) || double.IsInfinity(rateStartPos))
            {
                rateStartPos = 0;
            }
            if (rateStartPos > 1.0)
            {
                rateStartPos = 1.0;
            }

            var xRatio2 = XRatio;
            var yRatio = YRatio;
            // Zero ratios are replaced with 1 so that the divisions below never produce infinity.
            if (xRatio2 == 0)
            {
                xRatio2 = 1;
            }
            if (yRatio == 0)
            {
                yRatio = 1;
            }

            if (FFTMode)
            {
                var fftMax = ActualBitmapWidth;
                // In FFT mode the X range is in bitmap pixels rather than time; the window start
                // moves from 0 to fftMax - fftMax/zoom, as in time mode.
                DisplayXMin = fftMax * rateStartPos
                - rateStartPos * fftMax / xRatio2;
                DisplayXMax = fftMax / xRatio2 + fftMax * rateStartPos
                - rateStartPos * fftMax / xRatio2;

                // The Y top follows the largest Y in ChartDataList, or 0 when it is empty. With
                // auto Y scaling it is divided by 0.9, so 90 becomes 100 and the peak sits at 90%
                // of the height.
                double absFftMax = ChartDataList.Count > 0 ? ChartDataList.Max(x => x.Point.Y) : 0;
                if (IsAutoRatioY)
                {
                    absFftMax = absFftMax / 0.9;
                }

                DisplayYMax = absFftMax / yRatio;
                DisplayYMin = 0;

            }
            else
            {
                // The visible time window is inputTime/XRatio wide and slides over the remaining
                // time by rateStartPos. For example, inputTime 25, XRatio 2 and a start fraction
                // of 0.5 give 6.25 to 18.75.
                DisplayXMin = inputTime * rateStartPos
                - rateStartPos * inputTime / xRatio2;
                DisplayXMax = inputTime * rateStartPos
                + inputTime / xRatio2
                - rateStartPos * inputTime / xRatio2;

                // The Y span is twice the bitmap height divided by YRatio, shifted down by the
                // bias. For example, height 200, YBiasPer 0.25 and YRatio 2 give 75 to -125.
                var fWave = ActualBitmapHeight;
                var yBias = YBiasPer * fWave;
                DisplayYMax = +fWave / yRatio
                - yBias / yRatio;
                DisplayYMin = -(fWave / yRatio)
                - yBias / yRatio;
            }
        }

		/// <summary>
		/// 1画面に設定されているサンプル数を取得する
		/// </summary>
		/// <returns></returns>
		private int GetMaxSample()
		{
			// Samples per screen is BufferSize × display time × Interval, truncated. For example,
			// 4000 × 25 × 10 = 1,000,000.
			return (int)(_appCtrl.Model.BufferSize * _inputTime * Interval);
		}

		public int BufferSize => _appCtrl.Model.BufferSize;


		/// <summary>
		/// 画面に表示できるRatioを取得する
		/// </summary>
		/// <returns></returns>
		private double GetRatioX()
		{
			int maxSample = GetMaxSample();

			// 表示対象範囲の上限値を超えていない場合は、係数を1にする
			double ratio = 1;
			// Below the cap every sample fits and the ratio stays 1. Above it, the ratio shrinks
			// so that maxSample × ratio equals MaxPlotCount.
			if (maxSample > MaxPlotCount)
			{
				ratio = (double)MaxPlotCount / maxSample;
			}
			return ratio;
		}
        private double GetRatioXOscillator()
        {
            // Looks up the table by exact time key and throws if the key is absent. It returns
            // MaxPlotCount divided by the entry; a result of 1 or more keeps every oscillator
            // sample.
            double ratio = _dictMaxQueueCountToInputTime[_inputTime];
            return MaxPlotCount / ratio;
        }


        /// <summary> Triggerの有無 </summary>
        public bool IsEnableTrigger { get; private set; }

        /// <summary> Oscillatorの有無 </summary>
        public bool IsOscillatorWave { get; private set; }

        /// <summary>
        /// 受信したデータを表示するデータに変換する。
        /// </summary>
        /// <param name="listWaveOrig">計算前のカウント値</param>
        /// <param name="enableTrigger">トリガ機能を使用するかどうか</param>
        /// <param name="level">レベル</param>
        /// <param name="isTriggerRise">トリガモードが立ち上がりかどうか(立ち下がりの場合false)</param>
        public void SetWaveData(List<float> listWaveOrig,
            bool enableTrigger,
            bool isOscillator,
            double level = double.MinValue,
            bool isTriggerRise = true)
        {
            IsEnableTrigger = enableTrigger;

			// Switching between oscillator and normal input discards the queued points, so X never
			// continues across the two kinds.
			if(IsOscillatorWave != isOscillator)
			{
                _queueChart.Clear(); 
            }
            IsOscillatorWave = isOscillator;

            // 計算
            var actChartDataList = listWaveOrig;


            var actChartDataQueue = _queueChart;
            int count = actChartDataQueue.Count;
            // New points continue X from the last queued point, or from 0 when the queue is empty.
            Point startPoint = count <= 0 ? Point.Empty : actChartDataQueue.Last().Point;

            // 現在設定されている表示サンプルの数を取得
            var maxSample = GetMaxSample();
            var xRatio = GetRatioX();
            var now = DateTime.Now;
            // A point at the start position is queued ahead of the new samples, so each call adds
            // one extra entry at the previous end point.
            var actChartData = new ChartData(startPoint, _inputTime, now, FFTMode);
            actChartDataQueue.Enqueue(actChartData);

            // 新しいレンジのサイズ以上だったら古い値を削除する
            while (actChartDataQueue.Count > 0 && actChartDataQueue.Count >= maxSample * xRatio)
            {
                // Drops from the oldest end until the count is under the screen cap, for example
                // below 40000.
                actChartDataQueue.Dequeue();
            }

            // 波形データとしてQueueに追加する
            for (int i = 0; i < actChartDataList.Count; i++)
            {
                if (isOscillator)
                {
					// For oscillator input, keep one sample in every ceil(1/ratio), where ratio =
					// MaxPlotCount / table value; when ratio is 1 or more every sample is kept.
					if(_samplingCount * GetRatioXOscillator() < 1)
					{
						// A skipped sample only bumps the counter; the counter goes back to 1 on
						// each kept sample.
						_samplingCount += 1;
						continue;
					}
					_samplingCount = 1;

                }


                // The raw value is scaled by VoltPer, then rounded half away from zero into an
                // integer Point: 2.5 becomes 3 and -2.5 becomes -3, and magnitudes under 0.5 plot
                // as 0.
                var floatWave = actChartDataList[i] * VoltPer;
                // X continues from the last queued point, so skipped samples still advance i and
                // the X values keep their gaps.
                var actChartData2 = new ChartData(new Point(i + startPoint.X + 1, (int)Math.Round(floatWave, MidpointRounding.AwayFromZero)),
                _inputTime,
                now,
                FFTMode);

                if (enableTrigger)
                {
                    // Points above the level are marked in rising mode, and points below it in
                    // falling mode. With the default level double.MinValue and rising mode, any
                    // finite sample is marked.
                    if ((isTriggerRise ? floatWave > level : floatWave < level))
                    {
                        actChartData2.IsTriggered = true;
                    }
                    else
                    {
                        actChartData2.IsTriggered = false;
                    }
                }

                // 新しいレンジのサイズ以上だったら古い値を削除する
                while (actChartDataQueue.Count > 0 && actChartDataQueue.Count >= maxSample * xRatio)
                {
                    // Trimming before each enqueue keeps the queue at no more than maxSample ×
                    // xRatio entries after the add, or at one entry when that cap is 0 or less.
                    actChartDataQueue.Dequeue();
                }

                actChartDataQueue.Enqueue(actChartData2);
            }

            if (FFTMode)
            {
                // FFTデータに変換
                ChartDataListFFT = ChartData.WindowFunc(actChartDataQueue.ToList(), IsGraphLog, _inputTime, SelectedWindow);
                // Integer division halves the plotted count, so 40000 becomes 20000.
                InputSampleMax = (int)(maxSample * (float)xRatio) / 2;

                // Y位置算出用として、表示時間相当の波形も保持しておく
                ChartDataList = new List<ChartData>(actChartDataQueue);
            }
            else if(isOscillator)
            {
                InputSampleMax = (int)(maxSample * (float)xRatio);
                // Each list is its own copy of the queue, so later queue changes leave the
                // published lists untouched.
                ChartDataOscillator = new List<ChartData>(actChartDataQueue);
                ChartDataList = new List<ChartData>(actChartDataQueue);

            }
            else
            {
                InputSampleMax = (int)(maxSample * (float)xRatio);
                ChartDataList = new List<ChartData>(actChartDataQueue);
            }

            XPositionMax = (int)(maxSample * xRatio
                - maxSample / XRatio);
            // Recomputes the pan range and display bounds for the new data.
            UpdateGraphRange();
        }
    }
}
