/*
 * Alert kinds; Info is the default in the page service's alerts.
 */
namespace AppFramework.Core.Models.Controls;

public enum AlertType
{
    Info,
    Success,
    Warning,
    Error
}
