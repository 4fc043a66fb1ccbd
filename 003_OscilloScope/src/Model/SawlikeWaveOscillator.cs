/*
 * Produces a rising ramp. The phase wraps at π, and acos(cos(p)) equals p on 0..π, so output
 * climbs from 0 to about Volume·π/3 and then drops. Volume 10000 peaks near 10472.
 */
using System;

namespace OscilloScope.Model
{
    public class SawlikeWaveOscillator : WaveProviderBase
    {
        private double phaseAngle;
        public SawlikeWaveOscillator(OscillatorInfo info) : base(info)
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
                }
                buffer[offset + n] = (short)(Volume *Math.Acos(Math.Cos(phaseAngle))/3);
                if (Math.Cos(phaseAngle) == 0)
                {
                    phaseAngle = 0;
                }
            }
            return sampleCount;

        }
    }
}
