// Stand-in for Syncfusion.DocIO.FormatType: the file format a WordDocument is read or saved in (the stand-in keeps
// the format of the file it read).
namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Automatic,
        Doc,
        Docx
    }
}
