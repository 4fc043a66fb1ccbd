/*
 * Produces a unipolar square wave. The phase advances 2πf/rate per sample, and each time it passes
 * π the level toggles between Volume and 0. At 1000 Hz and 48000, it toggles every 24 samples.
 */
using System;

namespace OscilloScope.Model
{
    public class RectangleWaveOscillator : WaveProviderBase
    {
        private double phaseAngle;
        bool _isUp = true;
        public RectangleWaveOscillator(OscillatorInfo info) : base(info)
        {
        }
        public override int Read(short[] buffer, int offset, int sampleCount)
        {
            for (int n = 0; n < sampleCount; n++)
            {
                phaseAngle += 2 * Math.PI * Frequency / WaveFormat.SampleRate;
                if (phaseAngle > Math.PI)
                {
                    phaseAngle -= Math.PI;
                    _isUp = !_isUp;
                }
                buffer[offset + n] = (short)(_isUp ? Volume : 0);
            }
            return sampleCount;

        }
    }
}
