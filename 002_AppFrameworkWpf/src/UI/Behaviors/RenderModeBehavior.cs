/*
 * Sets the WPF rendering mode of the window it is attached to. The mode is applied when the window
 * raises SourceInitialized, the point at which its HwndSource exists. If the behavior is attached
 * after that event, the mode is not applied. The RenderMode property defaults to
 * RenderMode.Default.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// 指定ウィンドウのレンダリングモードを制御する Behavior。
    /// </summary>
    public class RenderModeBehavior : Behavior<Window>
    {
        #region Constructors

        public RenderModeBehavior()
        {
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();

            // The window handle and composition target do not exist before SourceInitialized, so
            // the change waits for that event.
            AssociatedObject.SourceInitialized += Window_SourceInitialized;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SourceInitialized -= Window_SourceInitialized;

            base.OnDetaching();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // RenderMode is read at this moment; changing the property after the event has no
            // effect.
            SetRenderMode(AssociatedObject, RenderMode);
        }

        #endregion

        #region Properties

        /// <summary>
        /// レンダリングモードを取得または設定する。
        /// </summary>
        public RenderMode RenderMode { get; set; }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns the mode that was replaced, or null when there is no window, no HwndSource or no
        /// composition target. In that case nothing is changed.
        /// </summary>
        private static RenderMode? SetRenderMode(Window window, RenderMode renderMode)
        {
            RenderMode? oldRenderMode = null;

            if (window is not null)
            {
                if (PresentationSource.FromVisual(window) is HwndSource source && source.CompositionTarget is not null)
                {
                    oldRenderMode = source.CompositionTarget.RenderMode;

                    source.CompositionTarget.RenderMode = renderMode;
                }
            }

            return oldRenderMode;
        }

        #endregion
    }
}
