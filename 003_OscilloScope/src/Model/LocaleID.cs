/*
 * Enum values are standard Windows locale identifiers, such as 1033 and 1041. Unknown is 0, and
 * each Description holds a Japanese display name.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace OscilloScope.Model
{
    /// <summary>
    /// ロケールID
    /// </summary>
    public enum LocaleID
    {
        Unknown = 0,

       [Description("日本語")] Japanese = 1041,
       [Description("英語")] English = 1033,
       [Description("ドイツ語")] German = 1031,
       [Description("フランス語")] French = 1036,
       [Description("中国語")] Chinese = 2052,
       [Description("ロシア語")] Russian = 1049,
    }

  
}
