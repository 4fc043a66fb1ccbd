/*
 * Tests of the OscilloScope program itself. They load the shipped AppConfig.json and string
 * tables, copied beside the test assembly under Shipped, point the static Config and
 * StringResource at them, and check each getter and each resource key. They also match the string
 * IDs used in the XAML sources against the shipped table. Further tests check the spectrum from
 * ChartData.WindowFunc, the samples the waveform oscillators produce, and BufferedWaveStream's
 * conversions between raw bytes and float frames. Classes that assign the statics share one
 * collection with parallel runs turned off. The other classes build their own input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppFramework.Collections;
using AppFramework.Configuration;
using NAudio.Wave;
using OscilloScope.Configuration;
using OscilloScope.Logics;
using OscilloScope.Model;
using OscilloScope.Models.Scope;
using OscilloScope.View.Resources;
using Xunit;

namespace OscilloScope.Tests
{
    internal static class Shipped
    {
        /// <summary>
        /// Concat puts the base directory and "Shipped" in front of the caller's parts. For
        /// example, File("Strings", "Locales.json") gives
        /// BaseDirectory/Shipped/Strings/Locales.json.
        /// </summary>
        public static string File(params string[] parts) =>
            Path.Combine(new[] { AppContext.BaseDirectory, "Shipped" }.Concat(parts).ToArray());

        // The folder that holds the solution, found upward from the test's output folder.
        public static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(Path.Combine(dir.FullName, "OscilloScope.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    // Config and StringResource are static, so the tests that set them run one after another.
    [CollectionDefinition("Program statics", DisableParallelization = true)]
    public class ProgramStatics { }

    [Collection("Program statics")]
    public class ShippedSettingsTests
    {
        [Fact]
        public void EveryConfigGetterReadsTheShippedSettings()
        {
            var config = new AppFramework.Configuration.Configuration();
            new JsonConfigurationLoader().Load(Shipped.File("AppConfig.json"), config);
            // Config's getters and setters work on whatever Configuration is in Config.Target, so
            // Target must be assigned before any of the calls below.
            Config.Target = config;

            Assert.Equal(1041, Config.LocaleID);
            Assert.True(Config.Log.IsOutput);
            Assert.InRange(Config.Log.OutputLevel, 0, 5);
            Assert.True(Config.Log.RetentionPeriod > 0);
            Assert.Equal("", Config.GraphConfig.SelectedSoundDeviceName);
            Assert.Equal(3, Config.GraphConfig.SelectedSampleIndex);
            Assert.Equal(1.0, Config.GraphConfig.VoltPer);
            Assert.Equal(1, Config.GraphConfig.WindowFuncIndex);
            Assert.Equal(0, Config.GraphConfig.YDisplayRange);
            // A tuple compares both bounds of a range in a single assert.
            Assert.Equal((1.0, 100.0), (Config.GraphConfig.XRatioMin, Config.GraphConfig.XRatioMax));
            Assert.Equal((0.1, 10.0), (Config.GraphConfig.YRatioMin, Config.GraphConfig.YRatioMax));
            Assert.Equal(3, Config.GraphConfig.InputTimeIndex);
        }

        [Fact]
        public void SettingsTheDialogsChangeAreWrittenToTheUserFile()
        {
            var config = new AppFramework.Configuration.Configuration();
            var loader = new JsonConfigurationLoader();
            loader.Load(Shipped.File("AppConfig.json"), config);
            Config.Target = config;

            // Setters write through to the Configuration held in Target, so the Save below writes
            // the changed values.
            Config.GraphConfig.SelectedSoundDeviceName = "Line In";
            Config.GraphConfig.SelectedSampleIndex = 2;
            Config.GraphConfig.VoltPer = 0.25;
            Config.GraphConfig.WindowFuncIndex = 3;
            Config.GraphConfig.YDisplayRange = 400;

            using var dir = new TempDirectory();
            string userFile = Path.Combine(dir.Path, "AppConfig.json");
            loader.Save(userFile, config);

            // As at start-up: the shipped defaults, then the user's file over them.
            var reloaded = new AppFramework.Configuration.Configuration();
            // The second Load only overrides the ids present in the user file. Settings the user
            // file lacks keep the shipped values from the first load, as the LocaleID check shows.
            loader.Load(Shipped.File("AppConfig.json"), reloaded);
            loader.Load(userFile, reloaded);
            Config.Target = reloaded;
            Assert.Equal("Line In", Config.GraphConfig.SelectedSoundDeviceName);
            Assert.Equal(2, Config.GraphConfig.SelectedSampleIndex);
            Assert.Equal(0.25, Config.GraphConfig.VoltPer);
            Assert.Equal(3, Config.GraphConfig.WindowFuncIndex);
            Assert.Equal(400, Config.GraphConfig.YDisplayRange);
            Assert.Equal(1041, Config.LocaleID);
        }
    }

    [Collection("Program statics")]
    public class ShippedStringResourceTests
    {
        /// <summary>
        /// Loads the shipped locale table into a new container for the LCID given. Making it the
        /// static StringResource.Container is left to the caller.
        /// </summary>
        private static StringResourceContainer Load(int lcid)
        {
            var container = new StringResourceContainer();
            new JsonStringResourceLoader().Load(Shipped.File("Strings", "Locales.json"), container, lcid);
            return container;
        }

        [Fact]
        public void HoldsEveryKeyOfStringResource()
        {
            // StringResource's properties read from the static Container, so the container is
            // assigned before reflection reads them.
            StringResource.Container = Load(1041);

            // Collects each public static string property on StringResource's nested types at any
            // depth; AllNestedTypes flattens the tree of types. Requiring more than 80 makes the
            // test fail if the reflection finds almost nothing, rather than pass over a short
            // list.
            var properties = typeof(StringResource).GetNestedTypes()
                .SelectMany(AllNestedTypes)
                .SelectMany(type => type.GetProperties(BindingFlags.Public | BindingFlags.Static))
                .Where(property => property.PropertyType == typeof(string))
                .ToList();

            Assert.True(properties.Count > 80);
            // Each value must be non-empty. The assert message names the type and the property, so
            // a failure points at the missing key.
            foreach (PropertyInfo property in properties)
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.DeclaringType.Name + "." + property.Name);
        }

        [Fact]
        public void HoldsEveryIdTheXamlAsksForAndFallsBackToJapanese()
        {
            StringResourceContainer container = Load(1033);
            // Asking for 1033 yields LocaleID 1041, so every XAML id below is checked against the
            // Japanese table.
            Assert.Equal(1041, container.LocaleID);

            // The scan reads the .xaml files under the program's src folder in the repository, not
            // the copies in the output folder.
            string root = Path.Combine(Shipped.RepositoryRoot(), "003_OscilloScope", "src");
            // The regex accepts both {m:StringResource Some.Id} and {m:StringResource ID=Some.Id}
            // and captures an id made of word characters and dots. Distinct drops ids that repeat
            // across files.
            var ids = Directory.EnumerateFiles(root, "*.xaml", SearchOption.AllDirectories)
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"\{m:StringResource (?:ID=)?([\w.]+)\}").Select(match => match.Groups[1].Value))
                .Distinct()
                .ToList();

            Assert.NotEmpty(ids);
            Assert.All(ids, id => Assert.True(container.Contains(id), id));
        }

        /// <summary>
        /// Returns the type itself followed by all of its nested types, depth first.
        /// </summary>
        private static IEnumerable<Type> AllNestedTypes(Type type) =>
            new[] { type }.Concat(type.GetNestedTypes().SelectMany(AllNestedTypes));
    }

    public class WindowFuncTests
    {
        /// <summary>
        /// Builds count points of a sine with a whole number of cycles across the window, rounding
        /// each Y to an int. With count 1000 and cycles 50, one period spans 20 points.
        /// </summary>
        private static List<ChartData> Sine(int count, int cycles, double amplitude)
        {
            var created = DateTime.Now;
            return Enumerable.Range(0, count)
                .Select(i => new ChartData(new System.Drawing.Point(i, (int)Math.Round(amplitude * Math.Sin(2 * Math.PI * cycles * i / count))), 1f, created, false))
                .ToList();
        }

        [Theory]
        [InlineData(WindowItem.FuncType.Rectangular)]
        [InlineData(WindowItem.FuncType.Hanning)]
        [InlineData(WindowItem.FuncType.Hamming)]
        [InlineData(WindowItem.FuncType.FlatTop)]
        public void PutsTheSinePeakAtItsBin(WindowItem.FuncType type)
        {
            // 1000 points is not a power of two, as the chart's sample counts seldom are.
            List<ChartData> spectrum = ChartData.WindowFunc(Sine(1000, 50, 10000), false, 1f, new WindowItem(type));

            // 1000 input points give 500 output points, half the input. X numbers the bins 0 to
            // 499 and every point is flagged IsFFT.
            Assert.Equal(500, spectrum.Count);
            Assert.All(spectrum, data => Assert.True(data.IsFFT));
            Assert.Equal(Enumerable.Range(0, 500), spectrum.Select(data => data.Point.X));
            ChartData peak = spectrum.OrderByDescending(data => data.Point.Y).First();
            // 50 whole cycles across the window put the largest bin at index 50, whatever window
            // type is used.
            Assert.Equal(50, peak.Point.X);
            // The window's gain is taken out, so the peak is the sine's amplitude.
            Assert.InRange(peak.Point.Y, 9800, 10200);
        }

        [Fact]
        public void GivesDecibelsWhenLogIsAsked()
        {
            // 512 points holding 32 cycles of amplitude 1000 give 256 bins with the peak in bin
            // 32. In decibels the peak reads 60, since 20·log10(1000) is 60, and every bin lies
            // between 0 and 60.
            List<ChartData> spectrum = ChartData.WindowFunc(Sine(512, 32, 1000), true, 1f, new WindowItem(WindowItem.FuncType.Rectangular));

            Assert.Equal(256, spectrum.Count);
            Assert.Equal(60, spectrum[32].Point.Y);
            Assert.All(spectrum, data => Assert.InRange(data.Point.Y, 0, 60));
            // An empty input list gives an empty spectrum rather than throwing.
            Assert.Empty(ChartData.WindowFunc(new List<ChartData>(), true, 1f, new WindowItem(WindowItem.FuncType.Hanning)));
        }
    }

    public class OscillatorTests
    {
        /// <summary>
        /// Reads count 16-bit samples and asserts that the oscillator filled the whole buffer in
        /// that one call.
        /// </summary>
        private static short[] Play(WaveProviderBase oscillator, int count)
        {
            var buffer = new short[count];
            Assert.Equal(count, oscillator.Read(buffer, 0, count));
            return buffer;
        }

        private static OscillatorInfo Info(double volume, double frequency) =>
            new OscillatorInfo { Use = true, Volume = volume, Frequency = frequency };

        [Fact]
        public void SineSwingsByTheVolumeAtTheFrequency()
        {
            var oscillator = new SineWaveOscillator(Info(1000, 480));
            // The oscillator output is mono at 48000 Hz.
            Assert.Equal(48000, oscillator.WaveFormat.SampleRate);
            Assert.Equal(1, oscillator.WaveFormat.Channels);

            short[] samples = Play(oscillator, 4800);
            Assert.Equal(1000, samples.Max());
            Assert.Equal(-1000, samples.Min());
            // 480 Hz at 48000 Hz: one period every 100 samples.
            Assert.Equal(samples[25], samples[125]);
            // The sine starts at phase zero, so the first sample is 0; for the sine the peaks
            // equal Volume exactly.
            Assert.Equal(0, samples[0]);
        }

        [Fact]
        public void RectangleIsHalfUpHalfZero()
        {
            short[] samples = Play(new RectangleWaveOscillator(Info(800, 480)), 4800);

            Assert.All(samples, sample => Assert.True(sample == 800 || sample == 0));
            // About half of the 4800 samples are high: between 2300 and 2500 are at 800.
            Assert.InRange(samples.Count(sample => sample == 800), 2300, 2500);

            // 1 kHz at 48000 Hz: a thousand rises in one second.
            short[] tone = Play(new RectangleWaveOscillator(Info(800, 1000)), 48000);
            // A rise is a 0 followed by 800 in neighbouring samples. 48000 samples at 1000 Hz hold
            // 1000 periods, and 999 is allowed in case the last rise falls outside the buffer.
            Assert.InRange(tone.Zip(tone.Skip(1), (a, b) => a == 0 && b == 800 ? 1 : 0).Sum(), 999, 1000);
        }

        [Fact]
        public void TriangleRisesAndFallsAndSawtoothRisesAndDrops()
        {
            short[] triangle = Play(new TriangularWaveOscillator(Info(300, 480)), 200);
            short[] sawtooth = Play(new SawlikeWaveOscillator(Info(300, 480)), 200);

            // Both peak at Volume * pi / 3.
            Assert.Equal((short)(300 * Math.PI / 3), triangle.Max());
            // The sawtooth's highest sample may fall up to 10 short of the triangle's peak.
            Assert.InRange(sawtooth.Max(), (short)(300 * Math.PI / 3) - 10, (short)(300 * Math.PI / 3));

            int Falls(short[] wave) => wave.Zip(wave.Skip(1), (a, b) => b < a ? 1 : 0).Sum();
            // Falls counts every step down and BigDrops counts steps down of more than 100 at
            // once. 200 samples at 480 Hz span two periods of 100 samples. That gives the triangle
            // about 100 falling steps and no big drops, and the sawtooth 3 to 4 big drops.
            int BigDrops(short[] wave) => wave.Zip(wave.Skip(1), (a, b) => a - b > 100 ? 1 : 0).Sum();
            // The triangle comes down step by step over half of each period; the sawtooth drops
            // at once, twice a period of the tone.
            Assert.InRange(Falls(triangle), 90, 110);
            Assert.Equal(0, BigDrops(triangle));
            Assert.InRange(BigDrops(sawtooth), 3, 4);
        }
    }

    public class BufferedWaveStreamTests
    {
        [Fact]
        public void ReadsSampleFramesOf16And24And32Bits()
        {
            // For 16-bit stereo, 16384 is half of 32768 and reads 0.5, while -32768 reads -1. One
            // frame holds both channels, and once it is read the next call returns null.
            var pcm16 = new BufferedWaveStream(new WaveFormat(48000, 16, 2));
            byte[] data16 = BitConverter.GetBytes((short)16384).Concat(BitConverter.GetBytes((short)-32768)).ToArray();
            pcm16.Write(data16, 0, data16.Length);
            Assert.Equal(new[] { 0.5f, -1f }, pcm16.ReadNextSampleFrame());
            Assert.Null(pcm16.ReadNextSampleFrame());

            var pcm24 = new BufferedWaveStream(new WaveFormat(48000, 24, 1));
            // For 24-bit little-endian, 00 00 40 is 0x400000, half of 0x800000, so it reads 0.5.
            // 00 00 C0 is 0xC00000, which is -0x400000 in signed 24 bits, so it reads -0.5.
            byte[] data24 = { 0x00, 0x00, 0x40, 0x00, 0x00, 0xC0 };
            pcm24.Write(data24, 0, data24.Length);
            Assert.Equal(new[] { 0.5f }, pcm24.ReadNextSampleFrame());
            Assert.Equal(new[] { -0.5f }, pcm24.ReadNextSampleFrame());

            var pcm32 = new BufferedWaveStream(new WaveFormat(48000, 32, 1));
            // For 32-bit PCM, int.MinValue scales to exactly -1.
            byte[] data32 = BitConverter.GetBytes(int.MinValue);
            pcm32.Write(data32, 0, data32.Length);
            Assert.Equal(new[] { -1f }, pcm32.ReadNextSampleFrame());

            var float32 = new BufferedWaveStream(WaveFormat.CreateIeeeFloatWaveFormat(48000, 2));
            byte[] dataFloat = BitConverter.GetBytes(0.25f).Concat(BitConverter.GetBytes(-0.75f)).ToArray();
            // Only 7 of the 8 bytes of a two-float frame are written, so no frame is ready yet.
            float32.Write(dataFloat, 0, dataFloat.Length - 1);
            // A partial frame is not read.
            Assert.Null(float32.ReadNextSampleFrame());
            float32.Write(dataFloat, dataFloat.Length - 1, 1);
            Assert.Equal(new[] { 0.25f, -0.75f }, float32.ReadNextSampleFrame());
        }

        [Fact]
        public void WritesSamplesInTheStreamsFormat()
        {
            var float32 = new BufferedWaveStream(WaveFormat.CreateIeeeFloatWaveFormat(48000, 1));
            // WriteSamples takes the short array, an offset and a count. Offset 1 and count 2
            // write 16384 and -32768, which read back as floats 0.5 and -1.
            float32.WriteSamples(new short[] { 0, 16384, -32768 }, 1, 2);
            Assert.Equal(new[] { 0.5f }, float32.ReadNextSampleFrame());
            Assert.Equal(new[] { -1f }, float32.ReadNextSampleFrame());

            var pcm32 = new BufferedWaveStream(new WaveFormat(48000, 32, 1));
            pcm32.WriteSamples(new short[] { -32768 }, 0, 1);
            // A short written to a 32-bit PCM stream reads back within a small tolerance of -1
            // rather than exactly -1.
            Assert.InRange(pcm32.ReadNextSampleFrame()[0], -1f, -0.999f);

            var pcm8 = new BufferedWaveStream(new WaveFormat(48000, 8, 1));
            // The stream here is 8-bit PCM, and WriteSamples rejects it with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => pcm8.WriteSamples(new short[] { 1 }, 0, 1));
        }
    }
}
