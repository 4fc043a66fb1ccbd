using AppFramework;

namespace OscilloScope.Model.Service
{
    /// <summary>
    /// オーディオ機器と相互作用するサービス機能を提供するインタフェースを表します。
    /// </summary>
    /// <date>2023/02/23</date>
    public interface IAudioController : IDisposableObject
    {
    }
}
