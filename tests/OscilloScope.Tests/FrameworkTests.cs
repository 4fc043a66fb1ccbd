/*
 * Tests of the AppFramework library through its public calls: JSON configuration loading and
 * saving, string-resource loading with locale fallback, the service container's injection and
 * lifetimes, and log routing and filtering. A test that needs files creates a TempDirectory,
 * writes JSON input into it, runs a loader on those paths and checks the container that was
 * filled. The using declaration deletes the folder when the test method ends. Each test builds its
 * own Configuration, StringResourceContainer, ServiceContainer or LogManager. The only shared
 * state touched is CultureInfo.CurrentCulture, which one test sets and then restores.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AppFramework.Collections;
using AppFramework.ComponentModel;
using AppFramework.Configuration;
using AppFramework.Logging;
using Xunit;

namespace OscilloScope.Tests
{
    /// <summary>
    /// A folder under the system temp path with a unique name. It is created on construction and
    /// deleted with its contents on Dispose. The GUID in "N" format is 32 hex digits with no
    /// dashes, so tests running side by side never get the same folder.
    /// </summary>
    public sealed class TempDirectory : IDisposable
    {
        public TempDirectory()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "oscilloscope-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        /// <summary>
        /// Writes the text to a file directly inside the folder, overwriting any file of that name.
        /// It returns the full path, so the result can go straight to a loader.
        /// </summary>
        public string Write(string name, string text)
        {
            string file = System.IO.Path.Combine(Path, name);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// The recursive delete also removes subfolders a test created, such as the "sub" folder
        /// that a save writes into.
        /// </summary>
        public void Dispose() => Directory.Delete(Path, true);
    }

    public class ConfigurationTests
    {
        [Fact]
        public void LoadChangeSaveAndLoadAgain()
        {
            using var dir = new TempDirectory();
            // The input is an array of settings, each with id, readOnly, valueType and value.
            // valueType is given both as a C# alias (int, string, bool) and as a full type name
            // (System.Double). Every value is a string that the loader converts to that type.
            string input = dir.Write("in.json", @"[
  { ""id"": ""Count"", ""readOnly"": false, ""valueType"": ""int"", ""value"": ""3"" },
  { ""id"": ""Ratio"", ""readOnly"": false, ""valueType"": ""System.Double"", ""value"": ""0.5"" },
  { ""id"": ""Name"", ""readOnly"": false, ""valueType"": ""string"", ""value"": ""abc"" },
  { ""id"": ""Fixed"", ""readOnly"": true, ""valueType"": ""bool"", ""value"": ""true"" }
]");
            var loader = new JsonConfigurationLoader();
            var config = new AppFramework.Configuration.Configuration();
            loader.Load(input, config);

            Assert.Equal(3, config.GetValue<int>("Count"));
            Assert.Equal(0.5, config.GetValue<double>("Ratio"));
            Assert.True(config.GetValue<bool>("Fixed"));
            // A read-only setting loads and reads normally, but assigning to it throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => config["Fixed"].Value = false);

            config["Count"].Value = 7;
            config["Name"].Value = "xyz";
            // The "sub" folder does not exist yet, so this only passes if Save creates missing
            // folders on the way to the file.
            string output = Path.Combine(dir.Path, "sub", "out.json");
            loader.Save(output, config);

            // Reloading into a new Configuration shows that the values come from the saved file,
            // not from the object already in memory.
            var reloaded = new AppFramework.Configuration.Configuration();
            loader.Load(output, reloaded);
            Assert.Equal(7, reloaded.GetValue<int>("Count"));
            Assert.Equal("xyz", reloaded.GetValue<string>("Name"));
            Assert.Equal(0.5, reloaded.GetValue<double>("Ratio"));
            // Read-only settings are not written back.
            Assert.False(reloaded.Contains("Fixed"));
        }

        [Fact]
        public void BadValueTypeOrValueThrowsConfigurationException()
        {
            using var dir = new TempDirectory();
            var loader = new JsonConfigurationLoader();

            // Three failures are checked: a type name that cannot be resolved, a value that does
            // not parse as its type, and a missing file. All three come out as
            // ConfigurationException, and for the missing file the FileNotFoundException is kept
            // as the inner exception.
            string unknownType = dir.Write("type.json", @"[{ ""id"": ""A"", ""readOnly"": false, ""valueType"": ""No.Such.Type"", ""value"": ""1"" }]");
            var e = Assert.Throws<ConfigurationException>(() => loader.Load(unknownType, new AppFramework.Configuration.Configuration()));
            Assert.Contains("value type is invalid", e.Message);

            string badValue = dir.Write("value.json", @"[{ ""id"": ""A"", ""readOnly"": false, ""valueType"": ""int"", ""value"": ""one"" }]");
            e = Assert.Throws<ConfigurationException>(() => loader.Load(badValue, new AppFramework.Configuration.Configuration()));
            Assert.Contains("value is invalid", e.Message);

            var missing = Assert.Throws<ConfigurationException>(() => loader.Load(Path.Combine(dir.Path, "none.json"), new AppFramework.Configuration.Configuration()));
            Assert.IsType<FileNotFoundException>(missing.InnerException);
        }

        [Fact]
        public void HexUnsignedAndCommaDecimalCultureValuesRoundTrip()
        {
            using var dir = new TempDirectory();
            // For uint the loader reads "0xFF" as hexadecimal, which gives 255.
            string input = dir.Write("in.json", @"[
  { ""id"": ""Mask"", ""readOnly"": false, ""valueType"": ""uint"", ""value"": ""0xFF"" },
  { ""id"": ""Ratio"", ""readOnly"": false, ""valueType"": ""double"", ""value"": ""0.5"" }
]");
            var loader = new JsonConfigurationLoader();
            var config = new AppFramework.Configuration.Configuration();
            loader.Load(input, config);
            Assert.Equal(255u, config.GetValue<uint>("Mask"));

            // The culture is saved here and restored in finally, so a failing assert cannot leave
            // de-DE set for later tests on this thread.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE, culture-sensitive formatting writes 1.25 as "1,25". Getting 1.25
                // back shows that Save and Load agree on the number format whatever the current
                // culture is.
                CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                config["Ratio"].Value = 1.25;
                string output = Path.Combine(dir.Path, "out.json");
                loader.Save(output, config);
                var reloaded = new AppFramework.Configuration.Configuration();
                loader.Load(output, reloaded);
                Assert.Equal(1.25, reloaded.GetValue<double>("Ratio"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GenericPropertyWithoutValueReadsTheDefault()
        {
            // A property built from only an id and a read-only flag gives default(int), which is
            // 0, when read without a value.
            Assert.Equal(0, new ConfigurationProperty<int>("Count", false).Value);
        }
    }

    public class StringResourceTests
    {
        [Fact]
        public void LoadsTheRequestedLocaleAndFallsBackToTheDefault()
        {
            using var dir = new TempDirectory();
            // The table maps LCID keys to per-locale files named relative to the table's own
            // folder. defaultLcid names the locale used when the requested one is not listed.
            string table = dir.Write("locales.json", @"{ ""defaultLcid"": 1041, ""locales"": { ""1041"": ""ja.json"", ""1033"": ""en.json"" } }");
            dir.Write("ja.json", @"{ ""Label.OK"": ""はい"", ""Label.Empty"": null }");
            dir.Write("en.json", @"{ ""Label.OK"": ""Yes"" }");
            var loader = new JsonStringResourceLoader();

            var english = new StringResourceContainer();
            loader.Load(table, english, 1033);
            Assert.Equal(1033, english.LocaleID);
            Assert.Equal("Yes", english["Label.OK"]);

            var fallback = new StringResourceContainer();
            // 1036 has no entry in the table, so the loader falls back to defaultLcid 1041, and
            // LocaleID reports 1041, not the requested LCID.
            loader.Load(table, fallback, 1036);
            Assert.Equal(1041, fallback.LocaleID);
            Assert.Equal("はい", fallback["Label.OK"]);
            // A JSON null is stored as an empty string. A key that is absent from the file throws
            // KeyNotFoundException instead.
            Assert.Equal(string.Empty, fallback["Label.Empty"]);
            Assert.Throws<KeyNotFoundException>(() => fallback["Label.None"]);

            // After Merge the loaded entries still read the same, and the container can still be
            // searched for a key.
            fallback.Merge();
            Assert.Equal("はい", fallback["Label.OK"]);
            Assert.Contains("Label.OK", fallback);
        }

        [Fact]
        public void DuplicateLocaleOrMissingFileThrows()
        {
            using var dir = new TempDirectory();
            var loader = new JsonStringResourceLoader();

            // "01041" and "1041" differ as text but parse to the same LCID, so the loader rejects
            // them as duplicates.
            string duplicate = dir.Write("dup.json", @"{ ""defaultLcid"": 1041, ""locales"": { ""1041"": ""ja.json"", ""01041"": ""ja.json"" } }");
            var e = Assert.Throws<StringResourceContainerException>(() => loader.Load(duplicate, new StringResourceContainer(), 1041));
            Assert.Contains("duplicated", e.Message);

            // A table entry that names a file which does not exist fails with
            // StringResourceContainerException.
            string noFile = dir.Write("nofile.json", @"{ ""defaultLcid"": 1041, ""locales"": { ""1041"": ""missing.json"" } }");
            Assert.Throws<StringResourceContainerException>(() => loader.Load(noFile, new StringResourceContainer(), 1041));
        }
    }

    public class ServiceContainerTests
    {
        /// <summary>
        /// Consumer's constructor needs an IClock and an ILogManager, so building it checks that
        /// CreateInstance fills each parameter from the registrations.
        /// </summary>
        public interface IClock { }
        public class Clock : IClock { }
        public class Consumer
        {
            public Consumer(IClock clock, ILogManager logManager)
            {
                Clock = clock;
                LogManager = logManager;
            }

            public IClock Clock { get; }
            public ILogManager LogManager { get; }
        }

        [Fact]
        public void CreateInstanceInjectsRegisteredServices()
        {
            using var container = new ServiceContainer();
            var logManager = new LogManager();
            // Registering a service with an implementation and a lifetime lets the container build
            // the object itself. Register<ILogManager>(logManager) hands out that exact object,
            // which Assert.Same checks below.
            container.Register<IClock, Clock>(LifeTime.Singleton);
            container.Register<ILogManager>(logManager);

            // Consumer itself is never registered; CreateInstance builds it by resolving each
            // constructor parameter from the container.
            var consumer = container.CreateInstance<object>(typeof(Consumer)) as Consumer;

            Assert.NotNull(consumer);
            Assert.Same(logManager, consumer.LogManager);
            // With the Singleton lifetime, the Clock injected into Consumer is the same object
            // that GetInstance returns later.
            Assert.Same(container.GetInstance<IClock>(), consumer.Clock);
        }

        [Fact]
        public void LifetimesAndRegistrationRules()
        {
            using var container = new ServiceContainer();
            // With the Transient lifetime, each GetInstance call builds a new Clock.
            container.Register<IClock, Clock>(LifeTime.Transient);
            Assert.NotSame(container.GetInstance<IClock>(), container.GetInstance<IClock>());

            // A second registration of the same service throws unless overwrite is true. Here
            // overwrite replaces the transient registration with a singleton one.
            Assert.Throws<ServiceContainerException>(() => container.Register<IClock, Clock>(LifeTime.Singleton));
            container.Register<IClock, Clock>(LifeTime.Singleton, overwrite: true);
            Assert.Same(container.GetInstance<IClock>(), container.GetInstance<IClock>());

            // ILogManager is not registered in this container, so Consumer cannot be built and
            // CreateInstance throws. TryGetInstance reports the same absence by returning false
            // instead of throwing.
            Assert.Throws<ServiceContainerException>(() => container.CreateInstance<object>(typeof(Consumer)));
            Assert.False(container.TryGetInstance(out ILogManager _));
        }
    }

    public class LogManagerTests
    {
        /// <summary>
        /// Records each write in memory so a test can see what reached the sink; the timestamp is
        /// dropped.
        /// </summary>
        private sealed class Sink : ILogSink
        {
            public List<(LogLevel Level, string Source, string Content)> Entries { get; } = new List<(LogLevel, string, string)>();

            public void Write(LogLevel level, DateTimeOffset timestamp, string source, string content) => Entries.Add((level, source, content));
        }

        [Fact]
        public void RoutesByIdentifier()
        {
            var manager = new LogManager();
            var sink0 = new Sink();
            var sink1 = new Sink();
            var all = new Sink();
            // A sink added without an identifier listens on 0 and one added with 1 listens on 1.
            // The sink added with -1 receives every identifier's output, as the asserts below
            // show.
            manager.AddLogSink(sink0);
            manager.AddLogSink(sink1, 1);
            manager.AddLogSink(all, -1);

            manager.GetLogger("Model").Error("zero");
            // A logger from GetLogger with identifier 1 reaches only sink1 and the -1 sink.
            manager.GetLogger("View", 1).Write(LogLevel.Info, DateTimeOffset.Now, "one");

            Assert.Equal(new[] { "zero" }, sink0.Entries.Select(x => x.Content));
            Assert.Equal(new[] { "one" }, sink1.Entries.Select(x => x.Content));
            Assert.Equal(new[] { "zero", "one" }, all.Entries.Select(x => x.Content));
            // The source is the logger's name, a dot and the calling method's name, which here
            // gives "Model.RoutesByIdentifier".
            Assert.Equal((LogLevel.Error, "Model." + nameof(RoutesByIdentifier), "zero"), sink0.Entries[0]);

            Assert.True(manager.RemoveLogSink(sink1, 1));
            // After RemoveAllLogSinks no sink receives "gone". sink0 keeps its single entry and
            // the -1 sink stays at 2, so sinks on -1 are removed too.
            manager.RemoveAllLogSinks();
            manager.GetLogger("Model").Error("gone");
            Assert.Single(sink0.Entries);
            Assert.Equal(2, all.Entries.Count);
        }

        [Fact]
        public void WritesOnlyWhileEnabledAndAtTheOutputLevel()
        {
            // The manager's OutputLevel is the lowest level written, so the Info write just below
            // is dropped and only Warning passes.
            var manager = new LogManager { OutputLevel = LogLevel.Warning };
            var sink = new Sink();
            manager.AddLogSink(sink);
            ILogger logger = manager.GetLogger(this);

            logger.Write(LogLevel.Info, DateTimeOffset.Now, "below the manager's level");
            logger.Write(LogLevel.Warning, DateTimeOffset.Now, "written");
            // A logger's own OutputLevel filters as well: Fatal drops the Error write. Once it is
            // put back to Trace, only the logger's IsEnabled and the manager's IsOutputEnabled can
            // stop a write, and each of them does so on its own.
            logger.OutputLevel = LogLevel.Fatal;
            logger.Error("below the logger's level");
            logger.OutputLevel = LogLevel.Trace;
            logger.IsEnabled = false;
            logger.Error("logger disabled");
            logger.IsEnabled = true;
            manager.IsOutputEnabled = false;
            logger.Error("manager disabled");

            Assert.Equal(new[] { "written" }, sink.Entries.Select(x => x.Content));
        }
    }
}
