using System.Net.Http;
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace SELVANO.Client.Pages.Selectors;

/// <summary>
/// Blazor assigns the [Inject] properties after construction, so they are null in the constructor.
/// </summary>
public class RelationPick : ComponentBase
{
    /// <summary>
    /// Localized texts for the shared GlobalRes resources.
    /// </summary>
    [Inject]
    private IStringLocalizer<GlobalRes> Loc { get; set; }
    [Inject]
    private HttpClient Http { get; set; }
    [Inject]
    private AppData appData { get; set; }

}
