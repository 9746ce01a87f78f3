// Stand-in for the Syncfusion.Blazor.Inputs uploader types: the files SfUploader hands to UploaderEvents.ValueChange,
// and the drop effect enum.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Forms;

namespace Syncfusion.Blazor.Inputs
{
    public enum DropEffect { Copy }

    public class UploadChangeEventArgs
    {
        public List<UploadFiles> Files { get; set; }
    }

    public class UploadFiles
    {
        public FileInfo FileInfo { get; set; }

        // The browser file the user chose; its stream is read by the handlers.
        public IBrowserFile File { get; set; }
    }

    public class FileInfo
    {
        // The file's extension without the dot, e.g. "png".
        public string Type { get; set; }
    }

    public class ActionCompleteEventArgs
    {
    }
}
