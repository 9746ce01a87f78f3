/*
 * Shows the participants of one project in a Syncfusion grid with refresh and add buttons, all
 * built in BuildRenderTree. OnParametersSetAsync loads role and phase lookups into appData, then
 * the participant rows for ParentId with their company and contact objects, the custom-field
 * definitions placed on participants and all stored custom-field value records, and then sets
 * ColumnsLoaded so the grid can be drawn. Each custom-field cell calls FindUdef for its row and
 * then reads the shared projectPartCustomFieldsWithValues, so those two steps must stay together.
 * Clicking a row opens that participant's edit page, and the add button puts the project context
 * in appData before opening the new-participant page.
 */
using SELVANO.Client.Resources;
using SELVANO.Client.Services;
using SELVANO.Client.Shared;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;

namespace SELVANO.Client.Pages.Frames
{
	public class ProjectpartFrame : ComponentBase
	{
		#region Inject
		[Inject]
		IStringLocalizer<GlobalRes> Loc { get; set; }

		[Inject]
		private AppData appData { get; set; }

		[Inject]
		private HttpClient Http { get; set; }

		[Inject]
		private NavigationManager navigationManager { get; set; }

		[Parameter]
		public string ParentId { get; set; }

		[Parameter]
		public string ParentType { get; set; }

		[Parameter]
		public EventCallback<string> ParentIdChanged { get; set; }

		[Parameter]
		public string ParentDisplayName { get; set; }

		[Parameter]
		public EventCallback<string> ParentDisplayNameChanged { get; set; }

		[Parameter]
		public object parentView { get; set; }
		/// <summary>
		/// The value record of the participant that FindUdef looked up last; it is overwritten on
		/// every call.
		/// </summary>
		ProjectPartUdef projectPartUdefValues = new();
		/// <summary>
		/// Every stored custom-field value record, loaded once in OnParametersSetAsync and extended
		/// by FindUdef when it creates a record.
		/// </summary>
		List<ProjectPartUdef> udefValuesList = new();

		Field fields = new();

		/// <summary>
		/// Stays null until the custom-field fetch succeeds; the grid adds no custom columns while
		/// it is null.
		/// </summary>
		private List<CustomFields> ProjectPartCustomFields;
		/// <summary>
		/// Fields and values for one participant only, rebuilt by each FindUdef call and read
		/// straight after it by the cell template.
		/// </summary>
		private List<Field> projectPartCustomFieldsWithValues = new();
		#endregion
		protected override async Task OnParametersSetAsync()
		{
			// The lookups live on appData and are fetched only while null, so once filled they are
			// reused instead of requested again.
			if (appData.ProjectPartRolesCache == null)
			{
				appData.ProjectPartRolesCache = await Http.GetFromJsonAsync<ProjectPartRole[]>("api/projectpartrole");
			}

			if (appData.ProjectPartPhaseCache == null)
			{
				appData.ProjectPartPhaseCache = await Http.GetFromJsonAsync<ProjectPartPhase[]>("api/projectpartphase");
			}

			// Each participant then costs up to two more requests, awaited one after another: five
			// participants that all have a company and a contact mean one plus ten calls.
			ppart = await Http.GetFromJsonAsync<ProjectPart[]>("api/ProjectPart/project/" + ParentId);
			foreach (var part in ppart)
			{
				if (part.Company != null)
				{
					part.CompanyNavigation = await Http.GetFromJsonAsync<Company>(@$"api/companies/{part.Company}");
				}
				if (part.Contact != null)
				{
					part.ContactNavigation = await Http.GetFromJsonAsync<Contact>(@$"api/contacts/{part.Contact}");
				}
			}

			// Hent brugerdefinerede felter
			int fetchValues = 0;
			// Any exception in either request lands in the catch; if the definitions request
			// throws, the value records are not requested and both lists keep their earlier
			// contents.
			try
			{
				var udef = await Http.GetFromJsonAsync<CustomFields[]>("api/customfields");
				if (udef != null)
				{
					ProjectPartCustomFields = udef.Where(field => field.FieldPlacement == "ProjektDeltager").ToList();
				}
				var projectPartUdefs = await Http.GetFromJsonAsync<ProjectPartUdef[]>("api/projectpartudef");
				if (projectPartUdefs != null)
				{
					udefValuesList = projectPartUdefs.ToList();
				}

			}
			catch
			{
				fetchValues = 1;
			}
			// This branch runs only when the fetch above failed and at least one participant
			// exists; it creates and reads back a value record for the first participant alone.
			if (fetchValues == 1 && ppart.Length > 0)
			{
				ProjectPartUdef newUdef = new() { ProjectPartId = ppart[0].ID };
				await Http.PostAsJsonAsync("api/projectpartudef", newUdef);
				var udef = await Http.GetFromJsonAsync<ProjectPartUdef>("api/projectpartudef/" + ppart[0].ID.ToString());
				if (udef != null)
				{
					projectPartUdefValues = udef;
					projectPartCustomFieldsWithValues = fields.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields);
				}
			}
			// BuildRenderTree builds the grid only while this is true, so by then the rows and
			// custom-field definitions are assigned.
			ColumnsLoaded = true;
			// Kept for AddProjectPart; until this request returns, project is the empty instance
			// from its initializer.
			project = await Http.GetFromJsonAsync<Project>("/api/projects/{" + ParentId + "}");
		}

