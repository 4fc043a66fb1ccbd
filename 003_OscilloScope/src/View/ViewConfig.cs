/*
 * Enums for view choices; EnumSample carries Description texts and names a type converter, while
 * the graph enums number from 0.
 */
using System.ComponentModel;

namespace OscilloScope.View
{
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum EnumSample
    {
        [Description("選択肢1")]
        Type1,
        [Description("選択肢2")]
        Type2,
        [Description("選択肢3")]
        Type3,
    }
    public enum GraphVisibilityType
    {
        BothVisible,//0
        Ch1Only,//1
        Ch2Only//2
    }
    public enum GraphModeType
    {
        BothGraph,
        Ch1FFT,
        Ch2FFT
    }
}
