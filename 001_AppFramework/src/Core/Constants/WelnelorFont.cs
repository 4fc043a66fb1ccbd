/*
 * Lists font family names as constants: nine weights of the Inter typeface and six Font Awesome
 * styles.
 */
namespace AppFramework.Core.Constants;

public static class WelnelorFont
{
    // Inter Regular
    public const string Thin = "Inter-100";
    /// <summary>
    /// The number after "Inter-" is the CSS weight value, so 400 is regular and 700 is bold.
    /// </summary>
    public const string ExtraLight = "Inter-200";
    public const string Light = "Inter-300";
    public const string Regular = "Inter-400";
    public const string Medium = "Inter-500";
    public const string SemiBold = "Inter-600";
    public const string Bold = "Inter-700";
    public const string ExtraBold = "Inter-800";
    public const string Black = "Inter-900";

    // FontAwesome
    public const string FaBrands = "Brands";
    /// <summary>
    /// "Regular" here is a Font Awesome style, separate from the Inter Regular weight, which is
    /// "Inter-400".
    /// </summary>
    public const string FaRegular = "Regular";
    public const string FaDuotone = "Duotone";
    public const string FaLight = "Light";
    public const string FaSolid = "Solid";
    public const string FaThin = "Thin";
}
