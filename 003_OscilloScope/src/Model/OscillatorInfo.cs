/*
 * Carries the settings for the generated test tone. AppModel plays it only when Use is true, picks
 * the generator class from Wave, and passes Volume and Frequency to it.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace OscilloScope.Model
{
    public class OscillatorInfo
    {
        public OscillatorInfo()
        {
        }

        private void SetDescription(object value, string updateDescription)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi != null)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                attributes[0] = new DescriptionAttribute(updateDescription);
            }
        }

        /// <summary>取得するサンプリングレート</summary>
        public int DefaultLoopbackSample => 48000;

        /// <summary>
        /// When true, SetWaveInConfig captures by loopback and plays the tone instead of reading a
        /// device.
        /// </summary>
        public bool Use { get; set; }

        /// <summary>波形</summary>
        public WaveType Wave { get; set; }


        /// <summary>振幅</summary>
        public double Volume { get; set; }

        /// <summary>周波数</summary>
        public double Frequency { get; set; }

        /// <summary>
        /// Each member maps to one generator class in SetWaveInConfig.
        /// </summary>
        public enum WaveType
        {
            Sine, Triangular, Rectangle, Sawlike
        }
    }
}
