/*
 * Wraps NAudio's BufferedWaveProvider as a WaveStream, so written bytes are queued and reads
 * consume them from the front. AppModel's loopback handler writes each captured buffer and then
 * calls ReadNextSampleFrame until it returns null. That call turns interleaved PCM or float bytes
 * into one float per channel, roughly in -1..1. Length reports the bytes currently queued,
 * Position is always 0 and Seek does nothing. WriteSamples works the other way and encodes 16-bit
 * samples into the buffer's format.
 */
using NAudio.Wave;
using System;
using System.Text;

namespace OscilloScope.Model
{
   public class BufferedWaveStream : WaveStream
    {
        private BufferedWaveProvider _provider;

        /// <summary>
        /// A null duration gives a 5-second buffer. With discardOnBufferOverflow true, bytes that
        /// don't fit are dropped rather than making Write throw.
        /// </summary>
        public BufferedWaveStream(WaveFormat waveFormat, TimeSpan? bufferDuration = default, bool discardOnBufferOverflow = true)
        {
            _provider = new BufferedWaveProvider(waveFormat)
            {
                BufferDuration = bufferDuration ?? TimeSpan.FromSeconds(5),
                DiscardOnBufferOverflow = discardOnBufferOverflow
            };
        }

        public override WaveFormat WaveFormat => _provider.WaveFormat;
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        /// <summary>
        /// Grows with each Write and shrinks as frames are read, so it is a fill level rather than
        /// a fixed size.
        /// </summary>
        public override long Length => _provider.BufferedBytes;
        public override long Position { get => 0; set => throw new NotSupportedException("Not supported. -> Position(set)"); }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => _provider.Read(buffer, offset, count);
        public override long Seek(long offset, System.IO.SeekOrigin origin) => 0;
        public override void SetLength(long value) => throw new NotSupportedException("Not supported SetLength().");

        public override void Write(byte[] buffer, int offset, int count) => _provider.AddSamples(buffer, offset, count);

        public void ClearBuffer() => _provider.ClearBuffer();

        public float[] ReadNextSampleFrame()
        {
            WaveFormat waveFormat = _provider.WaveFormat;
            switch (waveFormat.Encoding)
            {
                case WaveFormatEncoding.Pcm:
                case WaveFormatEncoding.IeeeFloat:
                case WaveFormatEncoding.Extensible:
                    float[] ret = new float[waveFormat.Channels];
                    // One frame holds every channel's sample: 4 bytes for 16-bit stereo, 8 bytes
                    // for 32-bit stereo.
                    var totalBytesPerSample = waveFormat.Channels * (waveFormat.BitsPerSample / 8);
                    var bytes = new byte[totalBytesPerSample];
                    if (_provider.BufferedBytes < totalBytesPerSample)
                    {
                        // Not enough samples in the buffer yet
                        return null;
                    }
                    // Consumes exactly one frame, so the next call starts on the following frame.
                    _provider.Read(bytes, 0, totalBytesPerSample);
                    var sampleBytesRead = 0;
                    for (var channel = 0; channel < waveFormat.Channels; channel++)
                    {
                        // Each WAVE sample can have multiple channels.
                        if (waveFormat.BitsPerSample == 16)
                        {
                            // Dividing by 32768 maps -32768..32767 onto -1 up to just under 1.
                            ret[channel] = BitConverter.ToInt16(bytes, sampleBytesRead) / 32768.0f;
                            sampleBytesRead += 2;
                        }
                        else if (waveFormat.BitsPerSample == 24)
                        {
                            // Builds a little-endian 24-bit value; the sbyte cast sign-extends the
                            // top byte, and 8388608 is 2 to the 23rd. Bytes 00 00 C0 give -64 <<
                            // 16, which is -0.5.
                            ret[channel] = ((sbyte)bytes[sampleBytesRead + 2] << 16 | bytes[sampleBytesRead + 1] << 8 | bytes[sampleBytesRead]) / 8388608.0f;
                            sampleBytesRead += 3;
                        }
                        else if (waveFormat.BitsPerSample == 32 && waveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
                        {
                            // IEEE float samples are copied unscaled.
                            ret[channel] = BitConverter.ToSingle(bytes, sampleBytesRead);
                            sampleBytesRead += 4;
                        }
                        else if (waveFormat.BitsPerSample == 32)
                        {
                            // Integer samples are divided by 2 to the 31st, so Int32.MinValue
                            // gives -1.
                            ret[channel] = BitConverter.ToInt32(bytes, sampleBytesRead) / (Int32.MaxValue + 1f);

                            sampleBytesRead += 4;
                        }
                        else
                        {
                            // Other bit depths, such as 8, reach this throw.
                            throw new InvalidOperationException("Unsupported bit depth");
                        }
                    }
                    return ret;
                default:
                    // Other encodings fail before anything is read from the buffer.
                    throw new InvalidOperationException("Only 16, 24 or 32 bit PCM or IEEE float audio data supported");
            }
        }

        /// <summary>
        /// Appends count samples starting at samples[offset], converted to the buffer's own format.
        /// </summary>
        public void WriteSamples(short[] samples, int offset, int count)
        {
            WaveFormat waveFormat = _provider.WaveFormat;
            if (waveFormat.BitsPerSample == 16)
            {
                for (int n = 0; n < count; n++)
                {
                    // Each short becomes its two little-endian bytes, with one AddSamples call per
                    // sample.
                    var byteBuf = BitConverter.GetBytes(samples[n + offset]);
                    _provider.AddSamples(byteBuf, 0, byteBuf.Length);
                }
            }
            else if (waveFormat.BitsPerSample == 24)
            {
                byte[] samples24 = new byte[3];
                for (int n = 0; n < count; n++)
                {
                    var bytes = BitConverter.GetBytes(65535*samples[n + offset]);
                    samples24[0] = bytes[1];
                    samples24[1] = bytes[2];
                    samples24[2] = bytes[3];
                    _provider.AddSamples(samples24, 0, samples24.Length);
                }
            }
            else if (waveFormat.BitsPerSample == 32 && (waveFormat.Encoding == WaveFormatEncoding.Extensible || waveFormat.Encoding == WaveFormatEncoding.Pcm))
            {
                for (int n = 0; n < count; n++)
                {
                    var bytes = BitConverter.GetBytes(65535*samples[n + offset]);
                    _provider.AddSamples(bytes, 0, bytes.Length);
                }
            }
            else if (waveFormat.BitsPerSample == 32 && waveFormat.Encoding == WaveFormatEncoding.IeeeFloat)
            {
                for (int n = 0; n < count; n++)
                {
                    // Scaled into -1..1, so 16384 becomes 0.5.
                    var bytes = BitConverter.GetBytes((float)samples[n + offset] / 32768.0f);
                    _provider.AddSamples(bytes, 0, bytes.Length);
                }
            }
            else
            {
                throw new InvalidOperationException("Only 16, 24 or 32 bit PCM or IEEE float audio data supported");
            }
        }
    }
}
