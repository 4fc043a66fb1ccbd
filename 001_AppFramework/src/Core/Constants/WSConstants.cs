/*
 * Collects web service settings as compile-time constants: the names of the two registered
 * HttpClient instances, base addresses for the MIS service and the MCAS environments, application
 * id and secret pairs, and fixed request values.
 */
namespace AppFramework.Core.Constants;

public class WSConstants
{
    /// <summary>
    /// These names are the keys passed to AddHttpClient in ServiceCollectionExtensions, so a client
    /// requested by name must use exactly these strings.
    /// </summary>
    public const string AnonymousHttpClient = "Anonymous_Client";
    public const string AuthenticatedHttpClient = "Authenticated_Client";

    public const string CloudMISBaseUrl = "https://mis.example/api/";
    public const string MCASFeaturesBaseUrl = "https://features.example";
    public const string MCASScrumBaseUrl = "https://scrum.example";
    public const string MCASKanbanBaseUrl = "https://kanban.example";
    public const string MCASRegressionBaseUrl = "https://regression.example";
    public const string MCASMasterBaseUrl = "https://master.example";
    public const string MCASProductionBaseUrl = "https://production.example";
    public const string MCASApplicationId = "YOUR_MCAS_APPLICATION_ID";
    public const string MCASApplicationSecret = "YOUR_MCAS_APPLICATION_SECRET";

    public const string VLEApplicationId = "YOUR_VLE_APPLICATION_ID";
    public const string VLEApplicationSecret = "YOUR_VLE_APPLICATION_SECRET";

    public const string MISApplicationId = "YOUR_MIS_APPLICATION_ID";
    public const string MISApplicationSecret = "YOUR_MIS_APPLICATION_SECRET";

    public const string ApiSource = "app";
    /// <summary>
    /// "password" is the OAuth 2.0 name for the resource owner password credentials grant.
    /// </summary>
    public const string GrantType = "password";
}
