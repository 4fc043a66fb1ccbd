/*
 * Captures audio from a chosen WaveIn device, or from the default output endpoint by loopback
 * while a generated test tone plays, and hands the samples to CallbackWaveAvailable as two channel
 * lists. SetWaveInConfig tears down the previous capture and starts the new one. Nothing reaches
 * the callback until Start runs a timer whose ticks set a shared sampling flag. Each DataAvailable
 * handler returns at once while the flag is clear. The device handler clears the flag after one
 * buffer, so the timer interval paces updates. Stop halts the timer and clears the flag.
 */
using AppFramework;
using AppFramework.Configuration;
using Microsoft.Win32.SafeHandles;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using OscilloScope.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;

namespace OscilloScope.Model
{
    /// <summary>
    /// アプリケーションのモデルを表現するクラスです。
    /// </summary>
    /// <date>2023/02/24</date>
    public class AppModel : NotificationObject
    {
        /// <summary>サウンドデバイスのインスタンス。</summary>
        IWaveIn _waveIn;
        /// <summary>タイマーのインスタンス。</summary>
        System.Timers.Timer _timerWaveCallback;
        /// <summary>サンプリングフラグ</summary>
        bool _isEnableSampleWaveData = false;
        /// <summary>ロケールID</summary>
        LocaleID _localeID;
        /// <summary>
        /// Set from OscillatorInfo.Use by SetWaveInConfig; it picks the capture path and is passed
        /// as the callback's third argument.
        /// </summary>
        bool _useLoopback = false;
        /// <summary>
        /// Plays the generated tone in loopback mode; it is replaced on each loopback setup and
        /// released when device capture is chosen.
        /// </summary>
        WaveOut _waveOut;


        /// <summary>サンプリングレート</summary>
        public int SampleRate { get; set; } = 48000;
        /// <summary>入力デバイスのチャンネル。1ch or 2ch</summary>
        public int Channels { get; set; } = 2;
        /// <summary>サンプリングレートリスト</summary>
        public readonly List<int> SampleRateList = new List<int>() { 11025, 22050, 44100, 48000 };
        public AppModel()
        {
            for (var n = 0; n < WaveIn.DeviceCount; n++)
            {
                var capabilities = WaveIn.GetCapabilities(n);
                string.Format("Device {0}: {1}, {2} channels", n, capabilities.ProductName, capabilities.Channels);
            }
        }

        /// <summary>サンプリングレート(ループバックでの取得改修なし)</summary>
        public int SampleRateLoopback => 48000;

        /// <summary>バッファサイズ</summary>
        public int BufferSize => SampleRate * 1;

        /// <summary>稼働状態(停止・再生中)</summary>
        public bool IsStopped
        {
            get { return _timerWaveCallback == null ? true : _timerWaveCallback.Enabled; }
        }


        /// <summary>取得した波形データをコールバックにより呼び出すためのAction</summary>
        public Action<List<float>, int, bool> CallbackWaveAvailable { get; set; }

        /// <summary>ロケールID</summary>
        public LocaleID LocaleID
        {
            get { return _localeID; }
            set
            {
                SetProperty(ref _localeID, value);
            }
        }

        /// <summary>　入力デバイスチェック　</summary>
        public static bool HasSoundDevices()
        {
            // True when at least one WaveIn capture device is present; with none, both
            // GetSoundDevice overloads return null.
            return (WaveIn.DeviceCount > 0);
        }

        /// <summary>デバイスリストを取得</summary>
        public List<SoundDevice> GetSoundDevices()
        {
            List<SoundDevice> retDevices = new List<SoundDevice>();
            for (var n = 0; n < WaveIn.DeviceCount; n++)
            {
                var capabilities = WaveIn.GetCapabilities(n);
                // Idx is the WaveIn device number that SetWaveInConfig later assigns as
                // DeviceNumber.
                retDevices.Add(new SoundDevice() { Idx = n, ProductName = capabilities.ProductName, Channels = capabilities.Channels });
                string.Format("Device {0}: {1}, {2} channels", n, capabilities.ProductName, capabilities.Channels);
            }
            return retDevices;
        }

        /// <summary>
        /// An out-of-range index, for example 5 with three devices, falls back to the first device;
        /// null comes back only when there are no devices.
        /// </summary>
        public SoundDevice GetSoundDevice(int idx)
        {
            List<SoundDevice> devices = GetSoundDevices();
            // idx must not be negative, and Count must be at least idx + 1 for idx to be a valid
            // position.
            if (idx >= 0 && devices.Count >= (idx + 1))
            {
                return devices[idx];
            }
            else if(devices.Count>0)
            {
                return devices.First();
            }
            else
            {
                return null;
            }
        }

        public SoundDevice GetSoundDevice(string name)
        {
            List<SoundDevice> devices = GetSoundDevices();
            // The product name must match exactly. An unmatched name falls back to the first
            // device, and an empty list gives null.
            SoundDevice device = devices.FirstOrDefault(f => f.ProductName == name);
            if (device == null)
            {
                return devices.FirstOrDefault();
            }
            return device;
        }

