/*
 * Holds only a Guid ID, which EF Core takes as key by convention, and no table name is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public partial class StartScreen
    {
        public Guid ID { get; set; }
    }
}
