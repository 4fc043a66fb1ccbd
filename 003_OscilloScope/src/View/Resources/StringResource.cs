/*
 * Exposes localized strings as static properties whose nesting mirrors their resource keys, so
 * Label.MainWindow.SaveCSV reads Container["Label.MainWindow.SaveCSV"]. Nothing is cached: each
 * property read looks the key up in whatever container is assigned at that moment. Container must
 * therefore be set before the first read, and assigning a new one changes every string on its next
 * read. Each key is a literal inside its getter, so renaming a property leaves its key unchanged.
 */
using AppFramework.Collections;


namespace OscilloScope.View.Resources
{
    /// <summary>
    /// 文字列リソースにアクセスするためのメソッド群を提供します。
    /// </summary>
    public static class StringResource
    {
        /// <summary>
        /// 文字列リソースコンテナを取得/設定します。
        /// </summary>
        public static IStringResourceContainer Container { get; set; }

        #region Message
        /// <summary>
        /// メッセージの文字列リソースキーに該当する文字列を取得します。
        /// </summary>
        public static class Message
        {
            /// <summary>
            /// Keys here start with "Message.". The Alert.Message class below uses "Alert.Message."
            /// instead, so the two groups never share entries.
            /// </summary>
            public static string FileSaveCompleted => Container["Message.FileSaveCompleted"];
            public static string FileSaveFailed => Container["Message.FileSaveFailed"];

        }
        #endregion Message

        #region Label
        /// <summary>
        /// ラベルの文字列リソースキーに該当する文字列を取得します。
        /// </summary>
        public static class Label
        {
            /// <summary>
            /// Labels used across windows. Each key is "Label.Common." followed by the property
            /// name; for example, Cancel reads "Label.Common.Cancel".
            /// </summary>
            public static class Common
            {
                /// <summary>
                /// This is a getter, not a stored value. Two reads of OK can return different text
                /// if Container is replaced between them.
                /// </summary>
                public static string OK => Container["Label.Common.OK"];
                public static string Cancel => Container["Label.Common.Cancel"];
                public static string Yes => Container["Label.Common.Yes"];
                public static string No => Container["Label.Common.No"];
                public static string Notice => Container["Label.Common.Notice"];
                public static string Confirmation => Container["Label.Common.Confirmation"];
                public static string Warning => Container["Label.Common.Warning"];
                public static string Error => Container["Label.Common.Error"];
                public static string Enable => Container["Label.Common.Enable"];
                public static string Disable => Container["Label.Common.Disable"];
                public static string ON => Container["Label.Common.ON"];
                public static string OFF => Container["Label.Common.OFF"];
                public static string Exit => Container["Label.Common.Exit"];
                public static string Next => Container["Label.Common.Next"];
                public static string Back => Container["Label.Common.Back"];
                public static string Start => Container["Label.Common.Start"];
                public static string Stop => Container["Label.Common.Stop"];
                public static string Open => Container["Label.Common.Open"];
                public static string Save => Container["Label.Common.Save"];
            }

            /// <summary>
            /// Main window keys use the "Label.MainWindow." prefix. A lookup matches only when the
            /// resource data spells the key exactly as written in the getter.
            /// </summary>
            public static class MainWindow
            {
                public static string SampleStart => Container["Label.MainWindow.SampleStart"];
                public static string SampleEnd => Container["Label.MainWindow.SampleEnd"];
                public static string ClearGraph => Container["Label.MainWindow.ClearGraph"];
                public static string SampleReset => Container["Label.MainWindow.SampleReset"];
                public static string SaveCSV => Container["Label.MainWindow.SaveCSV"];
                public static string EnableOTrigger => Container["Label.MainWindow.EnableOTrigger"];
                public static string TriggerLebel => Container["Label.MainWindow.TriggerLebel"];
                public static string UpTrigger => Container["Label.MainWindow.UpTrigger"];
                public static string DownTrigger => Container["Label.MainWindow.DownTrigger"];
                public static string InputTime => Container["Label.MainWindow.InputTime"];
                public static string DisplayBothWave => Container["Label.MainWindow.DisplayBothWave"];
                /// <summary>
                /// The FFT entries are one key per channel, so Ch1 and Ch2 can carry different
                /// text.
                /// </summary>
                public static string DisplayFFTCh1 => Container["Label.MainWindow.DisplayFFTCh1"];
                public static string DisplayFFTCh2 => Container["Label.MainWindow.DisplayFFTCh2"];
                public static string DisplayBothGraph => Container["Label.MainWindow.DisplayBothGraph"];
                public static string DisplayCh1GraphOnly => Container["Label.MainWindow.DisplayCh1GraphOnly"];
                public static string DisplayCh2GraphOnly => Container["Label.MainWindow.DisplayCh2GraphOnly"];
                public static string EnableLog => Container["Label.MainWindow.EnableLog"];
                public static string EnableAuto => Container["Label.MainWindow.EnableAuto"];
                public static string Ymag => Container["Label.MainWindow.Ymag"];
                public static string Xmag => Container["Label.MainWindow.Xmag"];
                public static string YOriginZero => Container["Label.MainWindow.YOriginZero"];
                /// <summary>
                /// Graph names are also per channel, with one key for Ch1 and one for Ch2.
                /// </summary>
                public static string GraphNameCh1 => Container["Label.MainWindow.GraphNameCh1"];
                public static string GraphNameCh2 => Container["Label.MainWindow.GraphNameCh2"];
                /// <summary>
                /// The time axis and the FFT axis each have their own unit key, so the two can be
                /// worded independently.
                /// </summary>
                public static string XUnit => Container["Label.MainWindow.XUnit"];
                public static string XUnitFFT => Container["Label.MainWindow.XUnitFFT"];
                public static string GraphLabelFFT => Container["Label.MainWindow.GraphLabelFFT"];
                public static string YUnit => Container["Label.MainWindow.YUnit"];
                public static string GraphModeHeader => Container["Label.MainWindow.GraphModeHeader"];
                public static string FFTModeHeader => Container["Label.MainWindow.FFTModeHeader"];
                public static string OpenConfigButton => Container["Label.MainWindow.OpenConfigButton"];
                public static string CSVSaveDialogTitle => Container["Label.MainWindow.CSVSaveDialogTitle"];
                public static string CSVFile => Container["Label.MainWindow.CSVFile"];

            }

