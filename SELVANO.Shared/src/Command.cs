namespace SELVANO.Shared.Models
{
    /// <summary>
    /// A request for the server's command endpoint: CommandId names the command, Body and
    /// Parameters carry its input. Not stored.
    /// </summary>
    public class Command
    {
        public string CommandId { get; set; }
        public string Body { get; set; }
        public string Parameters { get; set; }
    }
}
