/*
 * Renders the read-only campaign detail page for /campaign/view/{CampaignId}, which only users in
 * the User role can open. Top to bottom it lays out the page title, a top menu, summary fields
 * read from the campaign field, three dialog components, and a tab strip with the targets grid,
 * the description frame and a history panel. Labels come from the Loc localizer, and each menu,
 * toolbar, grid and dialog event is bound to a handler in the other part of this class. Component
 * instances are captured into fields so those handlers can call them, and the grid attaches its
 * OData source only once IsInitialRender is true.
 */
#pragma warning disable 1591

namespace SELVANO.Client.Pages.CampaignViews
{
    #line hidden
    using System;
    using Microsoft.AspNetCore.Components;
    #nullable restore
    #line (1,2)-(5,6) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"

#line default
#line hidden
#nullable disable
    [Microsoft.AspNetCore.Authorization.AuthorizeAttribute(Roles="User")]
    [Microsoft.AspNetCore.Components.RouteAttribute("/campaign/view/{CampaignId}")]
    public partial class CampaignView : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// Runs on every render, so each value read here (campaign, CampaignId, IsInitialRender,
        /// GridQuery) is whatever the field holds at that moment. The first integer in each builder
        /// call is a sequence number the renderer uses to match frames between renders. Each number
        /// belongs to one fixed position in this method, so new frames need fresh numbers, and
        /// existing numbers must not be shifted by runtime conditions. Every Open call must be
        /// closed by the matching Close of the same kind, in nested order; if the pairs do not
        /// match, the frame structure is broken.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The framework's PageTitle component sets the browser tab title. Its child content is
            // the pageTitle field, so a re-render after that field changes updates the title.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
#nullable restore
#line (1,9)-(1,19) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
// Only the field value goes into the title; it is not passed through Loc like the other labels.
__builder2.AddContent(2, pageTitle);

#line default
#line hidden
#nullable disable
            }
            ));
            __builder.CloseComponent();
            // Literal newline and indentation markup between siblings only adds whitespace text
            // nodes. It matters only where the neighbouring elements are inline.
            __builder.AddMarkupContent(3, "\n");
            // Outer padded wrapper for everything that follows. It closes just before the style
            // block at the end, after the tab strip.
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "main-padded");
            // Top page menu. MenuSelected switches on the Id of the chosen item and has cases for
            // back, editall and refresh. A new item needs both an Id here and a matching case
            // there, or selecting it does nothing.
            __builder.OpenComponent<Syncfusion.Blazor.Navigations.SfMenu<Syncfusion.Blazor.Navigations.MenuItem>>(6);
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Syncfusion.Blazor.Navigations.MenuEvents<Syncfusion.Blazor.Navigations.MenuItem>>(8);
                // The callback is created with this component as receiver, so once MenuSelected
                // completes, the page re-renders. That is how a refreshed campaign appears without
                // an explicit StateHasChanged call.
                __builder2.AddAttribute(9, "ItemSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.MenuEventArgs<Syncfusion.Blazor.Navigations.MenuItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.MenuEventArgs<Syncfusion.Blazor.Navigations.MenuItem>>(this, MenuSelected)));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(10, "\n        ");
                __builder2.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(11);
                __builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(13);
                    // Text is looked up in Loc on each render, while the Id stays a fixed key.
                    // Translations can change freely, but the Ids must keep matching the handler's
                    // cases.
                    __builder3.AddAttribute(14, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Back"]));
                    __builder3.AddAttribute(15, "Id", "back");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(16, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(17);
                    __builder3.AddAttribute(18, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Edit"]));
                    __builder3.AddAttribute(19, "Id", "editall");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(20, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(21);
                    __builder3.AddAttribute(22, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Refresh"]));
                    __builder3.AddAttribute(23, "Id", "refresh");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(24, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(25);
                    __builder3.AddAttribute(26, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["More"]));
                    __builder3.AddAttribute(27, "Id", "more");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Stores the rendered top menu instance in MenuObj. The field is null until this
            // component has rendered for the first time.
            __builder.AddComponentReferenceCapture(28, (__value) => {
#nullable restore
#line (153,23)-(153,27) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
 MenuObj 

#line default
#line hidden
#nullable disable
                        = (Syncfusion.Blazor.Navigations.SfMenu<Syncfusion.Blazor.Navigations.MenuItem>)__value;
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(29, "\n\n    ");
            __builder.OpenElement(30, "h3");
            // Heading shows campaign.Subject. Before OnInitializedAsync has loaded data, campaign
            // is the empty instance created when the field is initialised. The first render
            // therefore shows an empty heading instead of failing on a null campaign.
            __builder.AddContent(31, 
#nullable restore
#line 157 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
 campaign.Subject 

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\n    ");
            // Summary area: one Bootstrap row of four column blocks (owner, dates, status flags,
            // defaults).
            __builder.OpenElement(33, "div");
            __builder.AddAttribute(34, "class", "container-fluid");
            __builder.OpenElement(35, "div");
            __builder.AddAttribute(36, "class", "row");
            // col-lg-3 col-md-6 makes each block a quarter of the row on large screens and half on
            // medium screens. The four blocks become two rows of two below the large breakpoint,
            // and below medium they stack one per row.
            __builder.OpenElement(37, "div");
            __builder.AddAttribute(38, "class", "col-lg-3 col-md-6 view-col");
            __builder.OpenElement(39, "label");
            __builder.AddAttribute(40, "class", "control-label label-mini");
            __builder.AddContent(41, 
#nullable restore
#line 162 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                           Loc["Owner"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(42, "\n                ");
            __builder.OpenElement(43, "div");
            __builder.AddAttribute(44, "class", "row");
            // The null-conditional makes the expression null when the owner navigation was not
            // loaded. An empty row is then rendered instead of an exception.
            __builder.AddContent(45, 
#nullable restore
#line 163 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      campaign.OwnerNavigation?.FullName

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(46, "\n            ");
            __builder.OpenElement(47, "div");
            __builder.AddAttribute(48, "class", "col-lg-3 col-md-6 view-col");
            // This block nests its own row with two half-width columns, so the roll-out and
            // completion dates sit side by side inside one quarter of the summary row.
            __builder.OpenElement(49, "div");
            __builder.AddAttribute(50, "class", "row");
            __builder.OpenElement(51, "div");
            __builder.AddAttribute(52, "class", "col-md-6");
            __builder.OpenElement(53, "label");
            __builder.AddAttribute(54, "class", "control-label label-mini");
            __builder.AddContent(55, 
#nullable restore
#line 167 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                   Loc["RollOutDate"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(56, "\n                        ");
            __builder.OpenElement(57, "div");
            __builder.AddAttribute(58, "class", "row");
            // RollOutDate is nullable. The ?. makes the whole expression null when it is unset,
            // and the row stays empty. ToShortDateString uses the current culture's short date
            // pattern. The value is shown as stored, with no time-zone conversion, unlike the
            // history timestamps in the More tab.
            __builder.AddContent(59, 
#nullable restore
#line 168 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      campaign.RollOutDate?.ToShortDateString()

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(60, "\n                    ");
            __builder.OpenElement(61, "div");
            __builder.AddAttribute(62, "class", "col-md-6");
            __builder.OpenElement(63, "label");
            __builder.AddAttribute(64, "class", "control-label label-mini");
            __builder.AddContent(65, 
#nullable restore
#line 170 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                  Loc["CompleteDate"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(66, "\n                        ");
            __builder.OpenElement(67, "div");
            __builder.AddAttribute(68, "class", "row");
            // Same null-safe short date display as the roll-out date, here for CompleteDate.
            __builder.AddContent(69, 
#nullable restore
#line 171 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      campaign.CompleteDate?.ToShortDateString()

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(70, "\n            ");
            __builder.OpenElement(71, "div");
            __builder.AddAttribute(72, "class", "col-lg-3 col-md-6 view-col");
            __builder.OpenElement(73, "div");
            __builder.AddAttribute(74, "class", "row");
            __builder.OpenElement(75, "div");
            __builder.AddAttribute(76, "class", "col-md-6");
            __builder.OpenElement(77, "label");
            __builder.AddAttribute(78, "class", "control-label label-mini");
            __builder.AddContent(79, 
#nullable restore
#line 175 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                   Loc["Running"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(80, "\n                        ");
            __builder.OpenElement(81, "div");
            __builder.AddAttribute(82, "class", "row");
            // The boolean is used as a resource key. true.ToString() is "True" and
            // false.ToString() is "False", so Loc is asked for exactly those keys. The resources
            // need entries named True and False to show a translated yes/no.
            __builder.AddContent(83, 
#nullable restore
#line 176 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      Loc[campaign.Active.ToString()]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(84, "\n                    ");
            __builder.OpenElement(85, "div");
            __builder.AddAttribute(86, "class", "col-md-6");
            __builder.OpenElement(87, "label");
            __builder.AddAttribute(88, "class", "control-label label-mini");
            __builder.AddContent(89, 
#nullable restore
#line 178 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                  Loc["Completed"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(90, "\n                        ");
            __builder.OpenElement(91, "div");
            __builder.AddAttribute(92, "class", "row");
            // Same True/False key lookup as the Running field, here applied to campaign.Completed.
            __builder.AddContent(93, 
#nullable restore
#line 179 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      Loc[campaign.Completed.ToString()]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(94, "\n            ");
            // Fourth summary block: the default attention line and the default e-mail subject,
            // stacked under their labels.
            __builder.OpenElement(95, "div");
            __builder.AddAttribute(96, "class", "col-lg-3 col-md-6 view-col");
            __builder.OpenElement(97, "label");
            __builder.AddAttribute(98, "class", "control-label label-mini");
            __builder.AddContent(99, 
#nullable restore
#line 182 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                           Loc["DefaultAttention"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(100, "\n                ");
            __builder.OpenElement(101, "div");
            __builder.AddAttribute(102, "class", "row");
            // AddContent writes the value as a text node, which is encoded. Any markup stored in
            // DefaultAttention or EMailSubject appears literally and is not interpreted.
            __builder.AddContent(103, 
#nullable restore
#line 183 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      campaign.DefaultAttention

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(104, "\n                ");
            __builder.OpenElement(105, "label");
            __builder.AddAttribute(106, "class", "control-label label-mini");
            __builder.AddContent(107, 
#nullable restore
#line 184 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                           Loc["DefaultSubject"]

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.AddMarkupContent(108, "\n                ");
            __builder.OpenElement(109, "div");
            __builder.AddAttribute(110, "class", "row");
            // EMailSubject is read straight from campaign. Like every summary field, it only
            // changes on screen after campaign is replaced, for example by RefreshDetails.
            __builder.AddContent(111, 
#nullable restore
#line 185 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                      campaign.EMailSubject

#line default
#line hidden
#nullable disable
            );
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // The three dialogs are placed once at page level, outside the tabs. Their references
            // exist as soon as the page renders, whichever tab is shown.
            __builder.AddMarkupContent(112, "\n    ");
            // Description editor popup. EditDescription calls ShowEditor on the captured
            // reference. Its DataChanged goes to RefreshDetails, which reloads the campaign from
            // the API and refreshes the grid, so the summary and the Description tab show the
            // saved text.
            __builder.OpenComponent<SELVANO.Client.Pages.CampaignViews.CampaignDescriptionPopEdit>(113);
            __builder.AddAttribute(114, "DataChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RefreshDetails)));
            // Fills campaignDescriptionPopEdit after render. EditDescription dereferences it, so
            // the description edit action only works after the page has rendered at least once.
            __builder.AddComponentReferenceCapture(115, (__value) => {
#nullable restore
#line 189 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                                          campaignDescriptionPopEdit = (SELVANO.Client.Pages.CampaignViews.CampaignDescriptionPopEdit)__value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(116, "\n    ");
            // Employee picker used to reassign the phoner. SelectPhoner only shows it. The choice
            // comes back as a nullable Guid through DataChanged into SelectPhonerChanged, which
            // ignores null and otherwise applies the change to the selected or filtered targets.
            // DialogTitle is a fixed string here, not a Loc key.
            __builder.OpenComponent<SELVANO.Client.Pages.Selectors.EmployeeSelectDlg>(117);
            __builder.AddAttribute(118, "DialogTitle", "Select Phoner");
            __builder.AddAttribute(119, "DataChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Guid>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.Guid>>(this, SelectPhonerChanged)));
            __builder.AddComponentReferenceCapture(120, (__value) => {
#nullable restore
#line 190 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                                                                                                   employeeSelectDlg = (SELVANO.Client.Pages.Selectors.EmployeeSelectDlg)__value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(121, "\n    ");
            // Single-target editor. RecordTargetClickHandler opens it with a row's ID. Its
            // DataChanged only calls GridRefresh, so the grid reloads but the campaign summary
            // fields are not fetched again.
            __builder.OpenComponent<SELVANO.Client.Pages.CampaignViews.TargetEditDlg>(122);
            __builder.AddAttribute(123, "DataChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, GridRefresh)));
            __builder.AddComponentReferenceCapture(124, (__value) => {
#nullable restore
#line 191 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                                                                        targetEditDlg = (SELVANO.Client.Pages.CampaignViews.TargetEditDlg)__value;

#line default
#line hidden
#nullable disable
            }
            );
            __builder.CloseComponent();
            __builder.AddMarkupContent(125, "\n\n    ");
            // Tab strip without close buttons. ContentLoad.Demand renders a tab's ContentTemplate
            // when that tab is shown instead of all tabs up front. The Grid reference and the
            // DescriptionFrame therefore exist only after their tab has been rendered.
            __builder.OpenComponent<Syncfusion.Blazor.Navigations.SfTab>(126);
            __builder.AddAttribute(127, "ShowCloseButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
            __builder.AddAttribute(128, "LoadOn", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Navigations.ContentLoad>(Syncfusion.Blazor.Navigations.ContentLoad.Demand));
            __builder.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Previous and next animation effects are both None, so switching tabs happens
                // without a transition.
                __builder2.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationSettings>(130);
                __builder2.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationPrevious>(132);
                    __builder3.AddAttribute(133, "Effect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.AnimationEffect>(Syncfusion.Blazor.AnimationEffect.None));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(134, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationNext>(135);
                    __builder3.AddAttribute(136, "Effect", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.AnimationEffect>(Syncfusion.Blazor.AnimationEffect.None));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(137, "\n        ");
                __builder2.OpenComponent<Syncfusion.Blazor.Navigations.TabItems>(138);
                __builder2.AddAttribute(139, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // First tab: the campaign's targets, with a toolbar of actions above the paged
                    // grid.
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(140);
                    __builder3.AddAttribute(141, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(142);
                        __builder4.AddAttribute(143, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["TargetGroup"]));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(144, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(145, "div");
                        __builder4.AddAttribute(146, "class", "toolbar-menu-control");
                        // Toolbar above the grid. Its Clicked event goes to toolbarTargetsClicked,
                        // which only reacts to the item whose Id is refresh. Selections in the
                        // menu embedded in the template item are handled by TargetMenuSelected.
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.SfToolbar>(147);
                        __builder4.AddAttribute(148, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarEvents>(149);
                            __builder5.AddAttribute(150, "Clicked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.ClickEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.ClickEventArgs>(this, toolbarTargetsClicked)));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(151, "\n                            ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItems>(152);
                            __builder5.AddAttribute(153, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Disabled item used as a caption. It shows the localized Targets
                                // text in the e-txt-toolbar-title style and cannot be activated.
                                __builder6.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(154);
                                __builder6.AddAttribute(155, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(156, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Targets"]));
                                __builder6.AddAttribute(157, "CssClass", "e-txt-toolbar-title");
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(158, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(159);
                                __builder6.AddAttribute(160, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Navigations.ItemType>(Syncfusion.Blazor.Navigations.ItemType.Separator));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(161, "\n                                ");
                                // This item is drawn from a custom template that holds a second
                                // SfMenu, so the target actions appear as cascading submenus
                                // inside the toolbar.
                                __builder6.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(162);
                                __builder6.AddAttribute(163, "Template", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line (194,81)-(226,53) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
__builder7.OpenElement(164, "div");
                                    __builder7.OpenComponent<Syncfusion.Blazor.Navigations.SfMenu<Syncfusion.Blazor.Navigations.MenuItem>>(165);
                                    __builder7.AddAttribute(166, "CssClass", "e-custom-menu");
                                    __builder7.AddAttribute(167, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<Syncfusion.Blazor.Navigations.MenuEvents<Syncfusion.Blazor.Navigations.MenuItem>>(168);
                                        // Each leaf Id below is a case in TargetMenuSelected:
                                        // addcontactsbycriteria, addcompaniesbycriteria,
                                        // removecontactsbycriteria, removecompaniesbycriteria,
                                        // changephonertokam, selectphoner and removephoner. The
                                        // three parent items have no Id and match no case.
                                        __builder8.AddAttribute(169, "ItemSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.MenuEventArgs<Syncfusion.Blazor.Navigations.MenuItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.MenuEventArgs<Syncfusion.Blazor.Navigations.MenuItem>>(this, TargetMenuSelected)));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(170, "\n                                                ");
                                        __builder8.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(171);
                                        __builder8.AddAttribute(172, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(173);
                                            __builder9.AddAttribute(174, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["AddTargets"]));
                                            // Two pixels of top padding on each of the three
                                            // parent items.
                                            __builder9.AddAttribute(175, "style", "padding-top:2px;");
                                            __builder9.AddAttribute(176, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(177);
                                                __builder10.AddAttribute(178, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(179);
                                                    // The four add/remove criteria items navigate to
                                                    // separate pages. TargetMenuSelected builds the
                                                    // route from the campaign ID in upper case and ends
                                                    // it with /false for add items and /true for remove
                                                    // items.
                                                    __builder11.AddAttribute(180, "Id", "addcontactsbycriteria");
                                                    __builder11.AddAttribute(181, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["AddContacts"]));
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(182, "\n                                                            ");
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(183);
                                                    __builder11.AddAttribute(184, "Id", "addcompaniesbycriteria");
                                                    __builder11.AddAttribute(185, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["AddCompanies"]));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(186, "\n                                                    ");
                                            __builder9.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(187);
                                            __builder9.AddAttribute(188, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["RemoveTargets"]));
                                            __builder9.AddAttribute(189, "style", "padding-top:2px;");
                                            __builder9.AddAttribute(190, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(191);
                                                __builder10.AddAttribute(192, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(193);
                                                    __builder11.AddAttribute(194, "Id", "removecontactsbycriteria");
                                                    __builder11.AddAttribute(195, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["RemoveContacts"]));
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(196, "\n                                                            ");
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(197);
                                                    __builder11.AddAttribute(198, "Id", "removecompaniesbycriteria");
                                                    __builder11.AddAttribute(199, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["RemoveCompanies"]));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(200, "\n                                                    ");
                                            __builder9.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(201);
                                            __builder9.AddAttribute(202, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Phoner"]));
                                            __builder9.AddAttribute(203, "style", "padding-top:2px;");
                                            __builder9.AddAttribute(204, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                __builder10.OpenComponent<Syncfusion.Blazor.Navigations.MenuItems>(205);
                                                __builder10.AddAttribute(206, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(207);
                                                    // Phoner submenu. changephonertokam and removephoner
                                                    // act right after a confirm dialog, while
                                                    // selectphoner first opens the employee picker. All
                                                    // three apply to the ticked rows, or to every row
                                                    // matching the current filter when none are ticked.
                                                    __builder11.AddAttribute(208, "Id", "changephonertokam");
                                                    __builder11.AddAttribute(209, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["ChangePhonerToKAM"]));
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(210, "\n                                                            ");
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(211);
                                                    __builder11.AddAttribute(212, "Id", "selectphoner");
                                                    __builder11.AddAttribute(213, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["ChangePhoner"]));
                                                    __builder11.CloseComponent();
                                                    __builder11.AddMarkupContent(214, "\n                                                            ");
                                                    __builder11.OpenComponent<Syncfusion.Blazor.Navigations.MenuItem>(215);
                                                    __builder11.AddAttribute(216, "Id", "removephoner");
                                                    __builder11.AddAttribute(217, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["RemovePhoner"]));
                                                    __builder11.CloseComponent();
                                                }
                                                ));
                                                __builder10.CloseComponent();
                                            }
                                            ));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.CloseElement();
#line default
#line hidden
#nullable disable
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(218, "\n                                ");
                                // Refresh button. toolbarTargetsClicked matches its Id and calls
                                // Grid.Refresh, which requests the current data again with the
                                // same query, paging and filters.
                                __builder6.OpenComponent<Syncfusion.Blazor.Navigations.ToolbarItem>(219);
                                __builder6.AddAttribute(220, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Refresh"]));
                                __builder6.AddAttribute(221, "Id", "refresh");
                                __builder6.AddAttribute(222, "PrefixIcon", "e-icons sf-icon-refresh");
                                __builder6.AddAttribute(223, "TooltipText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Refresh Data"]));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(224, "\n                        ");
                        // Campaign targets grid with paging, sorting, row height 24 and
                        // ellipsis-with-tooltip clipping for long cell text. Its ID is fixed, so
                        // only one such grid can exist per page.
                        __builder4.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<SELVANO.Shared.Models.CampaignTarget>>(225);
                        __builder4.AddAttribute(226, "ID", "GridCampaignTargets");
                        __builder4.AddAttribute(227, "AllowPaging", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                        __builder4.AddAttribute(228, "RowHeight", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Double>(24D));
                        __builder4.AddAttribute(229, "ClipMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.ClipMode>(Syncfusion.Blazor.Grids.ClipMode.EllipsisWithTooltip));
                        __builder4.AddAttribute(230, "AllowSorting", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                        // GridQuery is read at render time. It is null on the first render.
                        // SetGridQuery replaces it with a query carrying the campaign ID before
                        // IsInitialRender turns true, so the parameter is already there when the
                        // data manager is attached.
                        __builder4.AddAttribute(231, "Query", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Data.Query>(GridQuery));
                        __builder4.AddAttribute(232, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
#nullable restore
#line (256,28)-(259,29) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
// The data source is added only once IsInitialRender is true. OnInitializedAsync sets the flag
// after loading the campaign. The render that happens while the API call is pending therefore
// builds the grid without a data manager, and no OData request goes out before the campaign ID is
// known. The next render adds it.
if(IsInitialRender)
                            {

#line default
#line hidden
#nullable disable
                                __builder5.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(233);
                                // GetOdataAddress joins the HttpClient base address with the
                                // odcampaigntargets endpoint and an $expand list. Grid columns
                                // that read a navigation property depend on that list, so a new
                                // navigation column also needs its property added to the expand.
                                __builder5.AddAttribute(234, "Url", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(GetOdataAddress()));
                                // With the OData V4 adaptor the grid turns paging, sorting and
                                // filtering into OData query options, so those operations are done
                                // by the server and only the current page is downloaded.
                                __builder5.AddAttribute(235, "Adaptor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Adaptors>(Syncfusion.Blazor.Adaptors.ODataV4Adaptor));
                                __builder5.CloseComponent();
#nullable restore
#line 259 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                            }

#line default
#line hidden
#nullable disable
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(236);
                            // Starts at 20 rows per page. The page sizes the user can pick come
                            // from Utils.GetPageSizes.
                            __builder5.AddAttribute(237, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(20));
                            __builder5.AddAttribute(238, "PageSizes", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(SELVANO.Client.Helpers.Utils.GetPageSizes()));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(239, "\n                            ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridFilterSettings>(240);
                            // Filters are case-sensitive. With the StartsWith operator set on the
                            // columns, typing "ab" does not match a value that begins with "Ab".
                            __builder5.AddAttribute(241, "EnableCaseSensitivity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(242, "\n                            ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<SELVANO.Shared.Models.CampaignTarget>>(243);
                            // A click on a row goes to RecordTargetClickHandler, which opens
                            // TargetEditDlg for that row's ID.
                            __builder5.AddAttribute(244, "OnRecordClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Grids.RecordClickEventArgs<SELVANO.Shared.Models.CampaignTarget>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RecordClickEventArgs<SELVANO.Shared.Models.CampaignTarget>>(this, RecordTargetClickHandler)));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(245, "\n                            ");
                            __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(246);
                            __builder5.AddAttribute(247, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Hidden primary key column. The grid needs a key to tell rows
                                // apart for selection. RecordTargetClickHandler and the bulk
                                // phoner actions read ID from the row objects.
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(248);
                                __builder6.AddAttribute(249, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("ID"));
                                __builder6.AddAttribute(250, "HeaderText", "ID");
                                __builder6.AddAttribute(251, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(252, "Width", "20");
                                __builder6.AddAttribute(253, "IsPrimaryKey", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(254, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(255, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(256);
                                // Dotted field paths read through navigation properties loaded by
                                // the $expand. Each filterable text column sets the StartsWith
                                // operator explicitly.
                                __builder6.AddAttribute(257, "Field", "ContactNavigation.FullName");
                                __builder6.AddAttribute(258, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Contact"]));
                                __builder6.AddAttribute(259, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(260, "Width", "110");
                                __builder6.AddAttribute(261, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(262, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(263, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(264);
                                __builder6.AddAttribute(265, "Field", "CompanyNavigation.Name");
                                __builder6.AddAttribute(266, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Company"]));
                                __builder6.AddAttribute(267, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(268, "Width", "110");
                                __builder6.AddAttribute(269, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(270, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(271, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(272);
                                __builder6.AddAttribute(273, "Field", "CompanyNavigation.Zip");
                                __builder6.AddAttribute(274, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Zip"]));
                                __builder6.AddAttribute(275, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(276, "Width", "70");
                                __builder6.AddAttribute(277, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(278, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(279, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(280);
                                __builder6.AddAttribute(281, "Field", "Comments");
                                __builder6.AddAttribute(282, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Comments"]));
                                __builder6.AddAttribute(283, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(284, "Width", "150");
                                __builder6.AddAttribute(285, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(286, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(287, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(288);
                                // This column binds to the field name that
                                // Utils.SetLanguagePostfix returns for StatusNavigation.Name, so
                                // which property it reads depends on that helper. StatusNavigation
                                // must stay in the $expand list.
                                __builder6.AddAttribute(289, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SELVANO.Client.Helpers.Utils.SetLanguagePostfix("StatusNavigation.Name")));
                                __builder6.AddAttribute(290, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Status"]));
                                __builder6.AddAttribute(291, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(292, "Width", "110");
                                __builder6.AddAttribute(293, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(294, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(295, "\n\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(296);
                                // Phoner column. It shows the full name through
                                // ActionOwnerNavigation, the navigation that the phoner menu
                                // actions change.
                                __builder6.AddAttribute(297, "Field", "ActionOwnerNavigation.FullName");
                                __builder6.AddAttribute(298, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Phoner"]));
                                __builder6.AddAttribute(299, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(300, "Width", "110");
                                __builder6.AddAttribute(301, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(302, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(303, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(304);
                                __builder6.AddAttribute(305, "Field", "RecentAction");
                                __builder6.AddAttribute(306, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["RecentAction"]));
                                __builder6.AddAttribute(307, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(308, "Width", "150");
                                __builder6.AddAttribute(309, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(310, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(311, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(312);
                                // NextCall column. The Template below replaces the cell text with
                                // GetLocalTime(target.NextCall). That helper drops fractions of a
                                // second, treats the stored value as UTC and prints it in local
                                // time with the "g" pattern. For example, a stored 09:00:00.750
                                // seen in a UTC+1 zone reads as 10:00, with no seconds.
                                __builder6.AddAttribute(313, "Field", "NextCall");
                                __builder6.AddAttribute(314, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["NextCall"]));
                                __builder6.AddAttribute(315, "Format", "d");
                                __builder6.AddAttribute(316, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(317, "Width", "80");
                                __builder6.AddAttribute(318, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(319, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.AddAttribute(320, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)((context) => (__builder7) => {
#nullable restore
#line (391,120) - (394,61) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"

            // context arrives as object. The as cast gives null for anything that is not a
            // CampaignTarget, and target is dereferenced just below, so this template expects
            // every row to be a CampaignTarget.
            var target = context as SELVANO.Shared.Models.CampaignTarget;

#line default
#line hidden
#nullable disable
                                    // The converted time goes into a plain div. An empty NextCall
                                    // gives an empty string, so the cell is blank.
                                    __builder7.OpenElement(321, "div");
                                    __builder7.AddContent(322, 
#nullable restore
#line 393 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                     GetLocalTime(target.NextCall)

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(323, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(324);
                                // Closed flag shown as a checkbox. It keeps the same filter
                                // settings as the text columns.
                                __builder6.AddAttribute(325, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Closed"));
                                __builder6.AddAttribute(326, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Closed"]));
                                __builder6.AddAttribute(327, "DisplayAsCheckBox", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(328, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Left));
                                __builder6.AddAttribute(329, "Width", "80");
                                __builder6.AddAttribute(330, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(331, "FilterSettings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.FilterSettings>(new Syncfusion.Blazor.Grids.FilterSettings{Operator = Syncfusion.Blazor.Operator.StartsWith}));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(332, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(333);
                                // The company's ad protection flag. It is typed as Boolean,
                                // centred, shown as a checkbox and left out of filtering.
                                __builder6.AddAttribute(334, "Field", "CompanyNavigation.AdProtection");
                                __builder6.AddAttribute(335, "DisplayAsCheckBox", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                __builder6.AddAttribute(336, "AllowFiltering", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                                __builder6.AddAttribute(337, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["AdProtected"]));
                                __builder6.AddAttribute(338, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.ColumnType>(Syncfusion.Blazor.Grids.ColumnType.Boolean));
                                __builder6.AddAttribute(339, "TextAlign", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.TextAlign>(Syncfusion.Blazor.Grids.TextAlign.Center));
                                __builder6.AddAttribute(340, "Width", "70");
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(341, "\n                                ");
                                __builder6.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(342);
                                // Checkbox selection column. Ticked rows fill
                                // Grid.SelectedRecords, which ChangePhonerToKAM, RemovePhoner and
                                // SelectPhonerChanged use before falling back to the filtered
                                // records.
                                __builder6.AddAttribute(343, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Grids.ColumnType>(Syncfusion.Blazor.Grids.ColumnType.CheckBox));
                                __builder6.AddAttribute(344, "HeaderText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Select"]));
                                __builder6.AddAttribute(345, "Width", "50");
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        // Assigns Grid, which every refresh and bulk action uses. It is only set
                        // once this tab's content has rendered.
                        __builder4.AddComponentReferenceCapture(346, (__value) => {
#nullable restore
#line (247,29)-(247,33) "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
 Grid 

#line default
#line hidden
#nullable disable
                                      = (Syncfusion.Blazor.Grids.SfGrid<SELVANO.Shared.Models.CampaignTarget>)__value;
                        }
                        );
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(347, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(348);
                    __builder3.AddAttribute(349, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(350);
                        __builder4.AddAttribute(351, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["Description"]));
                        __builder4.CloseComponent();
                    }
                    ));
                    // Description tab. DescriptionFrame shows the campaign text, and its edit
                    // request calls EditDescription, which opens the page-level description popup.
                    __builder3.AddAttribute(352, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<SELVANO.Client.Pages.Frames.DescriptionFrame>(353);
                        __builder4.AddAttribute(354, "ParentType", "campaign");
                        __builder4.AddAttribute(355, "DescriptionEdit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, EditDescription)));
                        __builder4.AddAttribute(356, "ParentId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 402 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                          CampaignId

#line default
#line hidden
#nullable disable
                        ));
                        // Two-way bindings. If the frame reports a new ParentId or description,
                        // these lambdas write it into CampaignId and campaign.Description. A
                        // changed CampaignId is then the one used by RefreshDetails and the other
                        // API calls.
                        __builder4.AddAttribute(357, "ParentIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => CampaignId = __value, 
#nullable restore
#line 403 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                                     CampaignId

#line default
#line hidden
#nullable disable
                        ))));
                        __builder4.AddAttribute(358, "ParentDescription", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(
#nullable restore
#line 404 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                  campaign.Description

#line default
#line hidden
#nullable disable
                        ));
                        // Only the local campaign object is updated here. Nothing is saved until
                        // the popup editor persists it, and RefreshDetails then reloads from the
                        // API.
                        __builder4.AddAttribute(359, "ParentDescriptionChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => campaign.Description = __value, 
#nullable restore
#line 405 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                                                              campaign.Description

#line default
#line hidden
#nullable disable
                        ))));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(360, "\n            ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(361);
                    __builder3.AddAttribute(362, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(363);
                        __builder4.AddAttribute(364, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(Loc["More"]));
                        __builder4.CloseComponent();
                    }
                    ));
                    // More tab: a history block with creation and last-change timestamps and users
                    // in the first of four columns.
                    __builder3.AddAttribute(365, "ContentTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenElement(366, "div");
                        __builder4.AddAttribute(367, "class", "container-fluid");
                        __builder4.OpenElement(368, "div");
                        __builder4.AddAttribute(369, "class", "row");
                        __builder4.OpenElement(370, "div");
                        __builder4.AddAttribute(371, "class", "col-lg-3 col-md-6 view-col");
                        __builder4.OpenElement(372, "div");
                        __builder4.AddAttribute(373, "class", "row justify-content-between");
                        __builder4.OpenElement(374, "div");
                        __builder4.AddAttribute(375, "class", "view-form-label");
                        __builder4.AddContent(376, 
#nullable restore
#line 417 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                               Loc["History"]

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(377, "\n                                ");
                        __builder4.OpenElement(378, "label");
                        __builder4.AddAttribute(379, "class", "control-label label-mini");
                        __builder4.AddContent(380, 
#nullable restore
#line 419 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                               Loc["Created"]

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(381, "\n                                ");
                        __builder4.OpenElement(382, "div");
                        __builder4.AddAttribute(383, "class", "row");
                        // CreatedOn and ChangedOn use DateTime.ToLocalTime directly. It converts
                        // values whose Kind is Utc or Unspecified and leaves values already marked
                        // Local unchanged. They print with the default culture format, which
                        // includes seconds, unlike GetLocalTime in the grid.
                        __builder4.AddContent(384, 
#nullable restore
#line 420 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                      campaign.CreatedOn?.ToLocalTime()

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(385, "\n                                ");
                        __builder4.OpenElement(386, "div");
                        __builder4.AddAttribute(387, "class", "row");
                        // CreatedBy and ChangedBy are printed as stored, without any lookup or
                        // formatting.
                        __builder4.AddContent(388, 
#nullable restore
#line 421 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                      campaign.CreatedBy

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(389, "\n                                ");
                        __builder4.OpenElement(390, "label");
                        __builder4.AddAttribute(391, "class", "control-label label-mini");
                        __builder4.AddContent(392, 
#nullable restore
#line 422 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                               Loc["Updated"]

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(393, "\n                                ");
                        __builder4.OpenElement(394, "div");
                        __builder4.AddAttribute(395, "class", "row");
                        __builder4.AddContent(396, 
#nullable restore
#line 423 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                      campaign.ChangedOn?.ToLocalTime()

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(397, "\n                                ");
                        __builder4.OpenElement(398, "div");
                        __builder4.AddAttribute(399, "class", "row");
                        __builder4.AddContent(400, 
#nullable restore
#line 424 "C:\VSProjects\CALTATO 3\Client\Pages\CampaignViews\CampaignView.razor"
                                      campaign.ChangedBy

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                        // Three empty quarter-width columns fill the row out to four, matching the
                        // layout of the summary row above.
                        __builder4.AddMarkupContent(401, "\n                            <div class=\"col-lg-3 col-md-6 view-col\"></div>\n                            <div class=\"col-lg-3 col-md-6 view-col\"></div>\n                            <div class=\"col-lg-3 col-md-6 view-col\"></div>");
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(402, "\n\n");
            // A style element applies to the whole document. While this page is shown, every
            // Syncfusion menu wrapper or container gets a transparent background and black text,
            // including menus outside this page.
            __builder.AddMarkupContent(403, "<style>\n\n    .e-menu-wrapper .e-menu, .e-menu-container .e-menu {\n        background-color: transparent;\n        color: #000;\n    }\n\n</style>");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
