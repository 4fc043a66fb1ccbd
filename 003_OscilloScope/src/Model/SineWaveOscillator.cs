/*
 * Produces a signed sine of ±Volume. It emits the current phase before advancing it, and it keeps
 * the phase under 2π so precision doesn't drift.
 */
using System;

namespace OscilloScope.Model
{
	public class SineWaveOscillator : WaveProviderBase
	{
        private double phaseAngle;
        public SineWaveOscillator(OscillatorInfo info) : base(info)
        {
        }
        public override int Read(short[] buffer, int offset, int sampleCount)
		{
			for (int n = 0; n < sampleCount; n++)
			{
				buffer[offset + n] = (short)(Volume * Math.Sin(phaseAngle));
				phaseAngle += 2 * Math.PI*Frequency/WaveFormat.SampleRate;

                if (phaseAngle > 2 * Math.PI)
				{
					phaseAngle -= 2 * Math.PI;
				}
			}
			return sampleCount;

		}
	}
}
