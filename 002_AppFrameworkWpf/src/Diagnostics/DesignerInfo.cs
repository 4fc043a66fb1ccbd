using System.ComponentModel;
using System.Windows;

namespace AppFramework.Diagnostics
{
    /// <summary>
    /// Tells whether the code runs inside a designer.
    /// </summary>
    public static class DesignerInfo
    {
        /// <summary>
        /// True when a designer host has set the default of IsInDesignMode.
        /// </summary>
        public static bool IsDesignMode =>
            (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
    }
}
