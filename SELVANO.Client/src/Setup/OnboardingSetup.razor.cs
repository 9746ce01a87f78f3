/*
 * Runs a four-step onboarding wizard that walks through a business unit, the current employee and
 * relations, saving each through the JSON API. OnInitializedAsync loads the first business unit
 * and the current employee. NextStep then saves the record for the step being left before moving
 * forward. Relations are edited in a dialog driven by ShowRelationEditDlg. The grid click, add,
 * save, delete and cancel handlers all work on the single shared relation field.
 */
using SELVANO.Client.Services;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Setup;

[Route("/onboarding")]
public partial class OnboardingSetup : ComponentBase
{
	[Parameter]
	public string BusinessUnitId { get; set; }
	[Parameter]
	public SELVANO.Client.Pages.Setup.BusinessUnitSetup.BusinessUnitBrowse businessUnitBrowseParent { get; set; }
	public bool ShowBusinessUnitEditDlg { get; set; }
	[Parameter]
	public string EmployeeId { get; set; }
	[Parameter]
	public SELVANO.Client.Pages.Setup.EmployeeSetup.EmployeeBrowse employeeBrowseParent { get; set; }
	public bool ShowEmployeeEditDlg { get; set; }

	[Parameter]
	public string RelationId { get; set; }
	[Parameter]
	public Pages.Setup.RelationSetup.RelationBrowse relationBrowseParent { get; set; }

	[Parameter]
	public Syncfusion.Blazor.Popups.SfDialog parentDialog { get; set; }
	
	public bool ShowRelationEditDlg { get; set; }

	[Inject]
	private IStringLocalizer<SELVANO.Client.Resources.GlobalRes> Loc { get; set; } = default!;
	[Inject]
	private SfDialogService dialogService { get; set; }
	[Inject]
	AppData AppData { get; set; }

	[Inject]
	HttpClient Http { get; set; }
	[Inject]
	NavigationManager navigationmanager { get; set; }

	public bool IsInitialRender { get; set; } = false;

	BusinessUnit businessUnit = new BusinessUnit();

	Employee employee { get; set; } = new Employee();

	Relation relation { get; set; } = new Relation();

	string returnUrl { get; set; } = "";

	int currentStep { get; set; } = 1;

	int maxStep { get; set; } = 4;

	string Content { get; set; } = "<p>This is some <strong>rich text</strong> content.</p>";

	private SfGrid<Relation> Grid;

	private string ApiAddress { get; set; }

	private SfDialog RelationEditDlg;

	private bool showModal { get; set; }
	private string baseurl { get; set; }

	/// <summary>
	/// Saves the business unit, then the employee, each by PUT when its id parameter is not the
	/// empty string and otherwise by POST, and closes the matching parent's edit dialog. A failed
	/// business unit save returns early, so the employee is not saved either.
	/// </summary>
	protected async Task ValidSubmit()
	{
		if (BusinessUnitId != "")
		{
			if (!(await Http.PutAsJsonAsync($"/api/BusinessUnits/{businessUnit.ID}", businessUnit)).IsSuccessStatusCode) return;
			businessUnitBrowseParent.CloseEditDialog();
		}
		else
		{
			string url = "api/BusinessUnits";
			if (!(await Http.PostAsJsonAsync(url, businessUnit)).IsSuccessStatusCode) return;
			businessUnitBrowseParent.CloseEditDialog();
		}

		if (EmployeeId != "")
		{
			if (!(await Http.PutAsJsonAsync($"/api/Employees/{employee.ID}", employee)).IsSuccessStatusCode) return;
			employeeBrowseParent.CloseEditDialog();
		}
		else
		{
			string url = "api/Employees";
			if (!(await Http.PostAsJsonAsync(url, employee)).IsSuccessStatusCode) return;
			employeeBrowseParent.CloseEditDialog();
		}
	}

	protected override async Task OnInitializedAsync()
	{
		baseurl = navigationmanager.BaseUri;

		showModal = true;

		// Only the first returned business unit is edited; with none, a new unsaved unit is used,
		// whose Guid.Empty ID later makes NextStep POST it.
		var businessunits = await Http.GetFromJsonAsync<BusinessUnit[]>("api/businessunits");
		businessUnit = businessunits.FirstOrDefault() ?? new BusinessUnit();
		baseurl = navigationmanager.BaseUri;

		employee = AppData.CurrentEmployee;
	}