		public bool ColumnsLoaded = false;

		private SfGrid<ProjectPart> Grid;
		private ProjectPart[] ppart;

		public void RecordClickHandler(RecordClickEventArgs<ProjectPart> args)
		{
			string? id = (args.RowData).ID.ToString();
			// The current Uri is recorded before NavigateTo replaces it, so it is the page the
			// user is leaving.
			appData.AddPageToHistory(navigationManager.Uri);
			navigationManager.NavigateTo("/projectpart/edit/" + id.ToString());
		}

		/// <summary>
		/// Only the participant rows and their company and contact objects are reloaded and the
		/// grid redrawn. Lookups and custom-field values fetched in OnParametersSetAsync are not
		/// fetched again here.
		/// </summary>
		public async Task RefreshAsync()
		{
			ppart = await Http.GetFromJsonAsync<ProjectPart[]>("api/ProjectPart/project/" + ParentId);
			foreach (var part in ppart)
			{
				if (part.Company != null)
				{
					part.CompanyNavigation = await Http.GetFromJsonAsync<Company>(@$"api/companies/{part.Company}");
				}
				if (part.Contact != null)
				{
					part.ContactNavigation = await Http.GetFromJsonAsync<Contact>(@$"api/contacts/{part.Contact}");
				}
			}
			// Grid is assigned by the reference capture in BuildRenderTree, so this step needs the
			// grid to have been rendered once.
			await Grid.Refresh();
		}

		public void AddProjectPart()
		{
			// A fresh context replaces whatever a previous page left in appData.
			appData.crmContext = new();
			// The contact and company come from the loaded project, not from any participant row.
			appData.crmContext.project = project;
			appData.crmContext.contact = project.ContactNavigation;
			appData.crmContext.company = project.CompanyNavigation;
			navigationManager.NavigateTo("/projectpart/edit/new");
		}
		Project project = new();

		/// <summary>
		/// Looks up the stored custom-field values for one participant. When none exist, it posts
		/// an empty record for that participant, caches it and builds the field list from it.
		/// </summary>
		public void FindUdef(Guid id)
		{
			// Hent brugerdefinerede felter
			projectPartUdefValues = udefValuesList.FirstOrDefault(u => u.ProjectPartId == id);
			if (projectPartUdefValues == null)
			{
				ProjectPartUdef newUdef = new() { ProjectPartId = id };
				// Adding to the cached list first means later calls for the same id, such as the
				// next cell of that row, find it and post nothing.
				udefValuesList.Add(newUdef);
				projectPartUdefValues = newUdef;
				// The post is not awaited; the in-memory record is used at once whether or not the
				// server accepts it.
				_ = Http.PostAsJsonAsync("api/projectpartudef", newUdef);
			}
			projectPartCustomFieldsWithValues = fields.GetUdefValues(projectPartUdefValues, ProjectPartCustomFields);
		}

		/// <summary>
		/// The first non-null of string, int and float wins: a field with a null string and an int
		/// of 5 gives "5". A null field, or one with all three null, gives an empty string.
		/// </summary>
		public string GetValue(Field field)
		{
			if (field != null)
			{
				if (field.UdefValueString != null)
				{
					return field.UdefValueString;
				}
				if (field.UdefValueInt != null)
				{
					return field.UdefValueInt.ToString();
				}
				if (field.UdefValueFloat != null)
				{
					return field.UdefValueFloat.ToString();
				}
			}
			return string.Empty;
		}

