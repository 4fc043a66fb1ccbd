using System.Windows.Media.Imaging;

namespace AppFramework.Wpf.Collections
{
    /// <summary>
    /// Image lookup by ID, read from RootPath or from embedded resources.
    /// </summary>
    public interface IImageResourceContainer
    {
        /// <summary>
        /// 画像が配置されているディレクトリが格納されているディレクトリのパスを取得または設定します。
        /// </summary>
        string RootPath { get; set; }

        /// <summary>
        /// リソースが埋め込まれているか取得または設定します。
        /// </summary>
        bool IsEmbedded { get; set; }

        /// <summary>
        /// 指定されたIDに該当する BitmapImage オブジェクトを取得します。
        /// </summary>
        /// <param name="id">BitmapImage オブジェクトを特定するためのID</param>
        BitmapImage this[string id] { get; }

        /// <summary>
        /// 指定されたIDに該当する BitmapImage オブジェクトを指定された参照変数に格納します。
        /// ただし、該当する BitmapImage オブジェクトが見付からなかった場合は false を戻り値として返します。
        /// </summary>
        /// <param name="id">BitmapImage オブジェクトを特定するためのID</param>
        /// <param name="image">BitmapImage オブジェクトのコピーが格納される参照変数</param>
        bool TryGet(string id, out BitmapImage image);
    }
}
