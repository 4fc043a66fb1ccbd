/*
 * Base for the tone generators: 16-bit mono at 48000, with Volume and Frequency copied from
 * OscillatorInfo.
 */
using NAudio.Wave;

namespace OscilloScope.Model
{
    public abstract class WaveProviderBase : WaveProvider16
    {
        public double Volume { get; set; }
        public double Frequency { get; set; }
        public WaveProviderBase(OscillatorInfo info) : base(info.DefaultLoopbackSample, 1)
        {
            Volume = info.Volume;
            Frequency = info.Frequency;
        }
    }
}
