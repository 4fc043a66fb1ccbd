namespace OscilloScope.View.Resources
{
    using AppFramework.Wpf.Collections;

    /// <summary>
    /// How to use:
    ///                 Image  img = ImageResource.Container[path to png file without .png - i.e. "StatusBar/Enable"];
    /// </summary>
    public static class ImageResource
    {
        /// <summary>
        /// WPF用リソースコンテナです。
        /// </summary>
        public static IImageResourceContainer Container { get; set; }
    }
}