        public void SetWaveInConfig(int sampleRateIdx,SoundDevice device,OscillatorInfo oscillator)
        {
            // A null device returns before anything changes, so any running capture keeps going.
            if(device == null)
            {
                return;
            }
            // A missing oscillator means plain device capture with no generated tone.
            if (oscillator == null)
            {
                oscillator = new OscillatorInfo() { Use = false };
            }
            // The index picks from SampleRateList, so 2 gives 44100. An index outside 0 to 3
            // throws here, before any teardown.
            SampleRate = SampleRateList[sampleRateIdx];
            Channels = device.Channels;
            _useLoopback = oscillator.Use;
            // NAudio's two-argument WaveFormat is 16-bit PCM, and the device handler relies on
            // that when it reads Int16 values.
            var wavFormat = new WaveFormat(SampleRate, Channels);
            // Detaches the device handler and stops the old capture. It is disposed only when it
            // is not a loopback capture, and the field is cleared either way.
            if (_waveIn != null)
            {
                _waveIn.DataAvailable -= _wavein_DataAvailable;
                _waveIn.StopRecording();
                if (_waveIn is WasapiLoopbackCapture == false)
                {
                    _waveIn.Dispose();
                }
                _waveIn = null;
            }

            if (_useLoopback)
            {
                // Loopback always runs at 48000, whatever index was selected.
                SampleRate = SampleRateLoopback;
                var defaultInputDevice = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);
                var defaultOutputDevice = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                if (_waveIn == null)
                {
                    // Captures what the default render endpoint plays, which can include the tone
                    // started below.
                    _waveIn = new WasapiLoopbackCapture(defaultOutputDevice);
                }

                if (_waveIn is WasapiCapture)
                {
                    WasapiCapture cap = _waveIn as WasapiCapture;
                    // Polls every millisecond until the capture reports Stopped. If the capture is
                    // in Stopping, it calls StopRecording again and stops waiting.
                    while (cap.CaptureState != CaptureState.Stopped)
                    {
                        Thread.Sleep(1);
                        if (cap.CaptureState == CaptureState.Stopping)
                        {
                            cap.StopRecording();
                            break;
                        }
                    }
                }
                else
                {
                    _waveIn.StopRecording();
                }
                // Removing the handler before adding it keeps it attached exactly once.
                _waveIn.DataAvailable -= WaveCapture_DataAvailable;
                _waveIn.DataAvailable += WaveCapture_DataAvailable;
                _waveIn.StartRecording();

                WaveProviderBase provider = null;
                // Each WaveType maps to its generator, and each generator yields 16-bit mono at
                // OscillatorInfo.DefaultLoopbackSample.
                if (oscillator.Wave == OscillatorInfo.WaveType.Rectangle)
                {
                    provider = new RectangleWaveOscillator(oscillator);
                }
                else if (oscillator.Wave == OscillatorInfo.WaveType.Sine)
                {
                    provider = new SineWaveOscillator(oscillator);
                }
                else if (oscillator.Wave == OscillatorInfo.WaveType.Sawlike)
                {
                    provider = new SawlikeWaveOscillator(oscillator);
                }
                else if (oscillator.Wave == OscillatorInfo.WaveType.Triangular)
                {
                    provider = new TriangularWaveOscillator(oscillator);
                }
                provider.Volume = oscillator.Volume;
                provider.Frequency = oscillator.Frequency;
                // The earlier tone is stopped and disposed before the new one starts, so only one
                // WaveOut from this model plays at a time.
                if (_waveOut != null)
                {
                    _waveOut.Stop();
                    _waveOut.Dispose();
                    _waveOut = null;
                }
                _waveOut = new WaveOut();
                _waveOut.Init(provider);
                _waveOut.Play();

            }
            else
            {
                // Device capture uses the listed WaveIn number and the 16-bit format built from
                // the selected rate and the device's channel count.
                _waveIn = new WaveIn() { DeviceNumber = device.Idx };
                _waveIn.WaveFormat = wavFormat;

                _waveIn.DataAvailable -= _wavein_DataAvailable;
                _waveIn.DataAvailable += _wavein_DataAvailable;
                _waveIn.StopRecording();
                _waveIn.StartRecording();
                // Switching to device capture stops and releases any generated tone.
                if (_waveOut != null)
                {
                    _waveOut.Stop();
                    _waveOut.Dispose();
                    _waveOut = null;
                }
            }

        }

        /// <summary>
        /// interval is in milliseconds, and each tick lets the next captured buffer through.
        /// </summary>
        public void Start(int interval)
        {
            // The old timer is detached, stopped and disposed, so only the new timer sets the
            // flag.
            if (_timerWaveCallback != null)
            {
                _timerWaveCallback.Elapsed -= _timerWaveCallback_Elapsed;
                _timerWaveCallback.Stop();
                _timerWaveCallback.Dispose();
            }
            _timerWaveCallback = new System.Timers.Timer(interval);
            _timerWaveCallback.Elapsed -= _timerWaveCallback_Elapsed;
            _timerWaveCallback.Elapsed += _timerWaveCallback_Elapsed;
            _timerWaveCallback.Start();
        }