		public void toolbarClicked(string args)
		{
			// The two checks are independent; any other string does nothing.
			if (args == "refresh")
			{
				// Not awaited here, so the refresh finishes later and its exceptions do not reach
				// this caller.
				RefreshAsync();
			}
			if (args == "add")
			{
				AddProjectPart();
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed literals so Blazor's diff can match each element between
			// renders.
			builder.OpenComponent<JsInitializer>(0);
			builder.CloseComponent();

			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "card-datatable table-responsive pt-0");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "id", "DataTables_Table_0_wrapper");
			builder.AddAttribute(5, "class", "dataTables_wrapper dt-bootstrap5 no-footer");

			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "card-header flex-column flex-md-row");
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "dt-action-buttons text-end pt-3 pt-md-0");
			builder.AddAttribute(10, "style", "display:flex;justify-content:end;");

			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "me-3");
			builder.OpenElement(13, "button");
			builder.AddAttribute(14, "type", "button");
			builder.AddAttribute(15, "style", "margin-right:-8px");
			builder.AddAttribute(16, "class", "btn btn-outline-secondary btn-sm-768 btn-custom-size");
			// Bound straight to RefreshAsync, so the event callback awaits it, unlike the call in
			// toolbarClicked.
			builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshAsync));
			builder.AddMarkupContent(18, "<i class=\"me-2 mdi mdi-refresh\"></i>");
			builder.AddContent(19, Loc["Refresh"].Value);
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "btn-group");
			builder.AddAttribute(22, "role", "group");
			builder.AddAttribute(23, "aria-label", "Basic example");
			builder.OpenElement(24, "button");
			builder.AddAttribute(25, "type", "button");
			builder.AddAttribute(26, "class", "btn btn-outline-secondary");
			builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddProjectPart));
			builder.AddMarkupContent(28, "<i class=\"mdi mdi-plus-circle-outline me-2\"></i>");
			builder.AddContent(29, Loc["Add ProjectPart"].Value);
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "card-body");
			// Before the data is ready the card body stays empty and no grid reference is
			// captured.
			if (ColumnsLoaded)
			{
				builder.OpenComponent<SfGrid<ProjectPart>>(32);
				builder.AddAttribute(33, "ID", "Grid");
				builder.AddAttribute(34, "DataSource", ppart);
				builder.AddAttribute(35, "AllowPaging", true);
				builder.AddAttribute(36, "RowHeight", 30d);
				builder.AddAttribute(37, "ChildContent", (RenderFragment)(gridBuilder =>
				{
					gridBuilder.OpenComponent<GridPageSettings>(38);
					gridBuilder.AddAttribute(39, "PageSize", 10);
					gridBuilder.CloseComponent();

					gridBuilder.OpenComponent<GridFilterSettings>(40);
					gridBuilder.AddAttribute(41, "Type", FilterType.Menu);
					gridBuilder.AddAttribute(42, "EnableCaseSensitivity", true);
					gridBuilder.CloseComponent();

					gridBuilder.OpenComponent<GridEvents<ProjectPart>>(43);
					gridBuilder.AddAttribute(44, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<ProjectPart>>(this, RecordClickHandler));
					gridBuilder.CloseComponent();

					gridBuilder.OpenComponent<GridColumns>(45);
					gridBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(columnsBuilder =>
					{
						columnsBuilder.OpenComponent<GridColumn>(47);
						columnsBuilder.AddAttribute(48, "Field", "CompanyNavigation.Name");
						columnsBuilder.AddAttribute(49, "HeaderText", Loc["Company"].Value);
						columnsBuilder.AddAttribute(50, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(51, "Width", "180");
						columnsBuilder.CloseComponent();

						columnsBuilder.OpenComponent<GridColumn>(52);
						columnsBuilder.AddAttribute(53, "Field", "ContactNavigation.FullName");
						columnsBuilder.AddAttribute(54, "HeaderText", Loc["Contact"].Value);
						columnsBuilder.AddAttribute(55, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(56, "Width", "150");
						columnsBuilder.CloseComponent();

						// Each row's Role is matched against ID in the cached roles, and that
						// entry's RoleName is shown.
						columnsBuilder.OpenComponent<GridForeignColumn<ProjectPartRole>>(57);
						columnsBuilder.AddAttribute(58, "Field", "Role");
						columnsBuilder.AddAttribute(59, "HeaderText", "Role Name");
						columnsBuilder.AddAttribute(60, "ForeignKeyValue", "RoleName");
						columnsBuilder.AddAttribute(61, "ForeignKeyField", "ID");
						columnsBuilder.AddAttribute(62, "ForeignDataSource", appData.ProjectPartRolesCache);
						columnsBuilder.AddAttribute(63, "Width", "150");
						columnsBuilder.CloseComponent();

						// Same lookup for Phase against the cached phases, showing the entry's
						// Phase property.
						columnsBuilder.OpenComponent<GridForeignColumn<ProjectPartPhase>>(64);
						columnsBuilder.AddAttribute(65, "Field", "Phase");
						columnsBuilder.AddAttribute(66, "HeaderText", "Phase");
						columnsBuilder.AddAttribute(67, "ForeignKeyValue", "Phase");
						columnsBuilder.AddAttribute(68, "ForeignKeyField", "ID");
						columnsBuilder.AddAttribute(69, "ForeignDataSource", appData.ProjectPartPhaseCache);
						columnsBuilder.AddAttribute(70, "Width", "150");
						columnsBuilder.CloseComponent();

						columnsBuilder.OpenComponent<GridColumn>(71);
						columnsBuilder.AddAttribute(72, "Field", "Value1");
						columnsBuilder.AddAttribute(73, "HeaderText", Loc["Value1"].Value);
						columnsBuilder.AddAttribute(74, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(75, "Width", "100");
						columnsBuilder.CloseComponent();

						columnsBuilder.OpenComponent<GridColumn>(76);
						columnsBuilder.AddAttribute(77, "Field", "Value2");
						columnsBuilder.AddAttribute(78, "HeaderText", Loc["Values2"].Value);
						columnsBuilder.AddAttribute(79, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(80, "Width", "100");
						columnsBuilder.CloseComponent();

						columnsBuilder.OpenComponent<GridColumn>(81);
						columnsBuilder.AddAttribute(82, "Field", "Value3");
						columnsBuilder.AddAttribute(83, "HeaderText", Loc["Values3"].Value);
						columnsBuilder.AddAttribute(84, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(85, "Width", "150");
						columnsBuilder.CloseComponent();

						columnsBuilder.OpenComponent<GridColumn>(86);
						columnsBuilder.AddAttribute(87, "Field", "OwnerNavigation.FullName");
						columnsBuilder.AddAttribute(88, "HeaderText", Loc["Manager"].Value);
						columnsBuilder.AddAttribute(89, "TextAlign", TextAlign.Left);
						columnsBuilder.AddAttribute(90, "Width", "150");
						columnsBuilder.CloseComponent();

						// One column per custom field placed on participants; skipped entirely
						// when the definitions fetch failed.
						if (ProjectPartCustomFields != null)
						{
							foreach (var customField in ProjectPartCustomFields)
							{
								string fieldName = customField.FieldName;
								// Sequence numbers 91 to 99 repeat on each loop pass, which Blazor
								// accepts for content produced in a loop.
								columnsBuilder.OpenComponent<GridColumn>(91);
								columnsBuilder.AddAttribute(92, "Field", fieldName);
								columnsBuilder.AddAttribute(93, "HeaderText", Loc[customField.FieldName].Value);
								columnsBuilder.AddAttribute(94, "TextAlign", TextAlign.Left);
								columnsBuilder.AddAttribute(95, "Width", "150");
								columnsBuilder.AddAttribute(96, "AllowSorting", false);
								columnsBuilder.AddAttribute(97, "AllowFiltering", true);
								// The template runs per cell, so every custom-field cell calls
								// FindUdef for its row, and a participant with no stored record
								// gets one posted the first time its cell is drawn.
								columnsBuilder.AddAttribute(98, "Template", (RenderFragment<object>)(context => templateBuilder =>
								{
									if (context is ProjectPart part)
									{
										FindUdef(part.ID);
										// The match is on UdefName equal to the definition's
										// FieldName; when nothing matches, the cell stays blank.
										var field = projectPartCustomFieldsWithValues.FirstOrDefault(f => f.UdefName == customField.FieldName);
										if (field != null)
										{
											templateBuilder.AddContent(99, GetValue(field));
										}
									}
								}));
								columnsBuilder.CloseComponent();
							}
						}
					}));
					gridBuilder.CloseComponent();
				}));
				// This capture is the only place Grid is assigned.
				builder.AddComponentReferenceCapture(100, reference => Grid = (SfGrid<ProjectPart>)reference);
				builder.CloseComponent();
			}
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();

			// Gives alternate grid rows a light grey background.
			builder.AddMarkupContent(101, "<style>\n\n        .e-grid .e-altrow {\n            background-color: #fafafa\n        }\n    </style>");
		}

	}
}
