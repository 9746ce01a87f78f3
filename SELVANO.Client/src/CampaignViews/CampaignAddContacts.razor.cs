/*
 * Renders a Blazor page where the user filters contacts and then either adds them to or removes
 * them from the campaign named in the route, depending on the Remove route flag. Search criteria
 * are restored from appData at start. SetGridQuery turns them into grid query parameters and
 * writes them back to appData after each change, so they are still set when the user leaves the
 * page and comes back. The grid loads contacts from an OData endpoint using those parameters. The
 * action buttons collect either the checked rows or every filtered row into a semicolon-terminated
 * ID list and post it as a command to api/commands. After the post, a dialog may report the counts
 * the server returned, and the page then navigates back to the campaign view.
 */
#pragma warning disable 1591

namespace SELVANO.Client.Pages.CampaignViews
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;

    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;

    using System.Threading.Tasks;

    using BlazorDialog;
    using SELVANO.Client.Helpers;
    using SELVANO.Client.Resources;
    using SELVANO.Client.Services;
    using SELVANO.Client.Pages.Selectors;
    using SELVANO.Shared.Models;

    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Navigations;

    using ChangeEventArgs = Syncfusion.Blazor.Buttons.ChangeEventArgs<bool?>;


    /// <summary>
    /// Only users in the User role reach this page. The route needs a campaign id segment and a
    /// second segment that must parse as a bool, which binds to Remove.
    /// </summary>
    [Authorize(Roles = "User")]
    [Route("/campaignaddcontacts/{CampaignId}/{Remove:bool}")]
    public class CampaignAddContacts : ComponentBase
    {
        [Inject]
        private IStringLocalizer<GlobalRes> Loc { get; set; }
        /// <summary>
        /// Shared application state, used here for page history, the cached relation list and the
        /// last search criteria entered on this page.
        /// </summary>
        [Inject]
        private AppData appData { get; set; }
        /// <summary>
        /// Shows the result and limit messages. Every message built below is the text, then a ';',
        /// then a localized Info or Alert word.
        /// </summary>
        [Inject]
        private IBlazorDialogService dialogService { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Taken from the route unchanged. It is sent as the command Parameters and used to build
        /// every return URL to the campaign view.
        /// </summary>
        [Parameter]
        public string CampaignId { get; set; }
        /// <summary>
        /// Chooses between adding and removing in the toolbar title, both button texts and the two
        /// dispatching handlers.
        /// </summary>
        [Parameter]
        public bool Remove { get; set; }

        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree, so it is null until the
        /// first render. The handlers that read it run from UI events, which happen after
        /// rendering.
        /// </summary>
        public SfGrid<Contact>  Grid;
        /// <summary>
        /// Rebuilt by SetGridQuery and passed to the grid on each render, so its parameters go with
        /// the grid's data requests.
        /// </summary>
        public Query GridQuery;

        /// <summary>
        /// The text criteria are bound two-way to the inputs. A null or empty value leaves that
        /// criterion out of the query.
        /// </summary>
        public string SearchText;
        public string SearchContactInfoText;
        public string SearchTitleText;
        public string SearchCompanyInfoText;
        /// <summary>
        /// Null means no relation filter. Otherwise it holds the Id of the relation picked in the
        /// combo box.
        /// </summary>
        public Guid? SearchRelation;
        public string SearchTradeCode;
        /// <summary>
        /// Tri-state. Null sends no filter, while true or false is sent as the parameter value.
        /// </summary>
        public bool? SearchAdProtect;

        private string GetOdataAddress()
        {
            // Builds the OData URL from the HttpClient base address and expands two navigation
            // properties, so the nested company and KAM columns have data to show.
            return Http.BaseAddress.AbsoluteUri + "odata/odcontacts?$expand=" + "kamnavigation," + "EmployingCompanyNavigation";
        }

        /// <summary>
        /// These three text helpers each pick one of two localization keys by Remove. The
        /// LocalizedString converts implicitly to the returned string.
        /// </summary>
        private string GetAddButtonText()
        {
            if (Remove)
            {
                return Loc["RemoveSelected"];
            }
            else
            {
                return Loc["AddSelected"];
            }
        }

        private string GetAddAllButtonText()
        {
            if (Remove)
            {
                return Loc["RemoveAllFiltered"];
            }
            else
            {
                return Loc["AddAllFiltered"];
            }
        }

        private string GetToolbarTitle()
        {
            if (Remove)
            {
                return Loc["RemoveContactsByCriteria"];
            }
            else
            {
                return Loc["AddContactsByCriteria"];
            }
        }

        protected async override Task OnInitializedAsync()
        {
            // Resets the page history and then records this page's URI as the first entry after
            // the reset.
            appData.ClearPageHistory();
            appData.AddPageToHistory(navigationManager.Uri);

            // Restores the criteria that SetGridQuery saved on an earlier visit, so returning to
            // the page shows the same filter.
            SearchText = appData.CampAddContactSearchText;
            SearchContactInfoText = appData.CampAddContactSearchContactInfoText;
            SearchCompanyInfoText = appData.CampAddContactSearchCompanyInfoText;
            SearchTitleText = appData.CampAddContactSearchTitleText;
            SearchRelation = appData.CampAddContactSearchRelation;
            SearchTradeCode = appData.CampAddContactSearchTradeCode;
            SearchAdProtect = appData.CampAddContactSearchAdProtect;

            // Builds GridQuery before the first render, so the grid's first request already
            // carries the restored criteria.
            SetGridQuery();


            // Cache relations
            if (appData.RelationsCache == null)
            {
                // Relations are fetched only while the cache is null. Blazor renders once when
                // this await yields, so the relation combo box may first render with a null
                // DataSource and fill in on the next render.
                appData.RelationsCache = await Http.GetFromJsonAsync<Relation[]>("api/Relations");
            }
        }

        /// <summary>
        /// Sends the IDs of the checked grid rows for adding. The server reply is shown in a
        /// dialog, and the page then returns to the campaign.
        /// </summary>
        public async Task AddSelected()
        {
            string body = "";
            if (Grid.SelectedRecords.Count > 0)
            {
                // Each ID is followed by a ';'. For example, two checked contacts A and B give
                // "A;B;". With nothing checked, the body stays "" and the command is still posted.
                foreach (Contact contact in Grid.SelectedRecords)
                {
                    body = body + contact.ID.ToString() + ";";
                }
            }

            var command = new Command()
            {
                CommandId = "addcontactstocampaign",
                Body = body,
                Parameters = CampaignId
            };

            string commandUrl = "api/commands";
            // On a non-success status no dialog is shown, but the method still navigates back
            // below.
            var response = await Http.PostAsJsonAsync(commandUrl, command);
            if (response.IsSuccessStatusCode == true)
            {
                //Get the return string
                string returnValue = await response.Content.ReadAsStringAsync();
                // An empty reply skips the dialog and goes straight to navigation.
                if (returnValue != "")
                {
                    //Display information to the user
                    string[] ReturnValues = returnValue.Split(';', StringSplitOptions.RemoveEmptyEntries);
                    // Counts the reply leaves out are shown as "0". For example, "5" alone reports
                    // 5 added, 0 changed and 0 already present.
                    string CountAddedToCampaignString = "0";
                    string CountAlreadyInCampaignString = "0";
                    string CountChangedInCampaignString = "0";
                    if (ReturnValues.Length >= 1)
                    {
                        CountAddedToCampaignString = ReturnValues[0];
                    }
                    if (ReturnValues.Length >= 2)
                    {
                        CountAlreadyInCampaignString = ReturnValues[1];
                    }
                    if (ReturnValues.Length >= 3)
                    {
                        CountChangedInCampaignString = ReturnValues[2];
                    }
                    // The message lists added, then changed, then already present, which is not
                    // the order of the reply fields. For "5;2;1" it reads 5 added, 1 changed, 2
                    // already present.
                    await dialogService.ShowDialog<string>("alert-dialog", CountAddedToCampaignString + " " +
                      Loc["AddedToCampaign"] + ". " + CountChangedInCampaignString + " " + Loc["ChangedInCampaign"] + ". " + CountAlreadyInCampaignString + " " + Loc["AlreadyInCampaign"] + ".;" + Loc["Info"]);
                }
            }

            //Return to campaign page
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false);
        }


        /// <summary>
        /// Works like AddSelected but takes every record matching the current grid filter and query
        /// instead of the checked rows.
        /// </summary>
        public async Task AddFiltered()
        {
            string body = "";

            // TotalItemCount is the grid's count for the current filter. Above 2000 the user sees
            // an Alert and stays on the page, and nothing is posted and no navigation happens.
            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }
            // Fetches the filtered records and treats each one as a Contact to read its ID. The
            // body is built the same way as in AddSelected, one "ID;" per record.
            var records = (await Grid.GetFilteredRecordsAsync()) as System.Collections.Generic.List<object>;
            if (records.Count > 0)
            {
                foreach (var record in records)
                {
                    Contact contact = record as Contact;
                    body = body + contact.ID.ToString() + ";";
                }
            }

            var command = new Command()
            {
                CommandId = "addcontactstocampaign",
                Body = body,
                Parameters = CampaignId
            };

            string commandUrl = "api/commands";
            var response = await Http.PostAsJsonAsync(commandUrl, command);
            if (response.IsSuccessStatusCode == true)
            {
                //Get the return string
                string returnValue = await response.Content.ReadAsStringAsync();
                if (returnValue != "")
                {
                    //Display information to the user
                    string[] ReturnValues = returnValue.Split(';', StringSplitOptions.RemoveEmptyEntries);
                    string CountAddedToCampaignString = "0";
                    string CountAlreadyInCampaignString = "0";
                    if (ReturnValues.Length >= 1)
                    {
                        CountAddedToCampaignString = ReturnValues[0];
                    }
                    if (ReturnValues.Length >= 2)
                    {
                        CountAlreadyInCampaignString = ReturnValues[1];
                    }
                    // A reply such as "12;0" shows only the added count. A reply such as "12;3"
                    // also shows the already-present count.
                    if (CountAlreadyInCampaignString == "0")
                    {
                        await dialogService.ShowDialog<string>("alert-dialog", CountAddedToCampaignString + " " +
                          Loc["AddedToCampaign"] + ".;" + Loc["Info"]);
                    }
                    else
                    {
                        await dialogService.ShowDialog<string>("alert-dialog", CountAddedToCampaignString + " " +
                          Loc["AddedToCampaign"] + ". " + CountAlreadyInCampaignString + " " + Loc["AlreadyInCampaign"] + ".;" + Loc["Info"]);
                    }
                }
            }

            //Return to campaign page
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false);
        }

        /// <summary>
        /// Sends the checked rows' IDs with the remove command id. With nothing checked, an empty
        /// body is posted.
        /// </summary>
        public async Task RemoveSelected()
        {
            string body = "";
            if (Grid.SelectedRecords.Count > 0)
            {
                foreach (Contact contact in Grid.SelectedRecords)
                {
                    body = body + contact.ID.ToString() + ";";
                }
            }

            var command = new Command()
            {
                CommandId = "removecontactsfromcampaign",
                Body = body,
                Parameters = CampaignId
            };

            string commandUrl = "api/commands";
            var response = await Http.PostAsJsonAsync(commandUrl, command);
            if (response.IsSuccessStatusCode == true)
            {
                //Get the return string
                string returnValue = await response.Content.ReadAsStringAsync();
                if (returnValue != "")
                {
                    //Display information to the user
                    string[] ReturnValues = returnValue.Split(';', StringSplitOptions.RemoveEmptyEntries);
                    string CountRemovedFromCampaignString = "0";
                    // Only the first reply field, the removed count, is shown. For "4;" the
                    // message reports 4 removed.
                    CountRemovedFromCampaignString = ReturnValues[0];
                    await dialogService.ShowDialog<string>("alert-dialog", CountRemovedFromCampaignString + " " +
                      Loc["RemovedFromCampaign"] + ".;" + Loc["Info"]);
                }
            }

            //Return to campaign page
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false);
        }

        /// <summary>
        /// Like AddFiltered, but sends the remove command id. The same 2000-record check runs
        /// before any records are fetched.
        /// </summary>
        public async Task RemoveFiltered()
        {
            string body = "";

            if (Grid.TotalItemCount > 2000)
            {
                await dialogService.ShowDialog<string>("alert-dialog", Loc["MoreThan2000PleaseRefine"] + ".;" + Loc["Alert"]);
                return;
            }

            // Builds the same "ID;" list from the filtered records as AddFiltered.
            var records = (await Grid.GetFilteredRecordsAsync()) as System.Collections.Generic.List<object>;
            if (records.Count > 0)
            {
                foreach (var record in records)
                {
                    Contact contact = record as Contact;
                    body = body + contact.ID.ToString() + ";";
                }
            }

            var command = new Command()
            {
                CommandId = "removecontactsfromcampaign",
                Body = body,
                Parameters = CampaignId
            };

            string commandUrl = "api/commands";
            var response = await Http.PostAsJsonAsync(commandUrl, command);
            if (response.IsSuccessStatusCode == true)
            {
                //Get the return string
                string returnValue = await response.Content.ReadAsStringAsync();
                if (returnValue != "")
                {
                    //Display information to the user
                    string[] ReturnValues = returnValue.Split(';', StringSplitOptions.RemoveEmptyEntries);
                    string CountRemovedFromCampaignString = "0";
                    // As in RemoveSelected, only the first reply field is displayed.
                    CountRemovedFromCampaignString = ReturnValues[0];
                    await dialogService.ShowDialog<string>("alert-dialog", CountRemovedFromCampaignString + " " +
                      Loc["RemovedFromCampaign"] + ".;" + Loc["Info"]);
                }
            }

            //Return to campaign page
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false);
        }

        /// <summary>
        /// Bound to the first action button. It calls the add or remove version according to the
        /// route flag.
        /// </summary>
        public async Task AddRemoveSelected()
        {
            if (Remove == false)
            {
                await AddSelected();
            }
            else
            {
                await RemoveSelected();
            }
        }

        /// <summary>
        /// Bound to the second action button. It dispatches the filtered-record action by the same
        /// flag.
        /// </summary>
        public async Task AddRemoveFiltered()
        {
            if (Remove == false)
            {
                await AddFiltered();
            }
            else
            {
                await RemoveFiltered();
            }
        }

        /// <summary>
        /// Returns to the campaign view without posting anything.
        /// </summary>
        public void Cancel()
        {
            navigationManager.NavigateTo("campaign/view/" + CampaignId, false);
        }

        /// <summary>
        /// A click in the checkbox column only toggles selection. A click in any other cell opens
        /// that contact's view, using the row's ID.
        /// </summary>
        public void RecordClickHandler(RecordClickEventArgs<Contact> args)
        {
            if (args.Column.Type != ColumnType.CheckBox)
            {
                Guid contactId = args.RowData.ID;
                navigationManager.NavigateTo("/contact/view/" + contactId.ToString());
            }
        }

        /// <summary>
        /// Starts from a new Query each time, so criteria that were cleared drop out instead of
        /// lingering. Text values are URI-escaped, so "a&amp;b" is sent as "a%26b", while the Guid
        /// and bool are added as objects.
        /// </summary>
        private void SetGridQuery()
        {
            Query query = new Query();

            if (SearchText != null && SearchText != "")
            {
                query = query.AddParams("SearchText", Uri.EscapeDataString(SearchText));
            }

            if (SearchContactInfoText != null && SearchContactInfoText != "")
            {
                // The contact info criterion is sent under the parameter name SearchInfoText.
                query = query.AddParams("SearchInfoText", Uri.EscapeDataString(SearchContactInfoText));
            }

            if (SearchCompanyInfoText != null && SearchCompanyInfoText != "")
            {
                query = query.AddParams("SearchCompanyInfoText", Uri.EscapeDataString(SearchCompanyInfoText));
            }

            if (SearchTitleText != null && SearchTitleText != "")
            {
                query = query.AddParams("SearchTitleText", Uri.EscapeDataString(SearchTitleText));
            }

            if (SearchRelation.HasValue == true)
            {
                query = query.AddParams("SearchRelation", SearchRelation);
            }

            if (SearchTradeCode != null && SearchTradeCode != "")
            {
                query = query.AddParams("SearchTradeCode", Uri.EscapeDataString(SearchTradeCode));
            }

            if (SearchAdProtect.HasValue == true)
            {
                query = query.AddParams("SearchAdProtect", SearchAdProtect);
            }

            // The new query reaches the grid on the next render. Blazor re-renders after an
            // EventCallback handler on this component completes.
            GridQuery = query;

            // Every criterion is saved, nulls included, so clearing the criteria also clears what
            // OnInitializedAsync restores next time.
            appData.CampAddContactSearchText = SearchText;
            appData.CampAddContactSearchContactInfoText = SearchContactInfoText;
            appData.CampAddContactSearchCompanyInfoText = SearchCompanyInfoText;
            appData.CampAddContactSearchTitleText = SearchTitleText;
            appData.CampAddContactSearchRelation = SearchRelation;
            appData.CampAddContactSearchTradeCode = SearchTradeCode;
            appData.CampAddContactSearchAdProtect = SearchAdProtect;
        }


        /// <summary>
        /// Shared by the text boxes' OnChange and the picker components' DataChanged. It rebuilds
        /// the query from the bound fields.
        /// </summary>
        public void SearchTextChanged()
        {
            SetGridQuery();
        }

        /// <summary>
        /// The event args are unused. The tri-state value comes from the bound SearchAdProtect
        /// field.
        /// </summary>
        public void OnSearchAdProtectChange(ChangeEventArgs args)
        {
            SetGridQuery();
        }

        /// <summary>
        /// Ignores its args as well and rebuilds the query from SearchRelation.
        /// </summary>
        public void SearchRelationChanged(ChangeEventArgs<Guid?, Relation> args)
        {
            SetGridQuery();
        }

        /// <summary>
        /// Makes the grid request its data again with the current query and filters.
        /// </summary>
        public void Refresh()
        {
            Grid.Refresh();
        }

        /// <summary>
        /// Nulls every criterion, then rebuilds the query. This also blanks the copies saved in
        /// appData.
        /// </summary>
        public void ClearCriteria()
        {
            SearchText = null;
            SearchContactInfoText = null;
            SearchCompanyInfoText = null;
            SearchTitleText = null;
            SearchRelation = null;
            SearchTradeCode = null;
            SearchAdProtect = null;

            SetGridQuery();
            // Clears the grid's own column filters. This call is not awaited, so the method
            // returns before the clearing completes.
            Grid.ClearFilteringAsync();
        }

        /// <summary>
        /// The switch matches the Ids given to the toolbar items in BuildRenderTree. The disabled
        /// title and the separator have no Id and fall through.
        /// </summary>
        public void toolbarClicked(ClickEventArgs args)
        {
            switch (args.Item.Id)
            {
                case "refresh":
                    Refresh();
                    break;
                case "clearcriteria":
                    ClearCriteria();
                    break;
            }
        }

        /// <summary>
        /// Builds the page by hand: a toolbar, two rows of criteria, the contact grid and the
        /// action buttons. The sequence numbers are literal and unique, which Blazor needs for
        /// diffing, so new entries must get numbers of their own.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Toolbar
            builder.OpenComponent<SfToolbar>(0);
            // The toolbar's child content holds the click event registration and the item list.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<ToolbarEvents>(2);
                toolbar.AddAttribute(3, "Clicked", EventCallback.Factory.Create<ClickEventArgs>(this, toolbarClicked));
                toolbar.CloseComponent();

                toolbar.OpenComponent<ToolbarItems>(4);
                toolbar.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<ToolbarItem>(6);
                    // Disabled, so the title shows as a label and cannot be clicked.
                    items.AddAttribute(7, "Disabled", true);
                    items.AddAttribute(8, "Text", GetToolbarTitle());
                    items.AddAttribute(9, "CssClass", "e-txt-toolbar-title");
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(10);
                    items.AddAttribute(11, "Type", Syncfusion.Blazor.Navigations.ItemType.Separator);
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(12);
                    items.AddAttribute(13, "Text", Loc["Clear criteria"].Value);
                    // This Id is what toolbarClicked switches on.
                    items.AddAttribute(14, "Id", "clearcriteria");
                    items.AddAttribute(15, "PrefixIcon", "e-icons sf-icon-filter-remove");
                    items.AddAttribute(16, "TooltipText", Loc["Clear criteria"].Value);
                    items.CloseComponent();

                    items.OpenComponent<ToolbarItem>(17);
                    items.AddAttribute(18, "Text", Loc["Refresh"].Value);
                    items.AddAttribute(19, "Id", "refresh");
                    items.AddAttribute(20, "PrefixIcon", "e-icons sf-icon-refresh");
                    items.AddAttribute(21, "TooltipText", Loc["Refresh Data"].Value);
                    items.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "main-padded");

            // First row of criteria
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row row-toppanel");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<SfTextBox>(28);
            // OnChange rebuilds the query. Value, ValueChanged and ValueExpression together form a
            // two-way binding to SearchText.
            builder.AddAttribute(29, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SearchTextChanged));
            builder.AddAttribute(30, "Placeholder", Loc["ContactSearchString"].Value);
            builder.AddAttribute(31, "Value", SearchText);
            builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
            builder.AddAttribute(33, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-lg-3 col-md-6 col-xl-2");
            // Its InfoText is bound two-way to SearchContactInfoText, and DataChanged rebuilds the
            // query.
            builder.OpenComponent<InfoPickContactField>(36);
            builder.AddAttribute(37, "DataChanged", EventCallback.Factory.Create(this, SearchTextChanged));
            builder.AddAttribute(38, "InfoText", SearchContactInfoText);
            builder.AddAttribute(39, "InfoTextChanged", EventCallback.Factory.Create<string>(this, value => SearchContactInfoText = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<SfTextBox>(42);
            builder.AddAttribute(43, "OnChange", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SearchTextChanged));
            builder.AddAttribute(44, "Placeholder", Loc["TitleSearchString"].Value);
            builder.AddAttribute(45, "Value", SearchTitleText);
            builder.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchTitleText = value));
            builder.AddAttribute(47, "ValueExpression", (Expression<Func<string>>)(() => SearchTitleText));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // Second row of criteria
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "row row-toppanel");

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<InfoPickCompanyField>(52);
            builder.AddAttribute(53, "DataChanged", EventCallback.Factory.Create(this, SearchTextChanged));
            builder.AddAttribute(54, "InfoText", SearchCompanyInfoText);
            builder.AddAttribute(55, "InfoTextChanged", EventCallback.Factory.Create<string>(this, value => SearchCompanyInfoText = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-lg-3 col-md-6 col-xl-2");
            // The combo box stores a nullable Guid and lists Relation items. The field settings
            // below map the shown text to Name and the value to Id.
            builder.OpenComponent<SfComboBox<Guid?, Relation>>(58);
            builder.AddAttribute(59, "id", "primrel");
            builder.AddAttribute(60, "PopupHeight", "230px");
            builder.AddAttribute(61, "Autofill", true);
            builder.AddAttribute(62, "Placeholder", Loc["Relation"].Value);
            // Reads the relation cache filled in OnInitializedAsync, which can still be null on
            // the first render.
            builder.AddAttribute(63, "DataSource", (IEnumerable<Relation>)appData.RelationsCache);
            builder.AddAttribute(64, "Value", SearchRelation);
            builder.AddAttribute(65, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => SearchRelation = value));
            builder.AddAttribute(66, "ValueExpression", (Expression<Func<Guid?>>)(() => SearchRelation));
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(combo =>
            {
                combo.OpenComponent<ComboBoxEvents<Guid?, Relation>>(68);
                // A new relation choice rebuilds the query through SearchRelationChanged.
                combo.AddAttribute(69, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<Guid?, Relation>>(this, SearchRelationChanged));
                combo.CloseComponent();

                combo.OpenComponent<ComboBoxFieldSettings>(70);
                combo.AddAttribute(71, "Text", "Name");
                combo.AddAttribute(72, "Value", "Id");
                combo.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "col-lg-3 col-md-6 col-xl-2");
            // Bound two-way to SearchTradeCode. Its DataChanged rebuilds the query like the text
            // fields do.
            builder.OpenComponent<NaceFieldPick>(75);
            builder.AddAttribute(76, "DataChanged", EventCallback.Factory.Create(this, SearchTextChanged));
            builder.AddAttribute(77, "NaceCode", SearchTradeCode);
            builder.AddAttribute(78, "NaceCodeChanged", EventCallback.Factory.Create<string>(this, value => SearchTradeCode = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "col-lg-3 col-md-6 col-xl-2");
            builder.OpenComponent<SfCheckBox<bool?>>(81);
            builder.AddAttribute(82, "Label", Loc["AdProtected"].Value);
            // Tri-state lets the box return to null, meaning the ad-protection criterion is not
            // sent.
            builder.AddAttribute(83, "EnableTriState", true);
            builder.AddAttribute(84, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSearchAdProtectChange));
            builder.AddAttribute(85, "Checked", SearchAdProtect);
            builder.AddAttribute(86, "CheckedChanged", EventCallback.Factory.Create<bool?>(this, value => SearchAdProtect = value));
            builder.AddAttribute(87, "CheckedExpression", (Expression<Func<bool?>>)(() => SearchAdProtect));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // Contact grid
            builder.OpenComponent<SfGrid<Contact>>(88);
            builder.AddAttribute(89, "ID", "GridCampaignAddContactBrowse");
            builder.AddAttribute(90, "AllowPaging", true);
            builder.AddAttribute(91, "RowHeight", 30d);
            builder.AddAttribute(92, "AllowSorting", true);
            builder.AddAttribute(93, "ClipMode", Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip);
            builder.AddAttribute(94, "AllowFiltering", true);
            builder.AddAttribute(95, "AllowExcelExport", true);
            // Passes the latest GridQuery, so a re-render after a criteria change makes the grid
            // use the new parameters.
            builder.AddAttribute(96, "Query", GridQuery);
            builder.AddAttribute(97, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<SfDataManager>(98);
                grid.AddAttribute(99, "Url", GetOdataAddress());
                // The OData V4 adaptor sends paging, sorting and column filtering to the endpoint
                // as OData query options.
                grid.AddAttribute(100, "Adaptor", Adaptors.ODataV4Adaptor);
                grid.CloseComponent();

                grid.OpenComponent<GridPageSettings>(101);
                // Starts at 20 rows per page. Utils.GetPageSizes supplies the page-size choices.
                grid.AddAttribute(102, "PageSize", 20);
                grid.AddAttribute(103, "PageSizes", (object)Utils.GetPageSizes());
                grid.CloseComponent();

                grid.OpenComponent<GridFilterSettings>(104);
                // Column filter matching is case-sensitive.
                grid.AddAttribute(105, "EnableCaseSensitivity", true);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<Contact>>(106);
                grid.AddAttribute(107, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<Contact>>(this, RecordClickHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(108);
                grid.AddAttribute(109, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(110);
                    // The hidden primary-key column holds the contact ID that RecordClickHandler
                    // reads.
                    columns.AddAttribute(111, "Field", "ID");
                    columns.AddAttribute(112, "HeaderText", "ID");
                    columns.AddAttribute(113, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(114, "Width", "20");
                    columns.AddAttribute(115, "IsPrimaryKey", true);
                    columns.AddAttribute(116, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(117);
                    columns.AddAttribute(118, "Field", "FirstNames");
                    columns.AddAttribute(119, "HeaderText", Loc["First Names"].Value);
                    columns.AddAttribute(120, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(121, "Width", "150");
                    columns.AddAttribute(122, "AllowFiltering", true);
                    // Each text column filters by prefix. The nested-field columns below read from
                    // the expanded navigation properties.
                    columns.AddAttribute(123, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(124);
                    columns.AddAttribute(125, "Field", "LastNames");
                    columns.AddAttribute(126, "HeaderText", Loc["Last Names"].Value);
                    columns.AddAttribute(127, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(128, "Width", "150");
                    columns.AddAttribute(129, "AllowFiltering", true);
                    columns.AddAttribute(130, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(131);
                    columns.AddAttribute(132, "Field", "Title");
                    columns.AddAttribute(133, "HeaderText", Loc["Title"].Value);
                    columns.AddAttribute(134, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(135, "Width", "100");
                    columns.AddAttribute(136, "AllowFiltering", true);
                    columns.AddAttribute(137, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(138);
                    columns.AddAttribute(139, "Field", "EmployingCompanyNavigation.Name");
                    columns.AddAttribute(140, "HeaderText", Loc["Company"].Value);
                    columns.AddAttribute(141, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(142, "Width", "150");
                    columns.AddAttribute(143, "AllowFiltering", true);
                    columns.AddAttribute(144, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(145);
                    columns.AddAttribute(146, "Field", "EmployingCompanyNavigation.Department");
                    columns.AddAttribute(147, "HeaderText", Loc["Department"].Value);
                    columns.AddAttribute(148, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(149, "Width", "80");
                    columns.AddAttribute(150, "AllowFiltering", true);
                    columns.AddAttribute(151, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(152);
                    columns.AddAttribute(153, "Field", "EmployingCompanyNavigation.Zip");
                    columns.AddAttribute(154, "HeaderText", Loc["Zip"].Value);
                    columns.AddAttribute(155, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(156, "Width", "80");
                    columns.AddAttribute(157, "AllowFiltering", true);
                    columns.AddAttribute(158, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(159);
                    columns.AddAttribute(160, "Field", "PhoneMobile");
                    columns.AddAttribute(161, "HeaderText", Loc["PhoneMobile"].Value);
                    columns.AddAttribute(162, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(163, "Width", "100");
                    columns.AddAttribute(164, "AllowFiltering", true);
                    columns.AddAttribute(165, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(166);
                    columns.AddAttribute(167, "Field", "PhoneDirect");
                    columns.AddAttribute(168, "HeaderText", Loc["PhoneDirect"].Value);
                    columns.AddAttribute(169, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(170, "Width", "100");
                    columns.AddAttribute(171, "AllowFiltering", true);
                    columns.AddAttribute(172, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(173);
                    columns.AddAttribute(174, "Field", "Email1");
                    columns.AddAttribute(175, "HeaderText", Loc["Mail"].Value);
                    columns.AddAttribute(176, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(177, "Width", "150");
                    columns.AddAttribute(178, "AllowFiltering", true);
                    columns.AddAttribute(179, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(180);
                    columns.AddAttribute(181, "Field", "KAMNavigation.FullName");
                    columns.AddAttribute(182, "HeaderText", Loc["KAM"].Value);
                    columns.AddAttribute(183, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
                    columns.AddAttribute(184, "Width", "100");
                    columns.AddAttribute(185, "AllowFiltering", true);
                    columns.AddAttribute(186, "FilterSettings", new Syncfusion.Blazor.Grids.FilterSettings() { Operator = Operator.StartsWith });
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(187);
                    // This column is display-only and cannot be filtered. Filtering on ad
                    // protection goes through the tri-state checkbox above.
                    columns.AddAttribute(188, "Field", "EmployingCompanyNavigation.AdProtection");
                    columns.AddAttribute(189, "DisplayAsCheckBox", true);
                    columns.AddAttribute(190, "AllowFiltering", false);
                    columns.AddAttribute(191, "HeaderText", Loc["AdProtected"].Value);
                    columns.AddAttribute(192, "Type", ColumnType.Boolean);
                    columns.AddAttribute(193, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
                    columns.AddAttribute(194, "Width", "70");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(195);
                    // This column fills Grid.SelectedRecords, which AddSelected and RemoveSelected
                    // read. RecordClickHandler does not navigate for clicks here.
                    columns.AddAttribute(196, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(197, "HeaderText", Loc["Select"].Value);
                    columns.AddAttribute(198, "Width", "50");
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the rendered grid in Grid, which the action and toolbar handlers need.
            builder.AddComponentReferenceCapture(199, component => Grid = (SfGrid<Contact>)component);
            builder.CloseComponent();

            builder.AddMarkupContent(200, "<br>");

            // Buttons
            builder.OpenElement(201, "div");
            builder.AddAttribute(202, "class", "form-inline");

            builder.OpenElement(203, "input");
            builder.AddAttribute(204, "type", "button");
            // Labels the selected-rows button with add or remove wording according to Remove.
            builder.AddAttribute(205, "value", GetAddButtonText());
            builder.AddAttribute(206, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddRemoveSelected));
            builder.AddAttribute(207, "class", "btn btn-success");
            builder.CloseElement();

            builder.OpenElement(208, "input");
            builder.AddAttribute(209, "type", "button");
            builder.AddAttribute(210, "value", GetAddAllButtonText());
            builder.AddAttribute(211, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddRemoveFiltered));
            builder.AddAttribute(212, "class", "btn btn-success");
            builder.CloseElement();

            builder.OpenElement(213, "input");
            builder.AddAttribute(214, "type", "button");
            builder.AddAttribute(215, "value", Loc["Cancel"].Value);
            builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cancel));
            builder.AddAttribute(217, "class", "btn btn-secondary");
            builder.CloseElement();

            builder.CloseElement();

            builder.CloseElement();

            // Adds a small bottom padding to the two criteria rows.
            builder.AddMarkupContent(218, "<style>\n    .row-toppanel {\n        padding-bottom: 4px\n    }\n</style>");
        }
    }
}
#pragma warning restore 1591
