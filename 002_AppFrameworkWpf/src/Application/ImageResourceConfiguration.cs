namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// アプリケーションの画像リソース構成を保持します。
    /// </summary>
    public class ImageResourceConfiguration
    {
        /// <summary>
        /// Created only by the startup code and passed to the image resource callback.
        /// </summary>
        internal ImageResourceConfiguration() { }

        /// <summary>
        /// ディレクトリパスを取得または設定します。
        /// </summary>
        public string DirectoryPath { get; set; }

        /// <summary>
        /// リソースが埋め込まれている場合は true、それ以外の場合は false を取得または設定します。
        /// </summary>
        public bool IsEmbedded { get; set; }
    }
}
