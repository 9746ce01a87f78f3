namespace SELVANO.Client.Resources
{
    /// <summary>
    /// Marker type of the app's texts: IStringLocalizer&lt;GlobalRes&gt; and ResourceManager read the embedded
    /// resource SELVANO.Client.Resources.GlobalRes (GlobalRes.resx); a key with no text there shows as itself.
    /// </summary>
    public class GlobalRes
    {
    }
}
