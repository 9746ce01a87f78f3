/*
 * Holds a sales phase as an integer id paired with a name.
 */
namespace SELVANO.Client.Pages.Browse;

public class SalesPhases {
    public int Id { get; set; } 
    public string Phasename { get; set; }
}
