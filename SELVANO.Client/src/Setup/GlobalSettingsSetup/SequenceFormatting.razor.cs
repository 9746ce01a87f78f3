/*
 * Edits how project, opportunity and quote sequence numbers are formatted and which number each
 * will use next. It loads both from the server, binds them to switches and text boxes, and writes
 * them back. OnInitializedAsync replaces the placeholder sf with the fetched format and turns each
 * area's nextid into text in the three number fields; every render reads sf and those fields, and
 * each input writes straight back into them. Save parses the three texts, copies the switch values
 * into appData.UseSequence, fetches the number list again, overwrites its nextid values, and then
 * PUTs the format followed by the list. The status label then shows the result for about two
 * seconds.
 */
using BlazorDialog;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace SELVANO.Client.Pages.Setup.GlobalSettingsSetup
{
    /// <summary>
    /// The route attribute makes this code-only component a routable page.
    /// </summary>
    [Route("/globalsettings/sequenceformat")]
    public class SequenceFormatting : ComponentBase
    {
        [Inject] private IStringLocalizer<Resources.GlobalRes> Loc { get; set; }
        [Inject] private IBlazorDialogService dialogService { get; set; }
        private bool IsInitialRender { get; set; }
        /// <summary>
        /// Rendered as the status label text; Save sets it and clears it again, and an empty string
        /// shows an empty label.
        /// </summary>
        private string Message { get; set; } = string.Empty;
        /// <summary>
        /// Starts as a new instance so that the first render has an object to bind to; Blazor runs
        /// that render while OnInitializedAsync is still waiting for the server. The loaded format
        /// then replaces it, and the bindings write into whichever instance is current.
        /// </summary>
        SequenceFormat sf = new SequenceFormat();
        List<SequenceNumbers> sequenceNumbers = new List<SequenceNumbers>();
        
        /// <summary>
        /// The three next numbers are held as text, so anything typed is kept until Save rejects
        /// it; they start empty and are filled from the server's nextid values.
        /// </summary>
        private string opportunitynumber { get; set; } = "";
        private string projektnumber { get; set; } = "";
        private string quotenumber { get; set; } = "";

        /// <summary>
        /// Used only by Back to leave the page.
        /// </summary>
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Shared application state; Save writes the six switch values into its UseSequence member.
        /// </summary>
        [Inject]
        private Services.AppData appData { get; set; }
        

        #region Intitalize
        /// <summary>
        /// Relative URIs such as /api/sequencenumbers resolve against this client's BaseAddress.
        /// </summary>
        [Inject]
        HttpClient Http { get; set; }
        /// <summary>
        /// Because of the awaits, the page renders once with the placeholder sf and empty number
        /// boxes, then again with the loaded values when this task completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            sf.ID = 0;
            

            // The format is loaded before the numbers. GetFromJsonAsync throws on a non-success
            // status, so both requests must succeed for the page to initialise.
            sf = await Http.GetFromJsonAsync<SequenceFormat>("/api/SequenceFormatting/GetSequenceFormat");
            // Sent only after the format request has finished; the list is kept just long enough
            // to read the three nextid values.
            sequenceNumbers = await Http.GetFromJsonAsync<List<SequenceNumbers>>("/api/sequencenumbers");
            // The list must contain each of "project", "opportunity" and "quote" with exactly that
            // case-sensitive area. If one is absent, FirstOrDefault returns null and reading
            // nextid throws.
            projektnumber = sequenceNumbers.FirstOrDefault(x => x.area.Equals("project")).nextid.ToString();
            // Example: an entry with area "opportunity" and nextid 205 puts "205" into the
            // opportunity box.
            opportunitynumber = sequenceNumbers.FirstOrDefault(x => x.area.Equals("opportunity")).nextid.ToString();
            quotenumber = sequenceNumbers.FirstOrDefault(x => x.area.Equals("quote")).nextid.ToString();

      }
        #endregion Intitalize

        #region functions

        /// <summary>
        /// Bound to the Back button; it does not save, so edits made since the last Save are
        /// dropped when the page is left.
        /// </summary>
        private void Back()
        {
            // A relative path resolves against the app's base URI, not the current page.
            navigationManager.NavigateTo("setup");
        }

        /// <summary>
        /// Passed to EventCallback.Factory.Create as a parameterless Action, so the click callback
        /// returns at the first await and does not wait for the saves. Each StateHasChanged call
        /// below is what renders the message.
        /// </summary>
        private async void Save() 
        {
            // Declared outside the try and assigned inside it; the catch always returns, so all
            // three are set when the code below runs.
            int projekt, opportunity, quote;
            // Only the parsing is inside this try; the HTTP calls later in the method are not
            // covered by it.
            try
            {
                // Surrounding spaces and a leading sign are accepted, so " 1050 " gives 1050 and
                // "-5" gives -5; the parse uses the current culture.
                projekt = Convert.ToInt32(projektnumber);
                opportunity = Convert.ToInt32(opportunitynumber);
                quote = Convert.ToInt32(quotenumber);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // On this path nothing has been sent and appData is unchanged; no timer clears
                // this message, so it stays until the next Save changes it.
                Message = "Next numbers must be whole numbers!";
                StateHasChanged();
                return;
            }

            // The shared app state takes the switch values before either request is sent, and
            // keeps them whatever the server answers.
            appData.UseSequence.UseInProject = sf.UseProjectNumber;
            appData.UseSequence.UseInOpportunity = sf.UseOpportunityNumber;
            appData.UseSequence.UseInQuote = sf.UseQuoteNumber;
            appData.UseSequence.AllowEditProjectSeq = sf.ProjectAllowEdit;
            appData.UseSequence.AllowEditQuoteSeq = sf.QuoteAllowEdit;
            appData.UseSequence.AllowEditOpportunitySeq = sf.OpportunityAllowEdit;

            List<SequenceNumbers> cursequenceNumbers =new List<SequenceNumbers>();
            // The list is fetched again at save time, so the server's current entries are sent
            // back with only nextid replaced. For example, a stored project nextid of 1042 and a
            // box reading "1050" sends 1050 for project.
            cursequenceNumbers = await Http.GetFromJsonAsync<List<SequenceNumbers>>("/api/sequencenumbers");

            
            var currentnumber = cursequenceNumbers.FirstOrDefault(x => x.area.Equals("project"));
            // Convert.ToInt32 returns 0 for a null string but throws FormatException for empty or
            // non-numeric text and OverflowException above int.MaxValue. A box that does not
            // hold a plain integer stops the save with a message before anything is sent.
            if (currentnumber.nextid != projekt) 
            {
                // The number from the box replaces the server's value whether it is higher or
                // lower; for example, a stored nextid of 1042 and a typed 1000 sends 1000.
                currentnumber.nextid = projekt;
            }

            currentnumber = cursequenceNumbers.FirstOrDefault(x => x.area.Equals("opportunity"));
            if (currentnumber.nextid != opportunity)
            {
                currentnumber.nextid = opportunity;
            }

            currentnumber = cursequenceNumbers.FirstOrDefault(x => x.area.Equals("quote"));
            if (currentnumber.nextid != quote)
            {
                currentnumber.nextid = quote;
            }

            // Awaited before the numbers are sent, so the two requests never overlap. The route
            // carries the ID of the loaded format, so an ID of 3 gives
            // /api/SequenceFormatting/PutSequenceFormat/3, and the body is the whole sf object,
            // format texts and prefixes included.
            await Http.PutAsJsonAsync($"/api/SequenceFormatting/PutSequenceFormat/{sf.ID}", sf);
            // Only this response decides the message below; the status of the format PUT is not
            // read.
            var response = await Http.PutAsJsonAsync($"/api/sequencenumbers", cursequenceNumbers);

            // Any status from 200 to 299 counts as success; in both branches the two PUTs have
            // already been sent.
            if (response.IsSuccessStatusCode)
            {
                Message = "Values Submitted Successfully!";
                StateHasChanged();
            }
            else
            {
                // This text depends only on the numbers PUT; the format PUT has already completed
                // by this point, whatever its outcome.
                Message = "Values Submitted with error!";
                StateHasChanged();
            }

            // The message stays for about two seconds and is then cleared with one more render.
            await Task.Delay(2000);
            // Save is async void and nothing awaits it, so a second click within the two seconds
            // starts a second run; the first run's clear at about 2 s then removes whatever
            // message is shown at that moment.
            Message = string.Empty;
            StateHasChanged();
        }
        #endregion function

        #region layout

        /// <summary>
        /// Sequence numbers are hand-assigned literals, unique within this method and increasing in
        /// source order, including inside the tooltip fragments. The diff matches frames by them,
        /// so a new frame needs an unused number rather than a renumbering of the rest.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer wrapper; its control-section class picks up the margins and font from the
            // style block emitted at the end of this method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "control-section main-padded");
            // The heading sits outside the container, so only the outer wrapper's margins apply to
            // it.
            builder.OpenElement(2, "h3");
            // The Danish text is itself the resource key, so changing the wording changes which
            // entry is looked up. A key with no entry is shown as written.
            builder.AddContent(3, Loc["Sekvensnummer formattering"].Value);
            builder.CloseElement();

            // The container holds the three settings rows, the button row and the status row.
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container");
            builder.AddMarkupContent(6, "<br>");

            // project numbers
            builder.OpenElement(7, "div");
            // Column widths add up to 12 here: 2 + 2 + 3 + 2 + 3 for the switch, next number,
            // format, edit switch and prefix.
            builder.AddAttribute(8, "class", "row");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-2");
            // The style element is part of the rendered output, so its rules apply to every
            // control-section element in the document while this page is shown.
            builder.OpenElement(11, "label");
            builder.AddContent(12, Loc["Anvend projektnumre"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(13, "<br>");
            // The type argument bool must match the type of the Checked value and of the
            // CheckedChanged callback.
            builder.OpenComponent<SfSwitch<bool>>(14);
            // The switch labels are fixed English text and do not go through Loc.
            builder.AddAttribute(15, "OnLabel", "Yes");
            builder.AddAttribute(16, "OffLabel", "No");
            // Checked, CheckedChanged and CheckedExpression together are the expanded form of
            // @bind-Checked. Passing this as the receiver makes the page re-render after each
            // change.
            builder.AddAttribute(17, "Checked", sf.UseProjectNumber);
            // The lambda writes into the current sf, so the change is held only in memory until
            // Save sends sf to the server.
            builder.AddAttribute(18, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.UseProjectNumber = value));
            builder.AddAttribute(19, "CheckedExpression", (Expression<Func<bool>>)(() => sf.UseProjectNumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col-2");
            builder.OpenElement(22, "label");
            builder.AddContent(23, Loc["Næste projektnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(24, "<br>");
            builder.OpenComponent<SfTextBox>(25);
            // The next numbers are edited as text and only parsed to int in Save.
            builder.AddAttribute(26, "Value", projektnumber);
            // Each change replaces projektnumber; Save reads whatever text it holds at the moment
            // of the click.
            builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => projektnumber = value));
            builder.AddAttribute(28, "ValueExpression", (Expression<Func<string>>)(() => projektnumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-3");
            builder.OpenElement(31, "label");
            builder.AddContent(32, Loc["Format projektnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(33, "<br>");
            builder.OpenComponent<SfTextBox>(34);
            // The format text goes into sf as typed and is sent unchanged with the format PUT;
            // nothing on this page validates it.
            builder.AddAttribute(35, "Value", sf.ProjectFormat);
            builder.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => sf.ProjectFormat = value));
            builder.AddAttribute(37, "ValueExpression", (Expression<Func<string>>)(() => sf.ProjectFormat));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-2");
            builder.OpenElement(40, "label");
            builder.AddContent(41, Loc["Tillad redigering"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(42, "<br>");
            builder.OpenComponent<SfSwitch<bool>>(43);
            builder.AddAttribute(44, "OnLabel", "Yes");
            builder.AddAttribute(45, "OffLabel", "No");
            // Save copies this value to appData.UseSequence.AllowEditProjectSeq, and it is also
            // sent as part of sf.
            builder.AddAttribute(46, "Checked", sf.ProjectAllowEdit);
            builder.AddAttribute(47, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.ProjectAllowEdit = value));
            builder.AddAttribute(48, "CheckedExpression", (Expression<Func<bool>>)(() => sf.ProjectAllowEdit));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "col-3");
            builder.OpenElement(51, "label");
            builder.AddContent(52, Loc["Sporingspræfiks (mellemrum ikke tilladt)"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(53, "<br>");
            builder.OpenComponent<SfTextBox>(54);
            // Sent with sf as typed; Save applies no check for the spaces the label rules out.
            builder.AddAttribute(55, "Value", sf.ProjectSyncPrefix);
            builder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => sf.ProjectSyncPrefix = value));
            builder.AddAttribute(57, "ValueExpression", (Expression<Func<string>>)(() => sf.ProjectSyncPrefix));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // opportunity numbers
            builder.OpenElement(58, "div");
            // Same 2 + 2 + 3 + 2 + 3 split as the project row, bound to the opportunity properties
            // of sf and to opportunitynumber.
            builder.AddAttribute(59, "class", "row");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "col-2");
            builder.OpenElement(62, "label");
            builder.AddContent(63, Loc["Anvend salgsmulighednumre"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(64, "<br>");
            builder.OpenComponent<SfSwitch<bool>>(65);
            builder.AddAttribute(66, "OnLabel", "Yes");
            builder.AddAttribute(67, "OffLabel", "No");
            builder.AddAttribute(68, "Checked", sf.UseOpportunityNumber);
            builder.AddAttribute(69, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.UseOpportunityNumber = value));
            builder.AddAttribute(70, "CheckedExpression", (Expression<Func<bool>>)(() => sf.UseOpportunityNumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "col-2");
            builder.OpenElement(73, "label");
            builder.AddContent(74, Loc["Næste salgsnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(75, "<br>");
            builder.OpenComponent<SfTextBox>(76);
            // Holds the text made from the opportunity entry's nextid at load time until the user
            // edits it.
            builder.AddAttribute(77, "Value", opportunitynumber);
            builder.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<string>(this, value => opportunitynumber = value));
            builder.AddAttribute(79, "ValueExpression", (Expression<Func<string>>)(() => opportunitynumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "col-3");
            builder.OpenElement(82, "label");
            builder.AddContent(83, Loc["Format salgsmulighedsnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(84, "<br>");
            builder.OpenComponent<SfTextBox>(85);
            builder.AddAttribute(86, "Value", sf.OpportunityFormat);
            builder.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<string>(this, value => sf.OpportunityFormat = value));
            builder.AddAttribute(88, "ValueExpression", (Expression<Func<string>>)(() => sf.OpportunityFormat));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "col-2");
            builder.OpenElement(91, "label");
            // Same key as the project row's edit label, so all three rows show one translation.
            builder.AddContent(92, Loc["Tillad redigering"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(93, "<br>");
            builder.OpenComponent<SfSwitch<bool>>(94);
            builder.AddAttribute(95, "OnLabel", "Yes");
            builder.AddAttribute(96, "OffLabel", "No");
            builder.AddAttribute(97, "Checked", sf.OpportunityAllowEdit);
            builder.AddAttribute(98, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.OpportunityAllowEdit = value));
            builder.AddAttribute(99, "CheckedExpression", (Expression<Func<bool>>)(() => sf.OpportunityAllowEdit));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "col-3");
            builder.OpenElement(102, "label");
            builder.AddContent(103, Loc["Sporingspræfiks (mellemrum ikke tilladt)"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(104, "<br>");
            builder.OpenComponent<SfTextBox>(105);
            builder.AddAttribute(106, "Value", sf.OpportunitySyncPrefix);
            builder.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => sf.OpportunitySyncPrefix = value));
            builder.AddAttribute(108, "ValueExpression", (Expression<Func<string>>)(() => sf.OpportunitySyncPrefix));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // quote numbers
            builder.OpenElement(109, "div");
            // The quote row has four columns, 2 + 2 + 3 + 2 = 9 of 12, and no sync-prefix field.
            builder.AddAttribute(110, "class", "row");

            builder.OpenElement(111, "div");
            builder.AddAttribute(112, "class", "col-2");
            builder.OpenElement(113, "label");
            builder.AddContent(114, Loc["Anvend tilbudsnumre"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(115, "<br>");
            builder.OpenComponent<SfSwitch<bool>>(116);
            builder.AddAttribute(117, "OnLabel", "Yes");
            builder.AddAttribute(118, "OffLabel", "No");
            // Save also copies this value to appData.UseSequence.UseInQuote.
            builder.AddAttribute(119, "Checked", sf.UseQuoteNumber);
            builder.AddAttribute(120, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.UseQuoteNumber = value));
            builder.AddAttribute(121, "CheckedExpression", (Expression<Func<bool>>)(() => sf.UseQuoteNumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "col-2");
            builder.OpenElement(124, "label");
            builder.AddContent(125, Loc["Næste tilbudsnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(126, "<br>");
            builder.OpenComponent<SfTextBox>(127);
            // Holds the text made from the quote entry's nextid until edited; Save parses it into
            // quote.
            builder.AddAttribute(128, "Value", quotenumber);
            builder.AddAttribute(129, "ValueChanged", EventCallback.Factory.Create<string>(this, value => quotenumber = value));
            builder.AddAttribute(130, "ValueExpression", (Expression<Func<string>>)(() => quotenumber));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(131, "div");
            builder.AddAttribute(132, "class", "col-3");
            builder.OpenElement(133, "label");
            builder.AddContent(134, Loc["Format tilbudsnummer"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(135, "<br>");
            builder.OpenComponent<SfTextBox>(136);
            builder.AddAttribute(137, "Value", sf.QuoteFormat);
            builder.AddAttribute(138, "ValueChanged", EventCallback.Factory.Create<string>(this, value => sf.QuoteFormat = value));
            builder.AddAttribute(139, "ValueExpression", (Expression<Func<string>>)(() => sf.QuoteFormat));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "col-2");
            builder.OpenElement(142, "label");
            builder.AddContent(143, Loc["Tillad redigering"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(144, "<br>");
            builder.OpenComponent<SfSwitch<bool>>(145);
            builder.AddAttribute(146, "OnLabel", "Yes");
            builder.AddAttribute(147, "OffLabel", "No");
            builder.AddAttribute(148, "Checked", sf.QuoteAllowEdit);
            builder.AddAttribute(149, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => sf.QuoteAllowEdit = value));
            builder.AddAttribute(150, "CheckedExpression", (Expression<Func<bool>>)(() => sf.QuoteAllowEdit));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // buttons
            builder.OpenElement(151, "div");
            // The two buttons sit side by side in one-column cells.
            builder.AddAttribute(152, "class", "row");

            builder.OpenElement(153, "div");
            builder.AddAttribute(154, "class", "col-1");
            // The tooltip shows its Content text on hover and renders the button passed as its
            // ChildContent.
            builder.OpenComponent<SfTooltip>(155);
            builder.AddAttribute(156, "Content", "Save the setting for sequence formatting");
            // The fragment receives its own builder when the tooltip renders its child content;
            // its sequence numbers continue this method's numbering.
            builder.AddAttribute(157, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<SfButton>(158);
                tooltip.AddAttribute(159, "type", "submit");
                // Save takes no arguments, so the Action overload is used and the MouseEventArgs
                // is ignored; passing this re-renders the page once the synchronous part of Save
                // returns.
                tooltip.AddAttribute(160, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                tooltip.AddAttribute(161, "IsPrimary", true);
                // A nested fragment supplies the button caption, which is fixed English text.
                tooltip.AddAttribute(162, "ChildContent", (RenderFragment)(button => button.AddContent(163, "Save")));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(164, "div");
            builder.AddAttribute(165, "class", "col-1");
            builder.OpenComponent<SfTooltip>(166);
            builder.AddAttribute(167, "Content", "Return back to setup");
            builder.AddAttribute(168, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<SfButton>(169);
                // Back runs synchronously, so the navigation starts within this click.
                tooltip.AddAttribute(170, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
                tooltip.AddAttribute(171, "IsPrimary", true);
                tooltip.AddAttribute(172, "ChildContent", (RenderFragment)(button => button.AddContent(173, "Back")));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // status message
            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "row");
            builder.OpenElement(176, "div");
            builder.AddAttribute(177, "class", "col-10");
            builder.OpenElement(178, "label");
            builder.AddAttribute(179, "for", "Message");
            builder.AddAttribute(180, "class", "example-label");
            // Empty between saves, so the label renders with no text until Save fills it.
            builder.AddContent(181, Message);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Closes the container div opened with sequence 4; the next CloseElement closes the
            // outer section opened with sequence 0.
            builder.CloseElement();

            // Emitted after the container is closed, so this break and the resource markup below
            // sit outside the container but still inside the outer wrapper.
            builder.AddMarkupContent(182, "<br>");
            // The cast to MarkupString inserts the resource value as HTML instead of escaping it.
            builder.AddContent(183, (MarkupString)Loc["DB2C7663-68A4-4750-A60C-A4591A44803F"].ToString());
            builder.CloseElement();

            // Below 768px wide, the side margins narrow from 20% to 10%.
            builder.AddMarkupContent(184, "<style>\n    .control-section {\n        margin: 0 20% 0 20%;\n        font-size: 13px;\n        font-family: 'Roboto', sans-serif;\n    }\n\n    @media screen and (max-width: 768px) {\n        .control-section {\n            margin: 0 10% 0 10%;\n        }\n    }\n</style>");
        }

        #endregion layout
    }
}