	private void OpenWizard()
	{
		showModal = true;
	}

	/// <summary>
	/// Leaving step 2 or 3 saves that step's record and stops on a failed response, so the wizard
	/// stays on the step. A record with Guid.Empty ID is created by POST and any other is updated
	/// by PUT.
	/// </summary>
	private async Task NextStep()
	{
		if (currentStep == 2)
		{
			if (businessUnit.ID != Guid.Empty)
			{
				if (!(await Http.PutAsJsonAsync($"/api/BusinessUnits/{businessUnit.ID}", businessUnit)).IsSuccessStatusCode) return;
			}
			else
			{
				string url = "api/BusinessUnits";
				if (!(await Http.PostAsJsonAsync(url, businessUnit)).IsSuccessStatusCode) return;
			}
		}

		if (currentStep == 3)
		{
			if (employee.ID != Guid.Empty)
			{
				if (!(await Http.PutAsJsonAsync($"/api/Employees/{employee.ID}", employee)).IsSuccessStatusCode) return;
			}
			else
			{
				string url = "api/employees";
				if (!(await Http.PostAsJsonAsync(url, employee)).IsSuccessStatusCode) return;
			}
		}

		// Unlike steps 2 and 3, the response status is not checked here.
		if (currentStep == 4)
		{
			if (relation.Id != Guid.Empty)
			{
				await Http.PutAsJsonAsync($"/api/Relations/{relation.Id}", relation);
			}
			else
			{
				string url = "api/relations";
				await Http.PostAsJsonAsync(url, relation);
			}
		}

		// At step 4, which equals maxStep, the save still runs but currentStep stays at 4.
		if (currentStep < maxStep)
		{
			currentStep++;
		}
	}

	private void PreviousStep()
	{
		// Keeps currentStep at 1 or above; on step 1 this does nothing.
		if (currentStep > 1)
		{
			currentStep--;
		}
	}

	public void Enable()
	{
		IsInitialRender = true;
	}

	public async Task CloseEditDialog()
	{
		await RelationEditDlg.HideAsync();
		StateHasChanged();
	}

	protected void RefreshGrid()
	{
		Grid.Refresh();
	}

	/// <summary>
	/// Joins the HTTP client's absolute base address with "odata/" and the path, so "Relations"
	/// gives the base followed by "odata/Relations".
	/// </summary>
	private string GetOdataAddress(string path)
	{
		return Http.BaseAddress.AbsoluteUri + "odata/" + path;
	}

	public async Task addRelation()
	{
		relation = new Relation();
		ShowRelationEditDlg = true;
		await Task.Delay(200);
	}

	protected async Task deleteRelation()
	{
		// An unsaved relation, with Guid.Empty Id, has nothing on the server, so the dialog just
		// closes. Declining the confirmation returns and leaves the dialog open.
		if (relation.Id != Guid.Empty)
		{
			if (!await dialogService.ConfirmAsync(Loc[name: "Areyousureyouwanttodelete"] + " '" + relation.Name + "'?"))
			{
				return;
			}
			await Http.DeleteAsync("/api/Relations/" + relation.Id.ToString());
		}
		ShowRelationEditDlg = false;
		StateHasChanged();
	}

	public async Task SaveRelation()
	{
		// On a failed response this returns before the flag is cleared, so the edit dialog stays
		// open.
		if (relation.Id != Guid.Empty)
		{
			if (!(await Http.PutAsJsonAsync($"/api/Relations/{relation.Id}", relation)).IsSuccessStatusCode) return;
		}
		else
		{
			var url = "api/relations";
			if (!(await Http.PostAsJsonAsync(url, relation)).IsSuccessStatusCode) return;
		}

		ShowRelationEditDlg = false;
		StateHasChanged();
	}

	public async Task cancel()
	{
		ShowRelationEditDlg = false;
		await Task.Delay(200);
	}

	public async Task RecordClickHandler(RecordClickEventArgs<Relation> args)
	{
		var ID = args.RowData.Id;

		// The clicked grid row becomes the shared relation that SaveRelation and deleteRelation
		// act on.
		relation = args.RowData;

		ShowRelationEditDlg = true;

		await Task.Delay(200);
	}
}