            /// <summary>
            /// Config dialog strings use the "Label.ConfigDialog." prefix, with one key per tab and
            /// per label.
            /// </summary>
            public static class ConfigDialog
            {
                public static string TabInput => Container["Label.ConfigDialog.TabInput"];
                public static string TabFFTAnalyze => Container["Label.ConfigDialog.TabFFTAnalyze"];
                public static string LabelSoundDevice => Container["Label.ConfigDialog.LabelSoundDevice"];
                public static string LabelSample => Container["Label.ConfigDialog.LabelSample"];
                public static string LabelVoltPer => Container["Label.ConfigDialog.LabelVoltPer"];
                public static string LabelWindowFunc => Container["Label.ConfigDialog.LabelWindowFunc"];
                /// <summary>
                /// There is one key per window function name. Adding a function to the dialog needs
                /// a new property here and a matching entry in the resource data.
                /// </summary>
                public static string FuncNameRect => Container["Label.ConfigDialog.FuncNameRect"];
                public static string FuncNameHanning => Container["Label.ConfigDialog.FuncNameHanning"];
                public static string FuncNameHamming => Container["Label.ConfigDialog.FuncNameHamming"];
                public static string FuncNameFlatTop => Container["Label.ConfigDialog.FuncNameFlatTop"];
                public static string YDisplayRange => Container["Label.ConfigDialog.YDisplayRange"];
            }

            /// <summary>
            /// Calibration dialog strings use the "Label.CalibrationDialog." prefix: a title, five
            /// numbered explanation texts and the button captions.
            /// </summary>
            public static class CalibrationDialog
            {
                public static string Calibration => Container["Label.CalibrationDialog.Calibration"];
                /// <summary>
                /// The number is part of the key, so Explain1 reads
                /// "Label.CalibrationDialog.Explain1". A sixth text would need its own property.
                /// </summary>
                public static string Explain1 => Container["Label.CalibrationDialog.Explain1"];
                public static string Explain2 => Container["Label.CalibrationDialog.Explain2"];
                public static string Explain3 => Container["Label.CalibrationDialog.Explain3"];
                public static string Explain4 => Container["Label.CalibrationDialog.Explain4"];
                public static string Explain5 => Container["Label.CalibrationDialog.Explain5"];
                /// <summary>
                /// Button captions keep the Button prefix in both the property name and the key,
                /// for example "Label.CalibrationDialog.ButtonApply".
                /// </summary>
                public static string ButtonApply => Container["Label.CalibrationDialog.ButtonApply"];
                public static string ButtonSave => Container["Label.CalibrationDialog.ButtonSave"];
                public static string ButtonInit => Container["Label.CalibrationDialog.ButtonInit"];
                public static string ButtonClose => Container["Label.CalibrationDialog.ButtonClose"];
                public static string Oscillator => Container["Label.CalibrationDialog.Oscillator"];
            }

            /// <summary>
            /// Oscillator dialog strings use the "Label.OscillatorDialog." prefix, one key per
            /// caption.
            /// </summary>
            public static class OscillatorDialog
            {
                public static string Title => Container["Label.OscillatorDialog.Title"];
                public static string EnableOscillator => Container["Label.OscillatorDialog.EnableOscillator"];
                public static string Wave => Container["Label.OscillatorDialog.Wave"];
                public static string Volume => Container["Label.OscillatorDialog.Volume"];
                public static string Frequency => Container["Label.OscillatorDialog.Frequency"];
            }
        }
        #endregion Label

        #region Alert
        /// <summary>
        /// アラートの文字列リソースキーに該当する文字列を取得します。
        /// </summary>
        public static class Alert
        {
            /// <summary>
            /// The nested Message and Title classes give each alert a pair of keys. NoSoundDevice
            /// reads both "Alert.Message.NoSoundDevice" and "Alert.Title.NoSoundDevice", so each
            /// alert needs two entries in the resource data.
            /// </summary>
            public static class Message
            {
                public static string NoSoundDevice => Container["Alert.Message.NoSoundDevice"];
            }

            public static class Title
            {
                public static string NoSoundDevice => Container["Alert.Title.NoSoundDevice"];
            }
        }

        #endregion Alert

        #region Description
        /// <summary>
        /// Descriptions follow the same lookup pattern under the "Description." prefix.
        /// </summary>
        public static class Description
        {
            /// <summary>
            /// One key per wave shape, each read as "Description.Wave." plus the property name, for
            /// example "Description.Wave.Sawlike".
            /// </summary>
            public static class Wave
            {
                public static string Sine => Container["Description.Wave.Sine"];
                public static string Triangle => Container["Description.Wave.Triangle"];
                public static string Rectangle => Container["Description.Wave.Rectangle"];
                public static string Sawlike => Container["Description.Wave.Sawlike"];
            }
        }
        #endregion Description
    }
}
