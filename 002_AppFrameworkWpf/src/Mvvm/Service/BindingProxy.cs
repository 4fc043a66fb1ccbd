/*
 * Holds one bindable DataContext on a Freezable. A proxy placed in resources can have its
 * DataContext bound, and elements that cannot reach that data through their own tree or a
 * RelativeSource can then bind to the proxy's DataContext through a StaticResource reference.
 */
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// MVVMで使用する際の参照できない束縛のためのプロキシクラス。
    /// </summary>
    public sealed class BindingProxy : Freezable
    {
        #region Constructors

        public BindingProxy()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Freezable needs this factory to make clones. The new proxy starts with the current
        /// DataContext value.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy()
            {
                DataContext = DataContext
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// 静的リソースへのデータ コンテキスト バインディングだと Relative Source バインディングは利用不可になるのでそのモックを DependencyObject に対して Register
        /// </summary>
        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Registered on BindingProxy with a default of null, so the proxy is empty until a binding
        /// or setter fills it.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty
            = DependencyProperty.Register("DataContext", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        #endregion
    }
}
