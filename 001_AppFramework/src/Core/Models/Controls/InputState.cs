/*
 * Visual states of an input control, from default through error.
 */
namespace AppFramework.Core.Models.Controls;

public enum InputState
{
    Default,
    Focused,
    Success,
    Warning,
    Error
}
