/*
 * Wraps one kind of FFT window function for the settings dialog and maps it to a display name from
 * the string resources, looked up again on each read.
 */
using OscilloScope.View.Resources;

namespace OscilloScope.Logics
{
    /// <summary>
    /// FFTの窓関数の選択肢を表します。
    /// </summary>
    public class WindowItem
    {
        /// <summary>
        /// 窓関数の種類
        /// </summary>
        public enum FuncType
        {
            /// <summary>
            /// Declaration order gives the values 0 to 3, so reordering the members changes the
            /// number of each kind.
            /// </summary>
            Rectangular,
            Hanning,
            Hamming,
            FlatTop
        }

        public WindowItem(FuncType type)
        {
            Type = type;
        }

        /// <summary>
        /// 窓関数の種類
        /// </summary>
        public FuncType Type { get; }

        /// <summary>
        /// 設定ダイアログに表示する窓関数の名称
        /// </summary>
        public string Name
        {
            get
            {
                switch (Type)
                {
                    case FuncType.Hanning: return StringResource.Label.ConfigDialog.FuncNameHanning;
                    case FuncType.Hamming: return StringResource.Label.ConfigDialog.FuncNameHamming;
                    case FuncType.FlatTop: return StringResource.Label.ConfigDialog.FuncNameFlatTop;
                    // Rectangular, and any value outside the named members, both fall back to the
                    // rectangular name.
                    default: return StringResource.Label.ConfigDialog.FuncNameRect;
                }
            }
        }
    }
}
