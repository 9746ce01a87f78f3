/*
 * Result row holding a nullable Month with unweighted, weighted and budget amounts and a TypeId;
 * any of the numbers may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    public class  GetForecast12Result
    {
        public int ? Month { get; set; }

        public decimal? Unweighted { get; set; }

        public decimal? Weighted { get; set; }

        public decimal? Budget { get; set; }

        public string TypeId { get; set; }
    }
}
