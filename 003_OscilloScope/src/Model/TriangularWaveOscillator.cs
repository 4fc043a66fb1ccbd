/*
 * Produces a unipolar triangle wave. acos(cos(p)) rises from 0 to π and falls back over each 2π
 * cycle, so Volume 3000 peaks near 3142.
 */
using System;

namespace OscilloScope.Model
{
    public class TriangularWaveOscillator : WaveProviderBase
    {
        private double phaseAngle;
        public TriangularWaveOscillator(OscillatorInfo info) : base(info)
        {
        }
        public override int Read(short[] buffer, int offset, int sampleCount)
        {
            for (int n = 0; n < sampleCount; n++)
            {
                phaseAngle += 2 * Math.PI * Frequency / WaveFormat.SampleRate;
                if (phaseAngle > 2 * Math.PI)
                {
                    phaseAngle -= 2 * Math.PI;
                }
                buffer[offset + n] = (short)(Volume * Math.Acos(Math.Cos(phaseAngle)) / 3);
            }
            return sampleCount;

        }
    }
}
