/*
 * Holds one funnel segment: a label and its forecast value.
 */
namespace SELVANO.Client.Pages.Dashboards
{
   public class SalesData
    {
        public string PentileName { get; set; }
        public double Forecast { get; set; }
    }
}
