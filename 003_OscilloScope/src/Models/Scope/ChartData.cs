/*
 * Holds one point of a chart and computes amplitude spectra. WindowFunc multiplies each sample's Y
 * by a coefficient from CreateWindow and runs MathNet's forward FFT without scaling. It turns the
 * lower half of the bins into new points marked as FFT, each carrying the creation time of the
 * last sample.
 */
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using OscilloScope.Logics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace OscilloScope.Models.Scope
{
    /// <summary>
    /// チャートに描画する1点のデータ
    /// </summary>
    public class ChartData
    {
        public ChartData(Point point, float inputTime, DateTime created, bool isFFT)
        {
            Point = point;
            InputTime = inputTime;
            CreatedDatetime = created;
            IsFFT = isFFT;
        }

        /// <summary> X:サンプル番号(FFTは周波数ビン)、Y:値 </summary>
        public Point Point { get; }

        /// <summary> 取り込み時間 </summary>
        public float InputTime { get; }

        /// <summary> 作成日時 </summary>
        public DateTime CreatedDatetime { get; }

        /// <summary> FFTのデータかどうか </summary>
        public bool IsFFT { get; }

        /// <summary> トリガレベルを超えたかどうか </summary>
        public bool IsTriggered { get; set; }

        /// <summary>
        /// 波形に窓関数をかけて振幅スペクトルを求める。
        /// 入力の半分の点数を返し、X は周波数ビン、Y は振幅(isLog の時は dB)。
        /// </summary>
        public static List<ChartData> WindowFunc(List<ChartData> wave, bool isLog, float inputTime, WindowItem window)
        {
            int count = wave.Count;
            // Returning early also keeps wave[count - 1] below from reading an empty list.
            if (count == 0)
            {
                return new List<ChartData>();
            }

            double[] coefficients = CreateWindow(window.Type, count);
            var samples = new Complex[count];
            for (int i = 0; i < count; i++)
            {
                samples[i] = new Complex(wave[i].Point.Y * coefficients[i], 0);
            }
            // With no scaling the bins hold raw sums, so the division by the window sum below sets
            // the scale.
            Fourier.Forward(samples, FourierOptions.NoScaling);

            // 窓の総和で割り、正弦波の振幅がそのままピークの高さになるようにする
            double gain = coefficients.Sum();
            DateTime created = wave[count - 1].CreatedDatetime;
            var spectrum = new List<ChartData>(count / 2);
            // Only bins below count / 2 are kept; for example, 8 samples give bins 0 to 3, and 7
            // samples give 3 bins.
            for (int bin = 0; bin < count / 2; bin++)
            {
                // With a rectangular window and 8 samples, a sine of amplitude 4 at bin 1 has a
                // raw magnitude of 16; doubled that is 32, and divided by a gain of 8 it is 4. Bin
                // 0 is not doubled.
                double magnitude = samples[bin].Magnitude * (bin == 0 ? 1 : 2) / gain;
                // Clamping at 1 keeps the dB value at 0 or above and avoids the log of 0; a
                // magnitude of 100 gives 40 dB.
                double value = isLog ? 20 * Math.Log10(Math.Max(magnitude, 1)) : magnitude;
                // Point holds integers, so the value is rounded; for example, 0.4 gives 0.
                spectrum.Add(new ChartData(new Point(bin, (int)Math.Round(value)), inputTime, created, true));
            }
            return spectrum;
        }

        private static double[] CreateWindow(WindowItem.FuncType type, int count)
        {
            switch (type)
            {
                case WindowItem.FuncType.Hanning: return Window.Hann(count);
                case WindowItem.FuncType.Hamming: return Window.Hamming(count);
                case WindowItem.FuncType.FlatTop: return Window.FlatTop(count);
                // Rectangular and any other value get all ones, so the gain equals the sample
                // count.
                default: return Enumerable.Repeat(1.0, count).ToArray();
            }
        }
    }
}
