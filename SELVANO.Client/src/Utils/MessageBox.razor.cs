#pragma warning disable CS8618
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS1998

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;

namespace SELVANO.Client.Pages.Dialogs
{
    public class MessageBox : ComponentBase
    {
        /// <summary>
        /// The only record of whether the dialog is open; it is both read into Visible and written
        /// back by VisibleChanged.
        /// </summary>
        bool ShowMsgDialog;
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public string Text { get; set; }

        SfDialog MsgDlg { get; set; }

        public void Show()
        {
            ShowMsgDialog = true;
            // Show is called from outside this component's own event handling, so Blazor will not
            // re-render on its own; without this call the dialog would stay hidden.
            StateHasChanged();
        }

        public void Show(string MsgTitle, string MsgText)
        {
            // These assignments overwrite parameter values, so if the parent passes Title or Text,
            // its next render can replace them.
            Title = MsgTitle;
            Text = MsgText;
            ShowMsgDialog = true;
            StateHasChanged();
        }

        private void OnClose(BeforeCloseEventArgs args)
        {
        }

        private void onCloseButtonClick(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
        {
            // No StateHasChanged is needed because the EventCallback is created with this
            // component as receiver, which re-renders it after the handler runs.
            ShowMsgDialog = false;
        }

        public void OverlayClick(OverlayModalClickEventArgs args)
        {
            // Clicking the modal backdrop closes the dialog in the same way as the Close button.
            ShowMsgDialog = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The header and content fragments read Title and Text when they run, so they pick up
            // values set by Show(string, string).
            RenderFragment header = headerBuilder =>
            {
                headerBuilder.AddContent(10, Title);
            };
            RenderFragment content = contentBuilder =>
            {
                contentBuilder.AddContent(12, Text);
            };
            RenderFragment buttons = buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<DialogButton>(16);
                buttonsBuilder.AddAttribute(17, "Content", "Close");
                buttonsBuilder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, onCloseButtonClick));
                buttonsBuilder.CloseComponent();
            };
            RenderFragment childContent = dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(8);
                dialogBuilder.AddAttribute(9, "Header", header);
                dialogBuilder.AddAttribute(11, "Content", content);
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(13, "\n         ");
                dialogBuilder.OpenComponent<DialogButtons>(14);
                dialogBuilder.AddAttribute(15, "ChildContent", buttons);
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(19, "\n    ");
                dialogBuilder.OpenComponent<DialogEvents>(20);
                dialogBuilder.AddAttribute(21, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
                dialogBuilder.AddAttribute(22, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnClose));
                dialogBuilder.CloseComponent();
            };

            builder.OpenComponent<SfDialog>(0);
            builder.AddAttribute(1, "AllowDragging", true);
            builder.AddAttribute(2, "Width", "300px");
            builder.AddAttribute(3, "IsModal", true);
            builder.AddAttribute(4, "ShowCloseIcon", true);
            builder.AddAttribute(5, "Visible", ShowMsgDialog);
            builder.AddAttribute(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) =>
            {
                // Keeps the flag in step when the dialog closes itself, for example through its
                // close icon; otherwise the flag would stay true and a later Show would not change
                // Visible, so the dialog would not reopen.
                ShowMsgDialog = visible;
            }));
            builder.AddAttribute(7, "ChildContent", childContent);
            // After each render, MsgDlg is set to the SfDialog instance that was rendered.
            builder.AddComponentReferenceCapture(23, dialog =>
            {
                MsgDlg = (SfDialog)dialog;
            });
            builder.CloseComponent();
        }
    }
}
