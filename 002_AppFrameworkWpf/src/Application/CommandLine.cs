/*
 * Holds the raw command-line strings together with a parallel array of parsed arguments, where a
 * leading '/' or '-' marks a switch.
 */
using System;

namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// コマンドラインを表します。
    /// </summary>
    public sealed class CommandLine
    {
        internal CommandLine(string[] args)
        {
            OriginalArguments = args;
            // Arguments[i] always corresponds to OriginalArguments[i]. An empty array makes
            // IsEmpty true.
            Arguments = new CommandLineArgument[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Arguments[i] = new CommandLineArgument(args[i]);
            }
        }

        /// <summary>
        /// 解析されていない引数を取得します。
        /// </summary>
        public string[] OriginalArguments { get; private set; }

        /// <summary>
        /// 解析済みの引数を取得します。
        /// </summary>
        public CommandLineArgument[] Arguments { get; private set; }

        /// <summary>
        /// 引数を持たない場合は true、それ以外の場合は false を返します。
        /// </summary>
        public bool IsEmpty { get { return Arguments.Length == 0; } }
    }

    /// <summary>
    /// コマンドラインの引数を表します。。
    /// </summary>
    public sealed class CommandLineArgument
    {
        internal CommandLineArgument(string arg)
        {
            String = string.Empty;
            IsSwitch = false;
            if (!string.IsNullOrEmpty(arg))
            {
                char[] chars = arg.ToCharArray();
                // For example, "/Verbose" becomes the switch "verbose", "-" alone is a switch with
                // an empty String, and "file.txt" keeps its case. Null or empty input gives a
                // non-switch with an empty String.
                if (chars[0] == '/' || chars[0] == '-')
                {
                    IsSwitch = true;
                    String = arg.Substring(1).ToLower();
                }
                else
                {
                    String = arg;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // An exact type match is required.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            var arg = obj as CommandLineArgument;

            if (this.IsSwitch != arg.IsSwitch)
            {
                return false;
            }
            if (this.String != arg.String)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both are built from String and IsSwitch.
            return String.GetHashCode() ^ IsSwitch.GetHashCode();
        }

        /// <summary>
        /// 文字列を取得します。
        /// </summary>
        public string String { get; private set; }

        /// <summary>
        /// スイッチオプションか背取得します。
        /// </summary>
        public bool IsSwitch { get; private set; }
    }
}
