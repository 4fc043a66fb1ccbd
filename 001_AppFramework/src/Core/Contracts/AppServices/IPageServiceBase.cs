/*
 * Page-level UI work: a progress overlay, alerts, single- and multi-selection sheets, route
 * navigation, popping the current page and opening web addresses. The alert overload that takes
 * both accept and cancel returns a bool, while the cancel-only one returns nothing. Single
 * selection returns one object and multi-selection returns a collection, each seeded by an
 * optional current selection.
 */
using AppFramework.Core.Models.Controls;
using System.Collections;
using System.Collections.ObjectModel;

namespace AppFramework.Core.Contracts.AppServices;

public interface IPageServiceBase
{
    void Init();

    void DisplayProgressHUD(string title = "");

    void DismissProgressHUD();

    Task DisplayAlert(string title, string message, string cancel, AlertType alertType = AlertType.Info, string iconImage = "");
    Task<bool> DisplayAlert(string title, string message, string accept, string cancel, AlertType alertType = AlertType.Info, string iconImage = "");

    Task<object> DisplaySheetSingleSelection(IEnumerable items, object selectedItem = null, bool isEditable = true);

    Task<ObservableCollection<object>> DisplaySheetMultiSelection(IEnumerable items, ObservableCollection<object> selectedItems = null, bool isEditable = true);

    /// <summary>
    /// Route parameters go either as one key and value pair or as a dictionary, which defaults to
    /// null.
    /// </summary>
    Task NavigateToAsync(string route, string key, object routeParameter);
    Task NavigateToAsync(string route, IDictionary<string, object> routeParameters = null);
    Task NavigateToAsync(string route, bool animate, IDictionary<string, object> routeParameters = null);

    Task PopAsync();
    Task OpenWebUriAsync(Uri uri);
    Task OpenWebUriAsync(string url);
}