        public void Stop()
        {
            _timerWaveCallback.Stop();
            // Clearing the flag drops buffers that arrive after the timer stops.
            _isEnableSampleWaveData = false;
        }

        private void _timerWaveCallback_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread. It only sets the flag and leaves all decoding to the
            // capture handlers.
            _isEnableSampleWaveData = true;
        }

        #region IWAVEEvent

        /// <summary>
        /// Holds loopback bytes between callbacks, so a frame split across buffers is decoded
        /// whole. It is created once, on the first delivered buffer, with that buffer's format and
        /// a 10-second, discard-on-overflow buffer.
        /// </summary>
        BufferedWaveStream _waveStreamIn;
        BufferedWaveStream _waveStreamOut;
        /// <summary>
        /// Callback from WasapiLoopbackCapture once sample acquired from loopback
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">arguments containing sample</param>
        private void WaveCapture_DataAvailable(object sender, WaveInEventArgs e)
        {
            // This handler does not clear the flag, so after the first tick every later buffer is
            // forwarded until Stop.
            if (!_isEnableSampleWaveData)
            {
                return;
            }

            WaveFormat waveFormat = (sender as IWaveIn).WaveFormat;

            if (_waveStreamIn == null)
            {
                _waveStreamIn = new BufferedWaveStream(waveFormat, TimeSpan.FromSeconds(10), true);
            }

            if (_waveStreamOut == null)
            {
                _waveStreamOut = new BufferedWaveStream(new WaveFormat(waveFormat.SampleRate, 16, 1), TimeSpan.FromSeconds(10), true);
            }
            try
            {
                // Appends the raw bytes and then drains every complete frame; a partial frame
                // stays buffered for the next callback.
                _waveStreamIn.Write(e.Buffer, 0, e.BytesRecorded);

                float[] f;

                var ch1data = new List<float>();
                while ((f = _waveStreamIn.ReadNextSampleFrame()) != null)
                {
                    // Keeps only the first channel and scales it from -1..1 to the 16-bit range,
                    // so 0.5 becomes 16383.5, in line with the device path's Int16 values.
                    var ch1dataf = f[0] * 32767;
                    ch1data.Add(ch1dataf);
                }
                // The same first-channel list is sent as channel 1 and as channel 2. Any exception
                // in this block, including one from the callback, is swallowed.
                CallbackWaveAvailable.Invoke(ch1data, 1, _useLoopback);
                CallbackWaveAvailable.Invoke(ch1data, 2, _useLoopback);
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// length is a byte count. Each 8-byte frame is read as two 32-bit floats, so 16 bytes give
        /// two results and a remainder under 8 bytes is ignored. Zero gives an empty array.
        /// </summary>
        public float[] WaveToSampleArray(byte[] input, int length)
        {
            if (length == 0)
            {
                return Array.Empty<float>();
            }
            float[] ret = new float[length / 8];
            for (int n = 0; n < length / 8; n++)
            {
                ret[n] = (float)(100.0f * BitConverter.ToSingle(input, n * 8) * 0.5 + BitConverter.ToSingle(input, n * 8 + 4) * 0.5);
            }
            return ret;
        }
        #endregion


        private void _wavein_DataAvailable(object sender, WaveInEventArgs args)
        {
            if (!_isEnableSampleWaveData)
            {
                return;
            }
            var wavein = sender as IWaveIn;

            float[] submitSample1 = null;
            float[] submitSample2 = null;

            // Bytes per single sample, which is 2 for the 16-bit format set in SetWaveInConfig.
            var btp = wavein.WaveFormat.BitsPerSample / 8;
            // Counts samples across all channels: 19200 bytes of 16-bit stereo give 9600 samples,
            // and 4800 per channel.
            var sampleL = args.BytesRecorded / btp;
            var channels = wavein.WaveFormat.Channels;
            if ((submitSample1 == null) || (submitSample1.Length != sampleL))
            {
                // Interleaved 16-bit samples: stereo is split into left and right, and a mono
                // input goes to both traces.
                submitSample1 = new float[sampleL / channels];
                submitSample2 = new float[sampleL / channels];
            }


            var destPos = 0;
            // n advances one whole frame at a time, and destPos counts frames.
            for (var n = 0; n < (sampleL); n += channels)
            {
                submitSample1[destPos] = (BitConverter.ToInt16(args.Buffer, n * btp));
                // Takes the last sample of each frame. That is the right channel for stereo, and
                // the same sample as channel 1 for mono.
                submitSample2[destPos] = (BitConverter.ToInt16(args.Buffer, (n + channels - 1) * btp));
                destPos++;
            }
            CallbackWaveAvailable.Invoke(submitSample1.ToList(), 1, _useLoopback);
            CallbackWaveAvailable.Invoke(submitSample2.ToList(), 2, _useLoopback);
            // Clearing the flag limits delivery to one buffer per timer tick.
            _isEnableSampleWaveData = false;
        }
    }
}
