/*
 * Gathers the event name strings for app lifecycle, forced update, HTTP transactions, shell
 * navigation, page model setup and the store review dialog in one class.
 */
namespace AppFramework.Core.Constants;

public static class AppEvent
{
	/// <summary>
	/// These are static readonly, not const, so they are read at run time and cannot serve as
	/// switch case labels or attribute arguments.
	/// </summary>
	public static readonly string AppStart = "App Start";
	public static readonly string AppResume = "App Resume";
	public static readonly string AppSleep = "App Sleep";
    public static readonly string ForceUpdate = "Force Update";
	public static readonly string AppInit = "App Init";
	public static readonly string HttpTransaction = "HttpTransaction";
    public static readonly string FailedHttpTransaction = "FailedHttpTransaction";
    public static readonly string ShellNavigating = "Shell Navigating";
	public static readonly string InitializePageModel = "Initialize Page Model";
	public static readonly string DisplayStoreReviewDialog = "DisplayStoreReviewDialog";
}
