/*
 * An attribute that may appear several times on a class; each non-blank ID becomes one named mutex
 * that ApplicationBase uses to detect a second running instance.
 */
using System;

namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// プログラムの複数起動を防止するための設定を表します。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MultipleStartupPreventionAttribute : Attribute
    {
        public MultipleStartupPreventionAttribute(string id)
        {
            PreventionID = id;
        }

        /// <summary>
        /// 複数起動を防止するためのIDを取得します。
        /// </summary>
        internal string PreventionID { get; private set; }
    }
}
