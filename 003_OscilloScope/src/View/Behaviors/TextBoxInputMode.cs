namespace OscilloScope.View.Behaviors
{
    /// <summary>
    /// テキストボックスの入力規制モード
    /// </summary>
    public enum TextBoxInputMode
    {
        /// <summary>なし</summary>
        None,
        /// <summary>小数値のみ入力可能（マイナスは入力不可）</summary>
        DecimalInput,
        /// <summary>整数値のみ入力可能（マイナスは入力不可）</summary>
        DigitInput
    }
}
