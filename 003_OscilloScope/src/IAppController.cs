using OscilloScope.Model;

namespace OscilloScope
{
    /// <summary>
    /// アプリケーションのコントローラを表すインタフェースです。
    /// アプリケーションのコントローラは、モデルに対する宣言的メソッド呼び出しを行い、アプリケーションの振る舞いを定義する『ビジネスルール』の実行を行います。
    /// </summary>
    /// <date>2023/02/23</date>
    public interface IAppController
    { 
        /// <summary>
        /// アプリケーションのモデルを参照取得する。
        /// </summary>
        /// <date>2023/02/23</date>
        AppModel Model { get; }

        /// <summary>
        /// アプリケーションコントローラーを初期化・更新します。
        /// </summary>
        void Initialize();
    }
}
