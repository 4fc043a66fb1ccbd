/*
 * Gives typed static access to settings held in the IConfiguration stored in Target, so Target
 * must be assigned before any property is read. Each property indexes Target by a dotted key such
 * as "GraphConfig.VoltPer" and casts the entry's Value to the property's type. Log settings, the
 * axis ratio limits and the input time index are read-only. The device, sample, scale, window and
 * range selections in GraphConfig also write back through the same keys.
 */
using AppFramework;
using AppFramework.Configuration;
using System.Configuration;

namespace OscilloScope.Configuration
{
    /// <summary>
    /// アプリケーションファイル設定を管理するクラス。
    /// </summary>
    /// <date>2023/02/23</date>
    public static class Config
    {
		#region Property

        /// <summary>
        /// 設定情報のインスタンスを取得または設定する。
        /// </summary>
        /// <date>2023/02/23</date>
        public static IConfiguration Target
        {
            // Null until assigned, and every other member reads through it.
            get;set;
        }

        public static int LocaleID { get { return (int)Target["LocaleID"].Value; } }
        #endregion

        #region LogConfig
        /// <summary>
        /// Read-only log settings, each under a key with the "Log." prefix.
        /// </summary>
        public static class Log
        {
            public static bool IsOutput { get { return (bool)Target["Log.IsOutput"].Value; } }

            public static int OutputLevel { get { return (int)Target["Log.OutputLevel"].Value; } }

            public static int RetentionPeriod { get { return (int)Target["Log.RetentionPeriod"].Value; } }
        }
        #endregion
        #region GraphConfig
        /// <summary>
        /// Keys here all carry the "GraphConfig." prefix; a key typed differently in the getter and
        /// setter would split one setting into two entries.
        /// </summary>
        public static class GraphConfig
        {
            /// <summary>
            /// The setter writes straight into the configuration entry, so a later get returns the
            /// new value from the same Target.
            /// </summary>
            public static string SelectedSoundDeviceName { get { return (string)Target["GraphConfig.SelectedSoundDeviceName"].Value; }
                set { Config.Target["GraphConfig.SelectedSoundDeviceName"].Value = value; } }
            public static int SelectedSampleIndex { get { return (int)Target["GraphConfig.SelectedSampleIndex"].Value; }
                set { Config.Target["GraphConfig.SelectedSampleIndex"].Value = value; } }
            public static double VoltPer { get { return (double)Target["GraphConfig.VoltPer"].Value; }
                set { Config.Target["GraphConfig.VoltPer"].Value = value; } }
            public static int WindowFuncIndex { get { return (int)Target["GraphConfig.WindowFuncIndex"].Value; }
                set { Config.Target["GraphConfig.WindowFuncIndex"].Value = value; } }
            public static int YDisplayRange { get { return (int)Target["GraphConfig.YDisplayRange"].Value; } 
                set { Config.Target["GraphConfig.YDisplayRange"].Value = value; } }
            /// <summary>
            /// These axis bounds are only read here; nothing checks that each Min is below its Max.
            /// </summary>
            public static double XRatioMax { get { return (double)Target["GraphConfig.XRatioMax"].Value; } }
            public static double XRatioMin { get { return (double)Target["GraphConfig.XRatioMin"].Value; } }
            public static double YRatioMax { get { return (double)Target["GraphConfig.YRatioMax"].Value; } }
            public static double YRatioMin { get { return (double)Target["GraphConfig.YRatioMin"].Value; } }
            public static int InputTimeIndex { get { return (int)Target["GraphConfig.InputTimeIndex"].Value; } }
        }
        #endregion
    }
}
