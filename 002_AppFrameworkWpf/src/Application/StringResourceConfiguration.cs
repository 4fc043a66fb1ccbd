namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// アプリケーションの文字列リソース構成を保持します。
    /// </summary>
    public class StringResourceConfiguration
    {
        /// <summary>
        /// Created only by the startup code and passed to the string resource callback.
        /// </summary>
        internal StringResourceConfiguration() { }

        /// <summary>
        /// LCID（ロケール ID）を取得または設定します。
        /// </summary>
        public int LocaleID { get; set; }

        /// <summary>
        /// リソースが埋め込まれている場合は true、それ以外の場合は false を取得または設定します。
        /// </summary>
        public bool IsEmbedded { get; set; }

        /// <summary>
        /// ディレクトリパスを取得または設定します。
        /// </summary>
        public string DirectoryPath { get; set; }

        /// <summary>
        /// ファイル名を取得または設定します。
        /// </summary>
        public string FileName { get; set; }
    }
}
