/*
 * Gives five colour families a ten-step scale of named string values, from 50 through 900, where
 * each value is exactly the same text as its field name.
 */
namespace AppFramework.Core.Constants;

/// <summary>
/// Fields are static readonly rather than const, so the strings are read at run time and cannot
/// appear in attribute arguments or switch case labels. A new shade should keep the pattern of a
/// value identical to its field name, since no field here breaks it.
/// </summary>
public static class WelnelorColor
{
    /*
    Tailwind colours 50, 100, 200, 300, 400, 500, 600, 700, 800, 900
    */

    public static readonly string BlueGray50 = "BlueGray50";
    /// <summary>
    /// BlueGray50 above opens the neutral family; there is no 0 or 950 step, so each family has
    /// exactly ten entries.
    /// </summary>
    public static readonly string BlueGray100 = "BlueGray100";
    public static readonly string BlueGray200 = "BlueGray200";
    public static readonly string BlueGray300 = "BlueGray300";
    public static readonly string BlueGray400 = "BlueGray400";
    public static readonly string BlueGray500 = "BlueGray500";
    public static readonly string BlueGray600 = "BlueGray600";
    public static readonly string BlueGray700 = "BlueGray700";
    public static readonly string BlueGray800 = "BlueGray800";
    public static readonly string BlueGray900 = "BlueGray900";

    /// <summary>
    /// Primary blue family. As in the Tailwind scale, lower numbers are lighter tints and higher
    /// numbers are darker shades.
    /// </summary>
    public static readonly string PrimaryBlue50 = "PrimaryBlue50";
    public static readonly string PrimaryBlue100 = "PrimaryBlue100";
    public static readonly string PrimaryBlue200 = "PrimaryBlue200";
    public static readonly string PrimaryBlue300 = "PrimaryBlue300";
    public static readonly string PrimaryBlue400 = "PrimaryBlue400";
    public static readonly string PrimaryBlue500 = "PrimaryBlue500";
    public static readonly string PrimaryBlue600 = "PrimaryBlue600";
    public static readonly string PrimaryBlue700 = "PrimaryBlue700";
    public static readonly string PrimaryBlue800 = "PrimaryBlue800";
    public static readonly string PrimaryBlue900 = "PrimaryBlue900";

    /// <summary>
    /// Secondary emerald family, with the same ten steps and the same naming rule as the other
    /// families.
    /// </summary>
    public static readonly string SecondaryEmerald50 = "SecondaryEmerald50";
    public static readonly string SecondaryEmerald100 = "SecondaryEmerald100";
    public static readonly string SecondaryEmerald200 = "SecondaryEmerald200";
    public static readonly string SecondaryEmerald300 = "SecondaryEmerald300";
    public static readonly string SecondaryEmerald400 = "SecondaryEmerald400";
    public static readonly string SecondaryEmerald500 = "SecondaryEmerald500";
    public static readonly string SecondaryEmerald600 = "SecondaryEmerald600";
    public static readonly string SecondaryEmerald700 = "SecondaryEmerald700";
    public static readonly string SecondaryEmerald800 = "SecondaryEmerald800";
    public static readonly string SecondaryEmerald900 = "SecondaryEmerald900";

    /// <summary>
    /// Amber and red both carry the Tertiary prefix, so the colour word after the prefix is what
    /// tells the two families apart.
    /// </summary>
    public static readonly string TertiaryAmber50 = "TertiaryAmber50";
    public static readonly string TertiaryAmber100 = "TertiaryAmber100";
    public static readonly string TertiaryAmber200 = "TertiaryAmber200";
    public static readonly string TertiaryAmber300 = "TertiaryAmber300";
    public static readonly string TertiaryAmber400 = "TertiaryAmber400";
    public static readonly string TertiaryAmber500 = "TertiaryAmber500";
    public static readonly string TertiaryAmber600 = "TertiaryAmber600";
    public static readonly string TertiaryAmber700 = "TertiaryAmber700";
    public static readonly string TertiaryAmber800 = "TertiaryAmber800";
    public static readonly string TertiaryAmber900 = "TertiaryAmber900";

    /// <summary>
    /// Red is the last family, which brings the total to fifty strings; a name outside them has no
    /// matching field in this class.
    /// </summary>
    public static readonly string TertiaryRed50 = "TertiaryRed50";
    public static readonly string TertiaryRed100 = "TertiaryRed100";
    public static readonly string TertiaryRed200 = "TertiaryRed200";
    public static readonly string TertiaryRed300 = "TertiaryRed300";
    public static readonly string TertiaryRed400 = "TertiaryRed400";
    public static readonly string TertiaryRed500 = "TertiaryRed500";
    public static readonly string TertiaryRed600 = "TertiaryRed600";
    public static readonly string TertiaryRed700 = "TertiaryRed700";
    public static readonly string TertiaryRed800 = "TertiaryRed800";
    public static readonly string TertiaryRed900 = "TertiaryRed900";

}
