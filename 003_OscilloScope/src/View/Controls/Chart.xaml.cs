/*
 * Draws scope traces into a WriteableBitmap shown by imageBMP, with two mouse-placed cursor pairs
 * that read values off the plot. Data changes, and redraws caused by resizing, ratios, offset,
 * bias and clicks, all end in SetData. SetData repaints the grid, then either adds the newest
 * batch to a point queue kept across calls and draws it, or draws a whole FFT or oscillator list
 * from the ViewModel. Samples map to pixels through XRatio, XStartPosition, YRatio and a bias
 * based on half the bitmap height. Segments crossing a cursor store values in its PositionInfo,
 * after which DrawHLine and DrawVLine paint the lines and publish labels.
 */
using OscilloScope.Logics;
using OscilloScope.Models.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OscilloScope.View.Controls
{
    /// <summary>
    /// Chart.xaml の相互作用ロジック
    /// </summary>
    public partial class Chart : UserControl
    {

        /// <summary>
        /// Backing property for the sample list. Its change callback redraws through SetData but
        /// ignores null, so a binding that sets null leaves the last trace. An empty list instead
        /// blanks the chart and empties the point queue.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
                        nameof(Data), typeof(List<ChartData>), typeof(Chart),
                        new UIPropertyMetadata(default(List<ChartData>), OnDataChanged) );

        /// <summary>
        /// Sample count the X axis is scaled to. CreateWPoint divides BitmapWidth by it, and
        /// UpdateWPointWave and DrawHLine divide XStartPosition by it. A change triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty InputSampleMaxProperty = DependencyProperty.Register(
                        nameof(InputSampleMax), typeof(float), typeof(Chart),
                        new UIPropertyMetadata(0.0f, OnInputTimePropertyChanged) );

        /// <summary>
        /// Vertical gain, default 1. It multiplies sample heights at draw time, divides the value
        /// read back by a horizontal cursor, and widens the bias slider range computed in
        /// YBiasLimit.
        /// </summary>
        public static readonly DependencyProperty YRatioProperty = DependencyProperty.Register(
                        nameof(YRatio), typeof(double), typeof(Chart),
                        new UIPropertyMetadata(1.0d, OnYRatioPropertyChanged) );
        /// <summary>
        /// Horizontal stretch, default 1. In SetDataBeforeType it also limits how many items are
        /// plotted: with 1024 items, 0.5 takes 512 of them after XStartPosition.
        /// </summary>
        public static readonly DependencyProperty XRatioProperty = DependencyProperty.Register(
                nameof(XRatio), typeof(double), typeof(Chart),
                new UIPropertyMetadata(1.0d, OnXRatioPropertyChanged) );

        /// <summary>
        /// Start offset. SetDataBeforeType skips this many items from the front; in wave mode
        /// UpdateWPointWave shifts every X left by XStartPosition / InputSampleMax of the width,
        /// times XRatio.
        /// </summary>
        public static readonly DependencyProperty XStartPositionProperty = DependencyProperty.Register(
                nameof(XStartPosition), typeof(int), typeof(Chart),
                new UIPropertyMetadata(0, OnXStartPositionPropertyChanged) );

        /// <summary>
        /// Registered under the name YBiasPer. GetYBias multiplies it by half the bitmap height and
        /// adds the result to the midline offset, and the YBiasLimit setter clamps it to plus or
        /// minus YBiasMax.
        /// </summary>
        public static readonly DependencyProperty YBiasProperty = DependencyProperty.Register(
                nameof(YBiasPer), typeof(double), typeof(Chart),
                new UIPropertyMetadata(0.0d, OnYBiasPropertyChanged) );

        /// <summary>
        /// Auto-fit works only while this and DisableYBias are both true and a previous list
        /// exists. Changing it redraws nothing until the next SetData.
        /// </summary>
        public static readonly DependencyProperty AutoYRatioEnableProperty = DependencyProperty.Register(
                nameof(AutoYRatioEnable), typeof(bool), typeof(Chart),
                new UIPropertyMetadata(true, OnAutoYRatioEnablePropertyChanged) );

        /// <summary>
        /// When true, GetYBias returns 0, so the zero line sits on the bitmap's bottom edge. It is
        /// also a condition for the auto-fit scaling.
        /// </summary>
        public static readonly DependencyProperty DisableYBiasProperty = DependencyProperty.Register(
                nameof(DisableYBias), typeof(bool), typeof(Chart),
                new UIPropertyMetadata(false, OnDisableYBiasPropertyChanged) );

        /// <summary>
        /// Receives the control's new height from Chart_SizeChanged, about half the bitmap's pixel
        /// height. YBiasLimit uses it as the reference height.
        /// </summary>
        public static readonly DependencyProperty ActualBitmapHeightProperty = DependencyProperty.Register(
                nameof(ActualBitmapHeight), typeof(double), typeof(Chart),
                new UIPropertyMetadata(1000.0d, OnActualBitmapHeightPropertyChanged) );
        /// <summary>
        /// Receives the control's new width from Chart_SizeChanged.
        /// </summary>
        public static readonly DependencyProperty ActualBitmapWidthProperty = DependencyProperty.Register(
                nameof(ActualBitmapWidth), typeof(double), typeof(Chart),
                new UIPropertyMetadata(1000.0d, OnActualBitmapWidthPropertyChanged) );

        public static readonly DependencyProperty XUnitProperty = DependencyProperty.Register(
                    nameof(XUnit), typeof(string), typeof(Chart), new UIPropertyMetadata("", OnXUnitPropertyChanged) );

        /// <summary>
        /// Value range of the plot, read only by DrawVLine for FFT data to turn a horizontal
        /// cursor's fraction into a value. Setting it causes no redraw.
        /// </summary>
        public static readonly DependencyProperty YChartMaxProperty = DependencyProperty.Register(
                nameof(YChartMax), typeof(double), typeof(Chart), new UIPropertyMetadata(0.0d, OnYChartMaxPropertyChanged) );

        public static readonly DependencyProperty YChartMinProperty = DependencyProperty.Register(
                nameof(YChartMin), typeof(double), typeof(Chart), new UIPropertyMetadata(0.0d, OnYChartMinPropertyChanged) );

        /// <summary>
        /// The defaults of plus and minus 100 hold only until the first UpdateDisplay, when the
        /// YBiasLimit setter overwrites both with the computed bar range.
        /// </summary>
        public static readonly DependencyProperty YBiasMaxProperty = DependencyProperty.Register(
                        nameof(YBiasMax), typeof(double), typeof(Chart), new UIPropertyMetadata(100.0d, OnYBiasMaxPropertyChanged) );

        public static readonly DependencyProperty YBiasMinProperty = DependencyProperty.Register(
                        nameof(YBiasMin), typeof(double), typeof(Chart), new UIPropertyMetadata(-100.0d, OnYBiasMinPropertyChanged) );

        /// <summary>
        /// Passed to the YBiasLimit setter, where values below ActualBitmapHeight are raised to
        /// that height.
        /// </summary>
        public static readonly DependencyProperty YBiasRangeProperty = DependencyProperty.Register(
                nameof(YBiasRange), typeof(int), typeof(Chart), new UIPropertyMetadata(100, OnYBiasRangePropertyChanged) );

        /// <summary>
        /// Canvas X of the left cursor label, pushed by DrawHLine through the PositionInfo
        /// callback. Near the right edge it is moved 120 units left.
        /// </summary>
        public static readonly DependencyProperty HLinePosXProperty = DependencyProperty.Register(
                    nameof(HLinePosXLeft), typeof(int), typeof(Chart), new UIPropertyMetadata(0, OnHLinePosXPropertyChanged) );
        /// <summary>
        /// Left vertical cursor label in the form "x, y". When both this and the right label are
        /// non-empty, the X/Y difference is shown.
        /// </summary>
        public static readonly DependencyProperty HLineTextProperty = DependencyProperty.Register(
                    nameof(HLineTextXLeft), typeof(string), typeof(Chart), new UIPropertyMetadata("", OnHLineTextPropertyChanged) );
        public static readonly DependencyProperty HLinePosXRightProperty = DependencyProperty.Register(
                    nameof(HLinePosXRight), typeof(int), typeof(Chart), new UIPropertyMetadata(0, OnHLinePosXRightPropertyChanged) );
        public static readonly DependencyProperty HLineTextRightProperty = DependencyProperty.Register(
                    nameof(HLineTextXRight), typeof(string), typeof(Chart), new UIPropertyMetadata("", OnHLineTextRightPropertyChanged) );
        /// <summary>
        /// Canvas Y of the horizontal cursor labels, pushed by DrawVLine after it moves labels near
        /// the bottom up by 35.
        /// </summary>
        public static readonly DependencyProperty VLinePosYLeftProperty = DependencyProperty.Register(
                    nameof(VLinePosYLeft), typeof(int), typeof(Chart), new UIPropertyMetadata(0, OnVLinePosYLeftPropertyChanged) );
        public static readonly DependencyProperty VLinePosYRightProperty = DependencyProperty.Register(
                    nameof(VLinePosYRight), typeof(int), typeof(Chart), new UIPropertyMetadata(0, OnVLinePosYRightPropertyChanged) );
        /// <summary>
        /// Value text of the left horizontal cursor with two decimals. Its change callback also
        /// fills VLineValueYLeft.
        /// </summary>
        public static readonly DependencyProperty VLineTextLeftProperty = DependencyProperty.Register(
                    nameof(VLineTextLeft), typeof(string), typeof(Chart), new UIPropertyMetadata("", OnVLineTextLeftPropertyChanged) );
        /// <summary>
        /// Number parsed from VLineTextLeft, NaN while the left horizontal cursor is hidden.
        /// </summary>
        public static readonly DependencyProperty VLineValueYLeftProperty = DependencyProperty.Register(
                nameof(VLineValueYLeft), typeof(double), typeof(Chart), new UIPropertyMetadata(double.NaN, OnVLineValueYLeftPropertyChanged) );
        public static readonly DependencyProperty VLineTextRightProperty = DependencyProperty.Register(
                    nameof(VLineTextRight), typeof(string), typeof(Chart), new UIPropertyMetadata("", OnVLineTextRightPropertyChanged) );

        /// <summary>
        /// Difference between the two vertical cursor labels: X as an absolute value, Y as right
        /// minus left, so Y keeps its sign.
        /// </summary>
        public static readonly DependencyProperty HLineDiffXProperty = DependencyProperty.Register(
                nameof(HLineDiffX), typeof(double), typeof(Chart), new UIPropertyMetadata(0.0d, OnHLineDiffXPropertyChanged) );
        public static readonly DependencyProperty HLineDiffYProperty = DependencyProperty.Register(
                nameof(HLineDiffY), typeof(double), typeof(Chart), new UIPropertyMetadata(0.0d, OnHLineDiffYPropertyChanged) );
        /// <summary>
        /// Show flags for the difference read-outs, recomputed after each wave or list draw from
        /// whether both labels hold text.
        /// </summary>
        public static readonly DependencyProperty HLineDiffVisibleProperty = DependencyProperty.Register(
                nameof(HLineDiffVisible), typeof(bool), typeof(Chart), new UIPropertyMetadata(false, OnHLineDiffVisiblePropertyChanged) );

        public static readonly DependencyProperty VLineDiffYProperty = DependencyProperty.Register(
                nameof(VLineDiffY), typeof(double), typeof(Chart), new UIPropertyMetadata(0.0d, OnVLineDiffYPropertyChanged) );

        public static readonly DependencyProperty VLineDiffVisibleProperty = DependencyProperty.Register(
                nameof(VLineDiffVisible), typeof(bool), typeof(Chart), new UIPropertyMetadata(false, OnVLineDiffVisiblePropertyChanged) );

        /// <summary>
        /// Command run on every resize, after the new bitmap is made and before the redraw, but
        /// only when CanExecute(null) returns true.
        /// </summary>
        public static readonly DependencyProperty CommandSizeChangeProperty = DependencyProperty.Register(
            nameof(CommandSizeChange), typeof(ICommand), typeof(Chart), new UIPropertyMetadata(null, OnCommandSizeChangePropertyChanged) );

        /// <summary>
        /// Must be set before any non-empty data arrives, since SetData reads its mode flags and
        /// lists. Its callback hands the ViewModel delegates over the point queue.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
                    nameof(ViewModel), typeof(ChartViewModel), typeof(Chart), new UIPropertyMetadata(null, OnViewModelPropertyChanged) );

        /// <summary>
        /// Starts with a 939×472 bitmap showing the grid and hooks resizing. It creates the left
        /// and right cursor helpers, whose callbacks write this control's label properties and read
        /// the displayed bitmap's size.
        /// </summary>
        public Chart()
        {
            this.InitializeComponent();
            this.Background = new SolidColorBrush(_background);

            int width = _DefaultBmpWidth;
            int height = _DefaultBmpHeight;

            //Bitmapの準備
            var bmp = BitmapFactory.New( width, height );
            // A BitmapContext keeps the bitmap locked while pixels are written and releases it on
            // dispose, so every drawing pass sits inside such a using block.
            using ( var context = bmp.GetBitmapContext() )
            {
                // imageBMP.Source is still null here, so BitmapHeight gives 0, GetYBias gives 0,
                // and the red zero band is drawn at the bottom rows of this first bitmap.
                BmpInitialize( context.WriteableBitmap ); //背景設定
            }
            this._bmp                = bmp;
            // _bmp and the shown source start out the same. Bitmaps made later on resize are shown
            // only once SetData swaps the source.
            this.imageBMP.Source    = bmp;

            //サイズ変更イベント取得
            this.SizeChanged += Chart_SizeChanged;

            //左線管理クラスの作成
            this._posInfoLeft = new PositionInfo( pos => { this.HLinePosXLeft = pos; } //水平線X位置書き換え
                                                , pos => { this.VLinePosYLeft = pos; } //垂直線Y位置書き換え
                                                , () => this.BitmapWidth //Bitmap横幅取得
                                                , () => this.BitmapHeight //Bitmap高さ取得
                                                , text => { this.HLineTextXLeft = text; } //水平線テキスト設定
                                                , text => { this.VLineTextLeft = text;  }//垂直線テキスト設定
                                                , lineColorV: PositionInfo.LineColorVLeft
                                                , lineColorH: PositionInfo.LineColorHLeft );

            //右線管理クラスの作成
            this._posInfoRight = new PositionInfo( pos => { this.HLinePosXRight = pos; } //水平線X位置書き換え
                                                , pos => { this.VLinePosYRight = pos; } //垂直線Y位置書き換え
                                                , () => this.BitmapWidth //Bitmap横幅取得
                                                , () => this.BitmapHeight //Bitmap高さ取得
                                                , text => { this.HLineTextXRight = text; } //水平線テキスト設定
                                                , text => { this.VLineTextRight = text;  }//垂直線テキスト設定
                                                , lineColorV: PositionInfo.LineColorVRight
                                                , lineColorH: PositionInfo.LineColorHRight );
        }


        /// <summary>
        /// Color both for clearing the bitmap and for the control's background brush.
        /// </summary>
        private readonly Color _background = Colors.DarkBlue;

        /// <summary>
        /// bitmapを初期化する;
        /// </summary>
        /// <param name="bmp"></param>
        private void BmpInitialize( WriteableBitmap bmp, int? setThickness = null )
        {
            // Every frame is redrawn from scratch. SetData, SetDataWave and SetDataBeforeType each
            // call this before drawing, wiping the previous trace and cursor lines.
            bmp.Clear( this._background );

            //背景線の描画
            DrawBackgroundLine( bmp, setThickness );
        }

        /// <summary>
        /// 背景グリッド線の描画
        /// </summary>
        private void DrawBackgroundLine( WriteableBitmap bmp, int? setThickness = null )
        {
            //背景用の縦横線数
            int yokoSen = 10;
            // The grid has yokoSen vertical lines spaced width/10 and tateSen horizontal lines
            // spaced height/4. The loops start at 1, so there is no line at the left or top edge;
            // with width 939 the spacing truncates to 93 and lines fall at 93 through 930.
            int tateSen = 4;

            // setThickness, when given, replaces the default width of 2 for grid lines only; the
            // red band has a fixed height.
            int thickness = DefaultBackgroundThickness;
            if ( setThickness != null )
            {
                thickness = (int)setThickness;
            }

            //サイズの取得
            int bmpWidth = bmp.PixelWidth;
            int bmpHeight = bmp.PixelHeight;

            int xWid = (int)(bmpWidth / yokoSen); //横線の間隔
            // With a 944-row bitmap the spacing is 236, so the last horizontal line is at row 944,
            // one past the last pixel row.
            int yWid = (int)(bmpHeight / tateSen); //縦線の間隔

            //線を引く
            var left_line_color = Colors.Green;

            for ( int i = 1; i <= yokoSen; i++ )
            {
                bmp.DrawLineAa( xWid * i, 0, xWid * i, bmpHeight, left_line_color, thickness );
            }


            for ( int i = 1; i <= tateSen; i++ )
            {
                bmp.DrawLineAa( 0, yWid * i, bmpWidth, yWid * i, left_line_color, thickness );
            }

            //テスト用の赤線

            var line_color = Colors.Red;

            // The red band marks the zero line: bitmap height minus GetYBias, which measures the
            // bitmap currently in imageBMP.Source rather than bmp. With both 944 tall and YBiasPer
            // 0 the bias is 472, so rows 470 to 474 are filled.
            int yPos = (int)(bmpHeight - this.GetYBias()) ;
            int yHei = 2;

            bmp.FillRectangle( 0, yPos - yHei, bmpWidth, yPos + yHei, line_color );
        }

        /// <summary>
        /// Replaces the bitmap with one as wide as the control and twice as tall, so a 939×472
        /// control gets a 939×944 bitmap. It then records the control size, runs CommandSizeChange
        /// and redraws.
        /// </summary>
        private void Chart_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            //適当に大きくしないと重くなる。画像が伸びても気にしない。
            int magnif = 1;

            //7月19日　デバッグ中、Bmpの高さが1になってしまうことがあったため、調整
            if ( this._bmp != null && this._bmp.PixelHeight == 1 )
            {
                // The old bitmap is cleared when it has shrunk to one row; it is replaced just
                // below in any case.
                this._bmp.Clear(); //サイズおかしいのでクリアする
            }

            WriteableBitmap bmp = BitmapFactory.New( (int)(e.NewSize.Width * magnif), (int)(e.NewSize.Height * magnif * 2) );

            this.BmpInitialize( bmp ); //背景設定

            this._bmp = bmp;
            // These store the control's size, not the bitmap's doubled height.
            this.ActualBitmapHeight = e.NewSize.Height;
            this.ActualBitmapWidth = e.NewSize.Width;

            //表示更新を行う
            if ( this.CommandSizeChange?.CanExecute( null ) == true )
            {
                this.CommandSizeChange?.Execute( null );
            }

            // UpdateDisplay recomputes the bias slider range from the new height and redraws
            // _prevData into the new bitmap.
            this.UpdateDisplay();
        }

        /// <summary>
        /// データを設定する。
        /// 今はTimeDomainだけ
        /// </summary>
        /// <param name="dataList"></param>
        private void SetData( List<ChartData> dataList )
        {
            //graphの初期化
            using ( var context = this._bmp.GetBitmapContext() )
            {
                var bmp = context.WriteableBitmap;

                // The grid is repainted before the empty check, so an empty list leaves a blank
                // grid.
                BmpInitialize( bmp );
            }

            // Null or empty input resets _prevData to an empty list, so later redraws draw
            // nothing, and drops the queued points. It returns before the source swap, so after a
            // resize with no data the older bitmap stays on screen.
            if ( dataList == null || dataList.Count <= 0 )
            {
                this._prevData = new List<ChartData>();

                //キューもクリアする
                this._addedPointQueue?.Clear();

                return;
            }

            //画像変更
            if ( this.imageBMP.Source != this._bmp )
            {
                // After a resize _bmp is a new bitmap. From this swap on, BitmapWidth and
                // BitmapHeight report its size.
                this.imageBMP.Source = this._bmp;
            }

            // FFT mode still passes the batch to SetDataWave without drawing, so the point queue,
            // trigger state and skip counter keep advancing. It then draws the ViewModel's FFT
            // list instead of dataList.
            if ( this.ViewModel.FFTMode == true )
            {
                this.SetDataWave( dataList, false );
                this.SetDataBeforeType( this.ViewModel.ChartDataListFFT );
            }
            else if ( this.ViewModel.IsOscillatorWave == true )
            {
                // Oscillator mode empties the point queue, so a switch back to wave mode starts
                // with an empty trace, and draws the ViewModel's oscillator list.
                this._addedPointQueue.Clear();
                this.SetDataBeforeType( this.ViewModel.ChartDataOscillator );
            }
            else
            {
                //念のため
                this.ViewModel.ChartDataOscillator.Clear();

                // Wave mode draws the queue. In every branch dataList then becomes _prevData, the
                // source for maxData on the next call and the list UpdateDisplay redraws.
                this.SetDataWave( dataList, isDraw: true ); //データ記録しているのでissue50に影響はない
            }

            //波を想定したら、前のデータは消したくない

            this._prevData = dataList;
        }

        /// <summary>
        /// 描画されたキューの最大数
        /// </summary>
        private int _maxDisplayQueueCount => this._dictMaxQueueCountToInputTime[this._activeInputTime];

        private Queue<ChartData> _displayQueue = new Queue<ChartData>();
        private Queue<ChartData> _queueDatas = new Queue<ChartData>();

        /// <summary>
        /// Rebuilt by each SetDataBeforeType call with the start point of every segment drawn.
        /// </summary>
        private List<Point> _drawedPointList = new List<Point>();

        /// <summary>
        /// 描画されたポイントのキュー。
        /// 何回も描画するとこんがらがるので、キューでデータ管理する
        /// </summary>
        private Queue<KeyValuePair<Point, ChartData>> _addedPointQueue = new Queue<KeyValuePair<Point, ChartData>>();

        /// <summary>
        /// 現在の入力時間に対する表示キューの最大数
        /// </summary>
        private Dictionary<float, int> _dictMaxQueueCountToInputTime = new Dictionary<float, int>
        {
            [ 0f ] = 1000,   //1000
            [ 0.04f ] = 1000, //1000
            [ 0.20f ] = 1000, //800
            [ 1f ] = 1000,    //1000
            [ 5f ] = 8500,    //8000 4秒
            [ 25f ] = 4500,   //8000 4秒の5倍
            [ 125f ] = 5800,  //8000 100秒
            [ 825f ] = 1800,  //960
        };

        /// <summary>
        /// 現在の入力時間に対するスキップ数
        /// </summary>
        private Dictionary<float, int> _dictSkipQueueCountToInputTime = new Dictionary<float, int>
        {
            [ 0.00f ] = 01,    //1 量が多すぎるので、飛ばさない
            [ 0.04f ] = 01,    //1 量が多すぎるので、飛ばさない
            [ 0.20f ] = 04,    //1 量が多すぎるので、飛ばす
            [ 1f ] = 45,       //11 量が多すぎるので、飛ばす 2000/48 * 200
            [ 5f ] = 28,       //28 量が多すぎるので、飛ばす 8000/48 * 200
            [ 25f ] = 287,     //38 量が多すぎるので、飛ばす 60000/48 * 200
            [ 125f ] = 1100,   //1042 量が多すぎるので、飛ばす 48000/48 * 3200
            [ 825f ] = 25000,  //500 量が多すぎるので、飛ばす 48000/48 * 25000
        };


        /// <summary>
        /// キューの最大数に達したかどうか
        /// パルスは表示時間は関係ない
        /// </summary>
        private bool IsInputDataMax()
        {
            //キューの最大数に達したかどうか
            return this._addedPointQueue?.Count >= this._maxDisplayQueueCount;
        }

        /// <summary>
        /// 入力時間時間からスキップするデータ数の取得
        /// </summary>
        private int SkipCountToInputTime
        {
            get
            {
                // 48000 divided by the ViewModel's BufferSize; with BufferSize 4800 this is 10.
                double maxDataCount = (double)48000 / (double)this.ViewModel.BufferSize;

                // Divides the table entry for _activeInputTime by that count and truncates: with a
                // count of 10, key 1 gives 45 / 10 = 4.5, so 4, and key 0.04 gives 0, so nothing
                // is skipped. _activeInputTime must equal a key of this table exactly as a float,
                // or the lookup throws KeyNotFoundException. _maxDisplayQueueCount reads the cap
                // table the same way.
                return (int)( this._dictSkipQueueCountToInputTime[ this._activeInputTime ] / maxDataCount );
            }
        }

        //仮のwav実装。遅くて使い物にならない
        private void SetDataWave( List<ChartData> dataList, bool isDraw = true )
        {
            //graphの初期化
            using ( var context = this._bmp.GetBitmapContext() )
            {
                var bmp = context.WriteableBitmap;

                // Adds the newest batch to _addedPointQueue. Then, if isDraw is true, it draws the
                // whole queue from oldest at left to newest at right, with cursors and difference
                // read-outs.
                BmpInitialize( bmp );

                var displayDataList = dataList;

                ChartData maxData = null;

                //最大値の取得
                if ( this.AutoYRatioEnable == true && DisableYBias == true && this._prevData != null && this._prevData.Count > 0 )
                {
                    // Auto-fit takes its peak from _prevData, the list of the previous call, so
                    // scaling follows one batch behind the data being added.
                    maxData = this._prevData.OrderByDescending( o => o.Point.Y ).FirstOrDefault();
                }

                //線を管理する:0,1から
                this._posInfoLeft.ClickedPosX = null;
                // Cursor values are cleared each frame. DrawHLine draws a vertical cursor only if
                // a drawn segment crossing it sets ClickedPosX again below.
                this._posInfoRight.ClickedPosX = null;

                //FFTモードフラグ
                this._posInfoLeft.IsFFT = false;
                // Marks cursor values as time-domain, which selects the time formula in DrawHLine
                // and the bias formula in DrawVLine.
                this._posInfoRight.IsFFT = false;

                //新しいデータが発生したときの時間が保持される
                var latestDatetime = dataList.Count <= 0 ? DateTime.MinValue :
                                     dataList.OrderByDescending( ord => ord.CreatedDatetime ).First().CreatedDatetime;

                //最新データを持っておく
                this._activeInputTime = dataList.Count <= 0 ? 0f :
                                        (float)dataList.Last().InputTime;

                //最大数を超えていたらキューを放出する
                if ( this._addedPointQueue.Count > this._maxDisplayQueueCount )
                {
                    //古いデータは削除する
                    this._addedPointQueue.Dequeue();
                }

                // Before this, _activeInputTime is taken from the batch's last item and picks the
                // cap and skip entries. One old point is dropped if the queue is over the cap, and
                // only one leaves per call there, so after a switch to a smaller cap the queue
                // shrinks by one per batch. prevPointX holds the truncated X of the last kept
                // point.
                int? prevPointX = null;

                // Only a batch with a newer timestamp is queued. Redraws of the same _prevData
                // from resizing, ratio changes or clicks skip this block and just repaint, so
                // points are not queued twice.
                if ( latestDatetime != this._prevLatestDataDate )
                {
                    //記録したデータを格納する

                    this._prevLatestDataDate = latestDatetime;

                    //最新のデータを取得して、書き込みキューに入れる

                    var lastData = displayDataList.Where( w => w.CreatedDatetime == latestDatetime ).ToList();

                    for ( int i = 0; i < lastData.Count; i++ )
                    {
                        // _skipCount persists across batches; it keeps one point, then skips the
                        // next SkipCountToInputTime points. With a skip count of 4 and a counter
                        // of 0, batch items 0 to 3 are skipped, 4 is kept, 5 to 8 are skipped, and
                        // 9 is kept.
                        if ( this._skipCount < this.SkipCountToInputTime )
                        {
                            this._skipCount++;
                            continue;
                        }
                        else
                        {
                            this._skipCount = 0;
                        }

                        var data = lastData[ i ];

                        if ( data.CreatedDatetime != latestDatetime )
                        {
                            continue;
                        }

                        //追加で取ったものはまとめて更新するようにする
                        //キューに入れておき、then系で描画する
                        var curPos = this.CreateWPointWave( i, data.Point.Y, maxData?.Point.Y );

                        //排除
                        if ( prevPointX != null && curPos.X == prevPointX )
                        {
                            // A point is dropped when its X equals the truncated X of the previous
                            // kept point. X here is batch index × BitmapWidth / cap, so with a cap
                            // of 1000 on a 939-wide bitmap, index 0 gives 0 and index 1 gives
                            // 0.939, which counts as different.
                            continue;
                        }

                        prevPointX = (int)curPos.X;

                        //新しく出力したデータのみトリガーの判定を行う
                        if ( this.ViewModel.IsEnableTrigger == true )
                        {
                            // A triggered point that arrives while no capture runs clears the
                            // queue and starts a capture. During a capture, a triggered point that
                            // comes when the queue is already full ends it. Triggered points are
                            // enqueued in both cases.
                            if ( data.IsTriggered == true )
                            {
                                if ( this._isTriggerInputing == true )
                                {
                                    if ( this.IsInputDataMax() == true )
                                    {
                                        this._isTriggerInputing = false;
                                    }
                                }
                                else
                                {
                                    // Whether the queue is full or not, a new capture throws away
                                    // what was collected and starts at this point.
                                    if ( this.IsInputDataMax() == true )
                                    {
                                        this._addedPointQueue.Clear();
                                        this._isTriggerInputing = true;
                                    }
                                    else
                                    {
                                        this._addedPointQueue.Clear();
                                        this._isTriggerInputing = true;
                                    }
                                }
                            }
                            else
                            {
                                //書き込みフラグがオフかつデータが最大数を超えていなければ取り込まない
                                if ( !( this._isTriggerInputing == true || this.IsInputDataMax() == true ) )
                                {
                                    // Untriggered points are dropped unless a capture is running
                                    // or the queue is full; once it is full, new points keep
                                    // rolling in and old ones drop off. With triggering off, every
                                    // point that survives skipping and the X check is queued.
                                    continue;
                                }
                            }
                        }

                        //キューにデータを詰める
                        this._addedPointQueue.Enqueue( new KeyValuePair<Point, ChartData>( curPos, data ) );

                        //最大数を超えていたらデータを捨てる
                        if ( this._addedPointQueue?.Count > this._maxDisplayQueueCount )
                        {
                            // Keeps the queue at no more than the cap after each add.
                            this._addedPointQueue.Dequeue();
                        }
                    }
                }

                if ( isDraw == false )
                {
                    // The queue update above also serves FFT mode, which only needs the queue kept
                    // current.
                    return;
                }

                //加算した座標は更新を行う
                Point? prevPoint = null;

                // Copied to a list so entries can be read by index and the previous one looked up.
                var addList = this._addedPointQueue.ToList();

                for ( int i = 0; i < addList.Count; i++ )
                {
                    //限界までためていったら
                    //1なので一つ前の位置を取得と、0(limit)で0を取得
                    var prepre = new Point( 0, 0 );

                    //後ろから書いていく
                    var prerePos = this.UpdateWPointWave( i == 0 ? i : i - 1, prepre, maxData?.Point.Y );
                    //1フレーム目は描画しない（すでに描画しているため）

                    prevPoint = prevPoint != null ? (Point)prevPoint : prerePos;

                    // data1 is the previous entry's data, or the same entry for the first, and is
                    // the value a cursor on this segment reports. At the first entry prevPoint is
                    // seeded with a zero-value point at the first X; later entries reuse the last
                    // curpos.
                    var data1 = i == 0 ? addList[ i ].Value : addList[ i - 1 ].Value;
                    var qPoint = addList[ i ].Key;
                    var chartData = addList[ i ].Value;
                    // X comes from the queue position, not the X stored with the point: i / (cap −
                    // 1) × XRatio × BitmapWidth, minus the start offset. With cap 1000, width 939,
                    // XRatio 1 and XStartPosition 0, entry 500 is at about 470 and entry 999 at
                    // 939.
                    var curpos = this.UpdateWPointWave( i, qPoint, maxData?.Point.Y );

                    var x1 = (int)prevPoint?.X;
                    var y1 = (int)prevPoint?.Y;
                    var x2 = (int)curpos.X;
                    var y2 = (int)curpos.Y;

                    //変化のないポイントはスキップ
                    //最初のフレームはデータを持っておくだけ
                    if ( x1 == 0 && x1 == x2 )
                    {
                        // A segment that starts and ends at X 0, normally the first entry when
                        // XStartPosition is 0, only seeds prevPoint.
                        prevPoint = curpos;
                        continue;
                    }

                    //左線越えたら左線に反映
                    if ( x1 <= this._posInfoLeft.LinedX && this._posInfoLeft.LinedX <= x2 )
                    {
                        //差分を書き込む
                        this._posInfoLeft.SetLinedValueWave( x1, x2, data1, chartData, this._activeInputTime );
                    }

                    // A cursor is updated when LinedX lies within the segment's X span. A hidden
                    // cursor has LinedX null, so the lifted comparison is false and nothing is
                    // stored. When several segments cover the same X, the last one's values
                    // remain. The left cursor is checked the same way just above.
                    if ( x1 <= this._posInfoRight.LinedX && this._posInfoRight.LinedX <= x2 )
                    {
                        //差分を書き込む
                        this._posInfoRight.SetLinedValueWave( x1, x2, data1, chartData, this._activeInputTime );
                    }


                    //点だと見づらいので線で描画する
                    context.WriteableBitmap.DrawLine( x1, y1, x2, y2, Colors.Aqua );

                    // Flat segments get a second line one row above, making them two rows thick.
                    if ( y1 == y2 )
                    {
                        //横線の場合、縦ブレさせると見やすくなる。また、データの値的にも自然
                        context.WriteableBitmap.DrawLine( x1, y1 - 1, x2, y2 - 1, Colors.Aqua );
                    }

                    prevPoint = curpos;
                }

                //縦横の線を描画，更新する
                this.DrawHLine( this._posInfoLeft, bmp );
                // Cursor lines are painted over the trace. DrawHLine needs ClickedPosX from this
                // frame, while DrawVLine depends only on the horizontal cursor's fraction.
                this.DrawHLine( this._posInfoRight, bmp );

                this.DrawVLine( this._posInfoLeft, bmp );
                this.DrawVLine( this._posInfoRight, bmp );

                if ( this.IsDisplayHLineDiff )
                {
                    this.HLineDiffVisible = true;

                    //X、Yの差分を表示する
                    this.HLineDiffX = Math.Abs( this._posInfoRight.DisplayX - this._posInfoLeft.DisplayX );
                    // Uses the DisplayX and DisplayY last stored by SetHLineText, which may date
                    // from an earlier frame. For example, right at 3.5, 200 and left at 1.25, 250
                    // give an X difference of 2.25 and a Y difference of −50.
                    this.HLineDiffY = this._posInfoRight.DisplayY - this._posInfoLeft.DisplayY;
                }
                else
                {
                    this.HLineDiffVisible = false;
                }

                if ( this.IsDisplayVLineDiff )
                {
                    this.VLineDiffVisible = true;

                    //X、Yの差分を表示する
                    this.VLineDiffY = Math.Abs( this._posInfoRight.VLineY - this._posInfoLeft.VLineY );
                }
                else
                {
                    this.VLineDiffVisible = false;
                }
            }
        }

        /// <summary>
        /// データを設定する。
        /// FFTはデータ数を変える
        /// </summary>
        /// <param name="dataList"></param>
        private void SetDataBeforeType( List<ChartData> dataList )
        {
            //graphの初期化
            using ( var context = this._bmp.GetBitmapContext() )
            {
                var bmp = context.WriteableBitmap;

                BmpInitialize( bmp );

                // Items after XStartPosition, limited to Count × XRatio. With 1024 items, start
                // 100 and XRatio 0.5, items 100 to 611 are kept; with XRatio 1 the same start
                // yields 924 items, since Take stops at the end.
                var displayDataList = dataList?.Skip( XStartPosition ).Take( (int)( dataList.Count * XRatio ) ).ToList();

                ChartData maxData = null;

                //最大値の取得
                if ( this.AutoYRatioEnable == true && DisableYBias == true && this._prevData != null && this._prevData.Count > 0 )
                {
                    // Here the peak comes from the full current list, not just the shown part,
                    // although a non-empty _prevData is still required.
                    maxData = dataList.OrderByDescending( o => o.Point.Y ).FirstOrDefault();
                }

                //開始位置の調整
                var firstValue = displayDataList.FirstOrDefault();
                // startPos begins at the first item, so the first pass has x1 equal to x2 and
                // draws nothing.
                var startPos = this.CreateWPoint( 0 , firstValue , maxData );

                //描いた座標一覧
                this._drawedPointList = new List<Point>();

                //線を管理する:0,1から
                this._posInfoLeft.ClickedPosX = null;
                this._posInfoRight.ClickedPosX = null;

                //FFTモードフラグ
                this._posInfoLeft.IsFFT = firstValue != null ? firstValue.IsFFT : false;
                // FFT flag copied from the first item, false for an empty list.
                this._posInfoRight.IsFFT = firstValue != null ? firstValue.IsFFT : false;

                for ( int i = 0; i < displayDataList.Count; i++ )
                {
                    var data = displayDataList[ i ];
                    var prePos = startPos; //1つ前の座標
                    var curPos = this.CreateWPoint( i, data, maxData );

                    var x1 = (int)prePos.X;
                    var y1 = (int)prePos.Y;
                    var x2 = (int)curPos.X;
                    var y2 = (int)curPos.Y;

                    // Items landing on the same X are skipped without moving startPos, so the next
                    // segment starts from the last X actually drawn.
                    if ( x1 == x2 )
                    {
                        //同じ場所へ線を引こうとするとFFTの折返しで処理が続かなくなる
                        continue;
                    }
                    else
                    {
                        //線を管理する
                        //座標を横線に見立てて、管理する

                        //左線越えたら左線に反映
                        if ( x1 <= this._posInfoLeft.LinedX && this._posInfoLeft.LinedX <= x2 )
                        {
                            //差分を書き込む
                            this._posInfoLeft.SetLinedValue( x1, x2, i, displayDataList );
                        }

                        // SetLinedValue stores the segment's midpoint X with the value and
                        // InputTime of the item before index i.
                        if ( x1 <= this._posInfoRight.LinedX && this._posInfoRight.LinedX <= x2 )
                        {
                            //差分を書き込む
                            this._posInfoRight.SetLinedValue( x1, x2, i, displayDataList );
                        }

                        //点だと見づらいので線で描画する
                        context.WriteableBitmap.DrawLine( x1, y1, x2, y2, Colors.Aqua );

                        startPos = curPos;
                        this._drawedPointList.Add( prePos );
                    }
                }

                //縦横の線を描画，更新する
                this.DrawHLine( this._posInfoLeft, bmp );
                // Cursor lines and difference read-outs follow the same steps as at the end of
                // SetDataWave.
                this.DrawHLine( this._posInfoRight, bmp );

                this.DrawVLine( this._posInfoLeft, bmp );
                this.DrawVLine( this._posInfoRight, bmp );

                if ( this.IsDisplayHLineDiff )
                {
                    this.HLineDiffVisible = true;

                    //X、Yの差分を表示する
                    this.HLineDiffX = Math.Abs( this._posInfoRight.DisplayX - this._posInfoLeft.DisplayX );
                    this.HLineDiffY = this._posInfoRight.DisplayY - this._posInfoLeft.DisplayY;
                }
                else
                {
                    this.HLineDiffVisible = false;
                }


                if ( this.IsDisplayVLineDiff )
                {
                    this.VLineDiffVisible = true;

                    //X、Yの差分を表示する
                    this.VLineDiffY = Math.Abs( this._posInfoRight.VLineY - this._posInfoLeft.VLineY );
                }
                else
                {
                    this.VLineDiffVisible = false;
                }
            }
        }

        /// <summary>
        /// 垂直線の描画
        /// </summary>
        private void DrawVLine( PositionInfo info, WriteableBitmap bmp )
        {
            // Paints the horizontal cursor of info as three dotted rows across the width at LinedY
            // − 1, LinedY and LinedY + 1, then places its label and sets its value text. A
            // fraction of 0 or less, as after a clear, hides it.
            if ( info.LinedYPer <= 0 )
            {
                return;
            }
            //水平線
            if ( info.LinedY != null )
            {
                //標準で1920x974の場合は、右側部分をよく見ると974行目まで書き込んである
                var lineY = (int)(info.LinedY ?? 0);
                // The line spans the displayed bitmap's width; LinedY comes from the same fraction
                // times the displayed height.
                var width = this.BitmapWidth;

                //点線
                bmp.DrawLineDotted( 0, lineY , (int)width, lineY , 11, 22, info.LineColorH );
                bmp.DrawLineDotted( 0, lineY + 1 , (int)width, lineY + 1, 11, 22, info.LineColorH );
                bmp.DrawLineDotted( 0, lineY - 1 , (int)width, lineY - 1, 11, 22, info.LineColorH );

                // The label position is in canvas units: the same fraction times canvasImage's
                // height, not the bitmap's. With height 472 and fraction 0.95 that is 448.4, less
                // than 35 from the bottom, so it moves up to 413.4 and is passed as 413.
                var visiblePos = this.canvasImage.ActualHeight * info.LinedYPer;
                double hetairiConst = 35;

                if ( this.canvasImage.ActualHeight - visiblePos < hetairiConst )// コントロールパネルに被らない位置で修正する
                {
                    visiblePos -= hetairiConst;
                }

                info.CallSetVLinePos( (int)visiblePos ); //表示用に修正してから座標を設定する；

                //値の取得
                if ( info.IsFFT == true )
                {
                    // For FFT data the value is read linearly between YChartMax at the top and
                    // YChartMin at the bottom: with 0 and −120 and a fraction of 0.25 it gives
                    // −30.
                    int yPos = (int)(this.YChartMax - ( this.YChartMax - this.YChartMin ) * info.LinedYPer );

                    info.SetVLineText( yPos );
                }
                else
                {
                    var height = this.BitmapHeight;
                    var showY = height * info.LinedYPer;

                    var offset = this.GetYBias();
                    var ratio = this.YRatio;

                    // Reverses the mapping in CreateWPoint and UpdateWPointWave, without the
                    // auto-fit factor. With height 944, bias 472, fraction 0.25 and YRatio 1: (944
                    // − 472 − 236) / 1 = 236, truncated to an int.
                    int yPos = (int)((height - offset - showY) / ratio);

                    //テキストを書き換える
                    info.SetVLineText( yPos );
                }
            }
        }

        /// <summary>
        /// True when the left horizontal cursor would be drawn, using the same two checks as
        /// DrawVLine. OnVLineTextLeftPropertyChanged uses it to publish NaN for a hidden cursor.
        /// </summary>
        public bool VisibleVLineLeft
        {
            get
            {
                var info = this._posInfoLeft;

                // A tiny fraction can still hide the line: 0.0005 × 944 truncates to 0, so LinedY
                // is null.
                if ( info.LinedYPer <= 0 )
                {
                    return false;
                }

                //水平線
                if ( info.LinedY != null )
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 水平線の描画
        /// </summary>
        private void DrawHLine( PositionInfo info, WriteableBitmap bmp )
        {
            // Paints the vertical cursor of info as two dotted columns at LinedX and LinedX + 1,
            // then sets its "x, y" label. It draws only when the fraction is positive and a
            // segment crossing LinedX set ClickedPosX during this frame.
            if ( info.LinedXPer <= 0 )
            {
                return;
            }

            //水平線
            //垂直線の描画
            if ( info.ClickedPosX != null )
            {
                if ( info.LinedX != null )
                {
                    //クリック時のX位置はX値で管理して、変更に対応する
                    var dataSinceX = (float)( this.XStartPosition ) / (float)( this.InputSampleMax ); //描画済みデータとサンプルデータの割合
                    // dataSinceX is the share of samples hidden by XStartPosition; posRateOfX is
                    // the cursor segment's midpoint as a share of the bitmap width.
                    var posRateOfX = info.LinedGraphPos.X / this.BitmapWidth;

                    double time;

                    // In time mode, ClickedPosX (in wave mode the batch's input time) is scaled by
                    // both shares: with input time 5, no start offset, midpoint 469.5 of 939 and
                    // XRatio 1, the result is 5 × 0 + 5 × 0.5 = 2.5. FFT data use XStartPosition
                    // plus midpoint / XRatio instead: start 100, midpoint 200 and XRatio 2 give
                    // 200.
                    if ( info.IsFFT == false )
                    {
                        //●0～48000Hzから間引き倍率分を大きくして実施する。

                        //クリック時と割合が変わっている場合
                        //間引きした状態で同じ割合のデータをクリックした時にずれてしまう
                        time =
                            ( info.ClickedPosX.GetValueOrDefault() * dataSinceX ) + //データ内での割合(%)
                            ( info.ClickedPosX.GetValueOrDefault() * ( posRateOfX / this.XRatio ) ) ;//表示領域での割合(%)
                    }
                    else
                    {
                        //FFTのみ事情が違うので、
                        time =
                            ( this.XStartPosition +
                            ( info.LinedGraphPos.X / this.XRatio ) );
                    }

                    var height = this.BitmapHeight;

                    //標準で1920x974の場合は、右側部分をよく見ると974行目まで書き込んである
                    //縦線
                    bmp.DrawLineDotted( info.LinedX.Value, 0, info.LinedX.Value, (int)height , 10, 22, info.LineColorV );
                    // The column pair is drawn over the displayed bitmap's full height.
                    bmp.DrawLineDotted( info.LinedX.Value + 1 , 0, info.LinedX.Value + 1 , (int)height , 10, 22, info.LineColorV );

                    //時間は四捨五入して数字が見やすいようにして大きくする
                    var stX = Math.Round( time, 3 );
                    var stY = Math.Round( info.LinedGraphPos.Y, 3 );
                    // Both values are rounded to three places, and SetHLineText keeps them as
                    // DisplayX and DisplayY for the difference read-out. The Y part is the sample
                    // value stored in LinedGraphPos, not a pixel row.
                    info.SetHLineText( stX, stY );

                    //マウスポインタの位置も調整する
                    //FFTのとき、0～48000Hzが間引きで途中で終了している
                    int linedXpos = (int)( this.canvasImage.ActualWidth * info.LinedXPer );

                    // The label X is in canvas units; within 120 of the right edge it moves 120
                    // left. With width 939 and fraction 0.9, 845 + 120 exceeds 939, so the label
                    // goes to 725.
                    int visibleRefX = 120;

                    if ( ( linedXpos + visibleRefX) > this.canvasImage.ActualWidth )
                    {
                        linedXpos -= visibleRefX;
                    }

                    info.CallSetHLinePos.Invoke( linedXpos ); //表示用に修正してから座標を設定する；
                }
            }
        }

        /// <summary>
        /// Trigger capture flag, kept across calls. It is set when a triggered point starts a
        /// capture and cleared when a triggered point arrives with the queue full.
        /// </summary>
        private bool _isTriggerInputing = false;

        /// <summary>
        /// Skip counter, kept across batches so thinning continues across batch boundaries.
        /// </summary>
        private int _skipCount = 0;


        /// <summary>
        /// mathNetで実装したときの
        /// </summary>
        /// <param name="idx">配列のindex</param>
        /// <param name="pointY"></param>
        /// <returns></returns>
        private Point UpdateWPointWave( int idx, Point preWp, int? maxDataY, int dataCount = -1 )
        {
            // Turns a queued point into pixels at draw time. X comes from the queue index, spread
            // so index cap − 1 lands at XRatio × BitmapWidth, and is shifted left by the start
            // offset. Y is flipped as BitmapHeight − (Y × YRatio + bias): with preWp.Y 100, YRatio
            // 2, bias 472 and height 944, the row is 272.
            var bmp_h = this.BitmapHeight;

            var yRatio = this.YRatio;
            var yBias = this.GetYBias();

            // preWp comes from CreateWPointWave, whose Y already carries the auto ratio.
            var tmpYpos = preWp.Y;
                       
            // Start offset in pixels: XStartPosition / InputSampleMax of the width, multiplied by
            // XRatio below. Start 512 of 1024 with width 939 and XRatio 2 shifts everything 939
            // left.
            var inputTime = ( (double)this.XStartPosition / (double)this.InputSampleMax ) * this.BitmapWidth;
            var xRatioPer = this.XRatio;

            var xRatio = (double)( idx ) / (double)(this._maxDisplayQueueCount - 1) * xRatioPer * this.BitmapWidth;

            var returnPoint = new Point( xRatio - ( inputTime * xRatioPer ) , bmp_h - ( tmpYpos * yRatio + yBias ) );

            return returnPoint;
        }

        /// <summary>
        /// mathNetで実装したときの
        /// </summary>
        /// <param name="idx">配列のindex</param>
        /// <param name="pointY"></param>
        /// <returns></returns>
        private Point CreateWPointWave( int idx, int? pointY, int? maxDataY, int dataCount = -1 )
        {
            // Builds the point stored in the queue: X = index × BitmapWidth / cap, and Y = the
            // sample value times the auto-fit factor, not flipped and without YRatio or bias.
            // Later YRatio or bias changes therefore apply to points already queued, while the
            // auto-fit factor stays as it was at queue time.
            var bmp_h = this.BitmapHeight;

            //YVALUE,minで最大値と最小値を取得しておく
            //トリガーの価等を認識しとく。
            //X以下0のときはトリガをOFFにする
            //inputFrameRate

            var ratio = 1.0;

            //最大値の探索  LawDataの最大値として、
            //フレームの遷移があるので、データの値を整理したほうがよい
            if ( this.AutoYRatioEnable == true && DisableYBias == true && maxDataY != null )
            {
                // A peak of 0 is treated as 1 to avoid dividing by zero. The factor is 90% of the
                // height over the peak: height 944 and peak 2000 give 0.4248, so a sample of 1000
                // is stored as 424.
                if ( maxDataY == 0 )
                {
                    maxDataY = 1;
                }

                //最大値で倍率を調整する
                ratio = bmp_h / (int)maxDataY * 0.9;
            }

            // Fixed gain, offset and stretch, so the stored point keeps the plain scaled value.
            var yRatio = 1;
            var yBias = 0;

            var tmpYpos = 0;

            if ( pointY != null )
            {
                // A missing value stays 0.
                tmpYpos = (int)( pointY * ratio );
            }

            var inputTime = 0;

            var xRatioPer = 1;

            var xRatio = idx * xRatioPer * this.BitmapWidth / this._maxDisplayQueueCount;

            var returnPoint = new Point(xRatio - ( inputTime * xRatioPer ), tmpYpos * yRatio + yBias );

            return returnPoint;
        }


        /// <summary>
        /// Yの倍率、yBiasを考慮したポイントの作成
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="yNum"></param>
        /// <returns></returns>
        private Point CreateWPoint( int idx, ChartData point, ChartData maxData )
        {
            // Maps a list item straight to pixels. X = index × (BitmapWidth / InputSampleMax) ×
            // XRatio, where index counts from the first shown item; with width 939, InputSampleMax
            // 1024, XRatio 2 and index 10, X is about 18.3. Y = BitmapHeight − (value × auto-fit ×
            // YRatio + bias); value 100 with height 944, bias 472 and no auto-fit gives Y 372.
            var bmp_h = this.BitmapHeight;

            //YVALUE,minで最大値と最小値を取得しておく
            //トリガーの価等を認識しとく。
            //X以下0のときはトリガをOFFにする
            //inputFrameRate

            var ratio = 1.0;

            //最大値の探索  LawDataの最大値として、
            //フレームの遷移があるので、データの値を整理したほうがよい
            if ( this.AutoYRatioEnable == true && DisableYBias == true && maxData != null )
            {
                var maxY = maxData.Point.Y;

                // A peak of 0 is treated as 1 so the auto-fit divide stays finite; the factor is
                // 90% of the height over the peak.
                if ( maxY == 0 )
                {
                    maxY = 1;
                }

                //最大値で倍率を調整する
                ratio = bmp_h / maxY * 0.9;
            }

            var xRatioPer = this.XRatio;

            var xRatio = (float)( (float)this.BitmapWidth / this.InputSampleMax );

            var yRatioPer = this.YRatio;
            var yBias = this.GetYBias();

            var tmpYpos = 0;

            if ( point != null )
            {
                // A null item, such as FirstOrDefault on an empty list, gives value 0, a point on
                // the zero line.
                tmpYpos = (int)( point.Point.Y * ratio );
            }

            var pos = new Point((float)( idx ) * xRatio * xRatioPer, bmp_h - ( tmpYpos * yRatioPer + yBias ) );

            return pos;
        }


        /// <summary>
        /// Redraw entry point used after property changes, resizes and clicks. It recomputes the
        /// bias slider range first, since that can clamp YBiasPer, then redraws _prevData.
        /// </summary>
        private void UpdateDisplay()
        {
            //最大値は倍率を調整しておく
            this.YBiasLimit = this.YBiasRange;
            // _prevData may be null before any data, which SetData treats as empty.
            this.SetData( _prevData );
        }

        private double GetYBias()
        {
            // Height of the zero line above the bottom: half the displayed bitmap's height, plus
            // that half times YBiasPer. With height 944, YBiasPer 0 gives 472 and 0.5 gives 708;
            // DisableYBias gives 0.
            double height = this.BitmapHeight / 2;
            double offset = height + height * this.YBiasPer;

            if (this.DisableYBias == true)
            {
                offset = 0;
            }
            return offset;
        }

        /// <summary>
        /// Last list passed to SetData, used to redraw and, for wave data, to find the auto-fit
        /// peak.
        /// </summary>
        private List<ChartData> _prevData = null;

        /// <summary>
        /// Size of the bitmap imageBMP currently shows; after a resize this differs from _bmp until
        /// SetData swaps the source.
        /// </summary>
        private double BitmapWidth
        {
            get
            {
                if ( imageBMP == null )
                {
                    return 0;
                }

                return imageBMP.Source.Width;
            }
        }

        private double BitmapHeight
        {
            get
            {
                if ( imageBMP == null || imageBMP.Source == null )
                {
                    return 0;
                }

                return imageBMP.Source.Height;
            }
        }

        /// <summary>
        /// True when both vertical cursor labels hold text. Here labels are emptied by
        /// ClearHLineLeft and ClearHLineRight, so a label from an earlier frame still counts.
        /// </summary>
        private bool IsDisplayHLineDiff
        {
            get
            {
                if ( string.IsNullOrEmpty( this.HLineTextXLeft ) || string.IsNullOrEmpty( this.HLineTextXRight ) )
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same rule for the horizontal cursor labels.
        /// </summary>
        private bool IsDisplayVLineDiff
        {
            get
            {
                if ( string.IsNullOrEmpty( this.VLineTextLeft ) || string.IsNullOrEmpty( this.VLineTextRight ) )
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 左横線の座標管理クラス
        /// </summary>
        private PositionInfo _posInfoLeft;


        /// <summary>
        /// 右横線の座標管理クラス
        /// </summary>
        private PositionInfo _posInfoRight;

        /// <summary>
        /// 左右横線の管理クラス
        /// </summary>
        private class PositionInfo
        {
            /// <summary>
            /// The V colors paint the columns drawn by DrawHLine and the H colors paint the rows
            /// drawn by DrawVLine: red and magenta for the left button, yellow and light green for
            /// the right.
            /// </summary>
            public static readonly Color LineColorVLeft = Colors.Red;
            public static readonly Color LineColorVRight = Colors.Yellow;
            public static readonly Color LineColorHLeft = Colors.Magenta;
            public static readonly Color LineColorHRight = Colors.LightGreen;

            /// <summary>
            /// Stores the callbacks that write the owning Chart's label properties and read its
            /// displayed bitmap size, so positions follow the current bitmap.
            /// </summary>
            public PositionInfo(
                Action<int> setHLinePos,
                Action<int> setVLinePos,
                Func<double> getBitmapWidth,
                Func<double> getBitmapHeight,
                Action<string> setHLineText,
                Action<string> setVLineText,
                Color lineColorV,
                Color lineColorH  )
            {
                this.CallSetHLinePos = setHLinePos;
                this.CallSetVLinePos = setVLinePos;
                this.CallGetBitmapWidth = getBitmapWidth;
                this.CallGetBitmapHeight = getBitmapHeight;
                this.CallSetHLineText = setHLineText;
                this.CallSetVLineText = setVLineText;

                //色の取得
                this.LineColorV = lineColorV;
                this.LineColorH = lineColorH;

            }

            //表示しているグラフに合う割合
            public double LinedXPer { set; get; }

            /// <summary>
            /// クリックした座標をX座標に変更する。
            /// クリックした位置には同じデータが複数存在するので、配列位置だけでは、スケール倍率を変更した場合対応できない問題を解決する。
            /// </summary>
            public double? ClickedPosX { get; set; }


            /// <summary>
            /// 取得した線の絶対位置
            /// </summary>
            public int? LinedX
            {
                // Absolute column: fraction × displayed width, truncated. Fraction 0.25 on a
                // 939-wide bitmap gives 234; a result of 0 or less gives null, which the draw
                // loops' comparisons treat as no cursor.
                get
                {
                    //0点は考慮しない
                    var num = (int)(this.LinedXPer * this.CallGetBitmapWidth());

                    if ( num <= 0 )
                    {
                        return null;
                    }

                    return num;
                }
            }

            /// <summary>
            /// 取得した線の絶対位置
            /// </summary>
            public int? LinedY
            {
                // Absolute row, computed the same way from the height; 0 or less gives null.
                get
                {
                    //0点は考慮しない
                    var num = (int)(this.LinedYPer * this.CallGetBitmapHeight());

                    if ( num <= 0 )
                    {
                        return null;
                    }

                    return num;
                }
            }

            //目盛線Y
            public double VLineY { get; private set; }

            /// <summary>
            /// Fraction of the image height from the top, set by a Ctrl-click and reset to 0 by a
            /// clear.
            /// </summary>
            public double LinedYPer { get; set; }

            public double? ClickedPosY { set; get; }


            //クリックした座標のグラフ上の描画位置(X軸:InputTime,Y軸:Value)
            public Point LinedGraphPos { get; set; }

            /// <summary>
            /// FFTのデータかどうか
            /// </summary>
            public bool IsFFT { get; set; }

            /// <summary>
            /// Color of this object's vertical columns, drawn by DrawHLine.
            /// </summary>
            public Color LineColorV { get; set; }

            /// <summary>
            /// Color of this object's horizontal rows, drawn by DrawVLine.
            /// </summary>
            public Color LineColorH { get; set; }

            //テキスト表示座標取得用
            public double DisplayX { get; private set; }
            /// <summary>
            /// Last X and Y passed to SetHLineText, read for the difference read-out.
            /// </summary>
            public double DisplayY { get; private set; }

            /// <summary>
            /// Writes the owning Chart's label X position.
            /// </summary>
            public Action<int> CallSetHLinePos { get; set; }
            /// <summary>
            /// Writes the owning Chart's label Y position.
            /// </summary>
            public Action<int> CallSetVLinePos { set; get; }

            public Func<double> CallGetBitmapWidth { get; set; }
            public Func<double> CallGetBitmapHeight { get; set; }
            public Action<string> CallSetHLineText { get; set; }

            public Action<string> CallSetVLineText { get; set; }

            /// <summary>
            /// Stores both values, then publishes them as "x, y" in default formatting, for example
            /// "2.5, 372".
            /// </summary>
            public void SetHLineText( double x, double y )
            {
                this.DisplayX = x;
                this.DisplayY = y;

                this.CallSetHLineText( $"{x}, {y}" );
            }

            public void SetVLineText( double y )
            {
                // N2 uses the current culture, with group separators and two decimals, so 236
                // becomes "236.00". The text goes out before VLineY changes, so a handler on the
                // text sees the old VLineY.
                this.CallSetVLineText( $"{y:N2}" );
                this.VLineY = y;
            }

            /// <summary>
            /// データセット
            /// </summary>
            /// <param name="x1"></param>
            /// <param name="x2"></param>
            /// <param name="idx"></param>
            /// <param name="displayDataList"></param>
            public void SetLinedValue( int x1, int x2, int idx, List<ChartData> displayDataList )
            {
                // The value comes from the item before idx, the segment's start; idx 0 uses
                // itself.
                var prevData = idx > 0 ? displayDataList[ idx - 1 ] : displayDataList[ idx ];

                var MidPointX = ( x1 + x2 ) / 2.0;

                this.LinedGraphPos = new Point( MidPointX, prevData.Point.Y );
                // ClickedPosX becomes that item's InputTime, which DrawHLine scales in time mode
                // and ignores for FFT data.
                this.ClickedPosX = prevData.InputTime;
            }

            public void SetLinedValueWave( int x1, int x2, ChartData y1Data, ChartData y2Data, double inputTime )
            {
                // Takes the Y of the earlier entry. ClickedPosX gets the batch's input time, the
                // same for every point in the frame.
                var MidPointX = (x1 + x2) / 2.0;
                var y = y1Data.Point.Y;

                this.LinedGraphPos = new Point(MidPointX, y);
                this.ClickedPosX = inputTime;
            }
        }

        public List<ChartData> Data
        {
            set
            {
                SetValue( DataProperty, value );
                // Setting through this setter redraws right away; bindings and SetValue skip the
                // wrapper and rely on OnDataChanged.
                SetData( value );
            }
            get => (List<ChartData>)GetValue( DataProperty );
        }

        /// <summary>
        /// 入力時間を参照して表示ポイント数を変える
        /// waveと周波数特性
        /// </summary>
        public float InputSampleMax
        {
            set => SetValue( InputSampleMaxProperty, value );
            get => (float)GetValue( InputSampleMaxProperty );
        }

        public double YRatio
        {
            set => SetValue( YRatioProperty, value );
            get => (double)GetValue( YRatioProperty );
        }
        public double XRatio
        {
            set => SetValue( XRatioProperty, value );
            get => (double)GetValue( XRatioProperty );
        }

        public int XStartPosition
        {
            set => SetValue( XStartPositionProperty, value );
            get => (int)GetValue( XStartPositionProperty );
        }

        public double YBiasPer
        {
            set => SetValue( YBiasProperty, value );
            get => (double)GetValue( YBiasProperty );
        }

        public bool AutoYRatioEnable
        {
            set => SetValue( AutoYRatioEnableProperty, value );
            get => (bool)GetValue( AutoYRatioEnableProperty );
        }

        public bool DisableYBias
        {
            set => SetValue( DisableYBiasProperty, value );
            get => (bool)GetValue( DisableYBiasProperty );
        }

        public double ActualBitmapHeight
        {
            set => SetValue( ActualBitmapHeightProperty, value );
            get => (double)GetValue( ActualBitmapHeightProperty );
        }
        public double ActualBitmapWidth
        {
            set => SetValue( ActualBitmapWidthProperty, value );
            get => (double)GetValue( ActualBitmapWidthProperty );
        }


        public string XUnit
        {
            set => SetValue( XUnitProperty, value );
            get => (string)GetValue( XUnitProperty );
        }

        public double YChartMax
        {
            set => SetValue( YChartMaxProperty, value );
            get => (double)GetValue( YChartMaxProperty );
        }
        public double YChartMin
        {
            set => SetValue( YChartMinProperty, value );
            get => (double)GetValue( YChartMinProperty );
        }

        public double YBiasMax
        {
            set => SetValue( YBiasMaxProperty, value );
            get => (double)GetValue( YBiasMaxProperty );
        }

        public double YBiasMin
        {
            set => SetValue( YBiasMinProperty, value );
            get => (double)GetValue( YBiasMinProperty );
        }

        public int YBiasRange
        {
            set => SetValue( YBiasRangeProperty, value );
            get => (int)GetValue( YBiasRangeProperty );
        }

        public int HLinePosXLeft
        {
            set => SetValue( HLinePosXProperty, value );
            get => (int)GetValue( HLinePosXProperty );
        }

        public string HLineTextXLeft
        {
            set => SetValue( HLineTextProperty, value );
            get => (string)GetValue( HLineTextProperty );
        }

        public int HLinePosXRight
        {
            set => SetValue( HLinePosXRightProperty, value );
            get => (int)GetValue( HLinePosXRightProperty );
        }

        public string HLineTextXRight
        {
            set => SetValue( HLineTextRightProperty, value );
            get => (string)GetValue( HLineTextRightProperty );
        }

        public int VLinePosYLeft
        {
            set => SetValue( VLinePosYLeftProperty, value );
            get => (int)GetValue( VLinePosYLeftProperty );
        }
        public int VLinePosYRight
        {
            set => SetValue( VLinePosYRightProperty, value );
            get => (int)GetValue( VLinePosYRightProperty );
        }

        public string VLineTextLeft
        {
            set => SetValue( VLineTextLeftProperty, value );
            get => (string)GetValue( VLineTextLeftProperty );
        }
        public double VLineValueYLeft
        {
            set => SetValue( VLineValueYLeftProperty, value );
            get => (double)GetValue( VLineValueYLeftProperty );
        }

        public string VLineTextRight
        {
            set => SetValue( VLineTextRightProperty, value );
            get => (string)GetValue( VLineTextRightProperty );
        }

        public double HLineDiffX
        {
            set => SetValue( HLineDiffXProperty, value );
            get => (double)GetValue( HLineDiffXProperty );
        }

        public double HLineDiffY
        {
            set => SetValue( HLineDiffYProperty, value );
            get => (double)GetValue( HLineDiffYProperty );
        }
        public bool HLineDiffVisible
        {
            set => SetValue( HLineDiffVisibleProperty, value );
            get => (bool)GetValue( HLineDiffVisibleProperty );
        }

        public double VLineDiffY
        {
            set => SetValue( VLineDiffYProperty, value );
            get => (double)GetValue( VLineDiffYProperty );
        }
        public bool VLineDiffVisible
        {
            set => SetValue( VLineDiffVisibleProperty, value );
            get => (bool)GetValue( VLineDiffVisibleProperty );
        }

        public ICommand CommandSizeChange
        {
            set => SetValue( CommandSizeChangeProperty, value );
            get => (ICommand)GetValue( CommandSizeChangeProperty );
        }

        public ChartViewModel ViewModel
        {
            set => SetValue( ViewModelProperty, value );
            get => (ChartViewModel)GetValue( ViewModelProperty );
        }

        //bitmap
        private WriteableBitmap _bmp;
        /// <summary>
        /// Initial bitmap size, used until the first SizeChanged replaces the bitmap.
        /// </summary>
        private const int _DefaultBmpWidth = 939;
        private const int _DefaultBmpHeight = 472;

        /// <summary>
        /// Grid line width used when BmpInitialize gets no thickness.
        /// </summary>
        private const int DefaultBackgroundThickness = 2;

        /// <summary>
        /// Timestamp of the last queued batch. Starting at MinValue means the first batch is queued
        /// unless its newest CreatedDatetime is also MinValue.
        /// </summary>
        private DateTime _prevLatestDataDate = DateTime.MinValue;

        /// <summary>
        /// Input time of the last wave batch and the key into both tables; starting at 0 matches a
        /// key in each.
        /// </summary>
        float _activeInputTime = 0;

        private static void OnDataChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {
            var control = obj as Chart;
            // Null is ignored, so the previous trace stays.
            if ( e.NewValue == null ) return;

            control.SetData( e.NewValue as List<ChartData> );
        }

        private static void OnInputTimePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (float)e.NewValue;

            // Writing the same value back raises no new change, since WPF calls a change callback
            // only when the value differs.
            control.InputSampleMax = newValue;

            // Redraws with the new sample count.
            control.UpdateDisplay();
        }

        private static void OnYRatioPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            // This and the next two callbacks redraw with the new scale or offset.
            control.UpdateDisplay();
        }
        private static void OnXRatioPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            control.UpdateDisplay();
        }

        private static void OnXStartPositionPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            control.UpdateDisplay();
        }

        private static void OnYBiasPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;

            control.YBiasPer = newValue;
            // Redraws; the YBiasLimit step inside UpdateDisplay can clamp this value again.
            control.UpdateDisplay();
        }

        private static void OnAutoYRatioEnablePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            bool newValue = (bool)e.NewValue;
            // No redraw here; the new setting applies from the next SetData.
            control.AutoYRatioEnable = newValue;
        }

        private static void OnDisableYBiasPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            bool newValue = (bool)e.NewValue;
            // Likewise applies from the next SetData.
            control.DisableYBias = newValue;
        }

        private static void OnActualBitmapHeightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            // Like most callbacks below, this only writes the value back to the same property,
            // which WPF does not treat as a change.
            control.ActualBitmapHeight = newValue;
        }

        private static void OnActualBitmapWidthPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.ActualBitmapWidth = newValue;
        }

        private static void OnXUnitPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            string newValue = (string)e.NewValue;
            control.XUnit = newValue;
        }

        private static void OnYChartMaxPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.YChartMax = newValue;
        }
        private static void OnYChartMinPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.YChartMin = newValue;
        }

        private static void OnYBiasMaxPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.YBiasMax = newValue;
        }

        private static void OnYBiasMinPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.YBiasMin = newValue;
        }


        private static void OnYBiasRangePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            int inewValue = (int)e.NewValue;
            control.YBiasRange = inewValue;
            // Recomputes the slider limits right away without redrawing.
            control.YBiasLimit = inewValue;
        }

        private void YRatioTextBox_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter moves focus from the Y-ratio text box to its slider.
            if ( e.Key == Key.Enter )
            {
                //フォーカスをスライドバーに移す；
                this.sliderYratio.Focus();
            }
        }

        /// <summary>
        /// 最大値と最小値に応じてスライドバーの値を調整する。
        /// </summary>
        private double YBiasLimit
        {
            get => this.YBiasMax;
            // Sets the bias slider range from YRatio and ActualBitmapHeight; the value passed in
            // matters only when it is above that height. The getter returns YBiasMax.
            set
            {
                //見栄えを制限していたが、まるごと表示できるように修正
                //位置情報にバグがあるので参照が最新なるように修正し、X位置にマウスを合わせたときカーソルの位置がずれないようにした
                double border = this.ActualBitmapHeight;
                double limit = value;

                if ( limit < border )
                {
                    // Values below the control height are raised to it.
                    limit = border;
                }

                // With height 472 and YRatio 4, the range is (1888 − 472) / 472 = 3; with YRatio 1
                // it is 0 before the minimum below applies.
                double barMax = ( YRatio * limit - border ) / border; // スライダーの値

                // The range is never narrower than plus or minus 1.
                if ( Math.Abs( barMax ) < 1 )
                {
                    barMax = 1;
                }

                this.YBiasMax = barMax;
                this.YBiasMin = -barMax;

                // A YBiasPer outside the new range is pulled to its edge, keeping its sign: with
                // range 3, 5 becomes 3 and −5 becomes −3. Because YBiasMax is at least 1 in size
                // here, YBiasPer is non-zero in this branch and the sign division is defined.
                if ( Math.Abs( YBiasMax ) < Math.Abs( YBiasPer ) )
                {
                    var sign = YBiasPer / Math.Abs( YBiasPer );
                    // Changing YBiasPer raises its callback, which runs UpdateDisplay inside this
                    // setter. That pass finds YBiasPer in range, so the nesting stops there.
                    this.YBiasPer = Math.Abs( YBiasMax ) * sign;
                }
            }
        }


        private static void OnHLinePosXPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (int)e.NewValue;

            control.HLinePosXLeft = newValue;
        }

        private static void OnHLineTextPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (string)e.NewValue;

            control.HLineTextXLeft = newValue;
        }

        private static void OnHLinePosXRightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (int)e.NewValue;
        }

        private static void OnHLineTextRightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (string)e.NewValue;

            control.HLineTextXRight = newValue;
        }

        private static void OnVLinePosYLeftPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (int)e.NewValue;
        }

        private static void OnVLinePosYRightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (int)e.NewValue;
        }

        private static void OnVLineTextLeftPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (string)e.NewValue;

            control.VLineTextLeft = newValue;

            //数値化しておく
            var num = double.NaN;
            // TryParse writes 0 on failure, so empty text yields 0 until the visibility check. The
            // default style accepts group separators, so N2 text such as "1,234.00" parses under
            // the current culture.
            double.TryParse( newValue, out num );

            // A hidden cursor publishes NaN instead of a number.
            if ( control.VisibleVLineLeft == false )
            {
                num = double.NaN;
            }

            control.VLineValueYLeft = num;
        }

        private static void OnVLineValueYLeftPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (double)e.NewValue;

            control.VLineValueYLeft = newValue;
        }

        private static void OnVLineTextRightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            var newValue = (string)e.NewValue;

            control.VLineTextRight = newValue;
        }

        private static void OnHLineDiffXPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.HLineDiffX = newValue;
        }
        private static void OnHLineDiffYPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.HLineDiffY = newValue;
        }
        private static void OnHLineDiffVisiblePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            bool newValue = (bool)e.NewValue;
            control.HLineDiffVisible = newValue;
        }
        private static void OnVLineDiffYPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            double newValue = (double)e.NewValue;
            control.VLineDiffY = newValue;
        }
        private static void OnVLineDiffVisiblePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            bool newValue = (bool)e.NewValue;
            control.VLineDiffVisible = newValue;
        }
        private static void OnCommandSizeChangePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            ICommand newValue = (ICommand)e.NewValue;

            control.CommandSizeChange = newValue;
        }

        private static void OnViewModelPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var control = d as Chart;

            ChartViewModel newValue = (ChartViewModel)e.NewValue;

            control.ViewModel = newValue;

            // Tells the ViewModel whether the queue has reached the cap for the current input
            // time.
            control.ViewModel.FuncIsInputTimeCompleted = () =>
            {

                if ( control._addedPointQueue.Count >= control._maxDisplayQueueCount )
                {
                    return true;
                }

                return false;
            };

            control.ViewModel.FuncGetDisplayedChartDataList = () =>
            {
                // Hands out a deferred view of the live queue, not a copy. It reflects later
                // changes, and the queue must not change while a caller enumerates it.
                return control._addedPointQueue.Select( s => s.Value );
            };

            control.ViewModel.ActionClearGraphView = () =>
            {
                // Lets the ViewModel empty the trace queue; the bitmap changes at the next draw.
                control._addedPointQueue.Clear();
            };
        }

        private void imageBMP_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            //マウス座標を取得する
            var img = sender as Image;

            // Position within the image. Cursors are stored as fractions of the image size, so
            // they keep their relative place across resizes.
            var pos = e.GetPosition( img );


            //Ctrlが押されていればY位置指定状態にする
            if ( ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control )
            {
                //2回クリックすると解除する
                if ( e.ClickCount > 1 )
                {
                    // The first click of a double-click has already set the line, and the second
                    // clears it. Ctrl with the left button drives the left horizontal cursor.
                    this.ClearVLineLeft();
                }
                else
                {
                    //線を表示するように
                    this._posInfoLeft.LinedYPer = pos.Y / img.ActualHeight;
                }
            }
            else
            {
                //2回クリックすると解除する
                if ( e.ClickCount > 1 )
                {
                    // Without Ctrl the left button places the left vertical cursor; clicking at X
                    // 235 on a 939-wide image gives a fraction of about 0.25.
                    this.ClearHLineLeft();
                }
                else
                {
                    //線を表示するように
                    this._posInfoLeft.LinedXPer = pos.X / img.ActualWidth;
                }
            }

            //表示更新；WPFの書き方が分からないのでここで更新をかける
            this.UpdateDisplay();
        }

        /// <summary>
        /// 右線解除
        /// </summary>
        public void ClearHLineRight()
        {
            // Hides the right vertical cursor, since a fraction of 0 makes LinedX null; the empty
            // label turns the X/Y difference off at the next draw. Nothing is redrawn here.
            this._posInfoRight.LinedXPer = 0;
            this.HLineTextXRight = "";
        }

        /// <summary>
        /// 左線解除
        /// </summary>
        public void ClearHLineLeft() 
        {
            // Same for the left vertical cursor, also without a redraw.
            this._posInfoLeft.LinedXPer = 0;
            this.HLineTextXLeft = "";
        }

        /// <summary>
        /// 右線解除
        /// </summary>
        public void ClearVLineRight() 
        {
            // Hides the right horizontal cursor and clears its value text, which turns the Y
            // difference off at the next draw.
            this._posInfoRight.LinedYPer = 0;
            this.VLineTextRight = "";
        }

        /// <summary>
        /// 左線解除
        /// </summary>
        public void ClearVLineLeft() 
        {
            // Same for the left; when the text changes, its callback publishes NaN as
            // VLineValueYLeft.
            this._posInfoLeft.LinedYPer = 0;
            this.VLineTextLeft = "";
        }

        /// <summary>
        /// Right-button mirror of the left handler: it drives _posInfoRight with the same Ctrl and
        /// double-click rules and redraws at the end.
        /// </summary>
        private void imageBMP_MouseRightButtonDown( object sender, MouseButtonEventArgs e )
        {
            //マウス座標を取得する
            var img = sender as Image;

            var pos = e.GetPosition( img );

            //Ctrlが押されていればY位置指定状態にする
            if ( ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control )
            {
                //2回クリックすると解除する
                if ( e.ClickCount > 1 )
                {
                    this.ClearVLineRight();
                }
                else
                {
                    //線を表示するように
                    this._posInfoRight.LinedYPer = pos.Y / img.ActualHeight;
                }
            }
            else
            {
                //2回クリックすると解除する
                if ( e.ClickCount > 1 )
                {
                    this.ClearHLineRight();
                }
                else
                {
                    //線を表示するように
                    this._posInfoRight.LinedXPer = pos.X / img.ActualWidth;
                }
            }

            //表示更新
            this.UpdateDisplay();
        }
    }
}
