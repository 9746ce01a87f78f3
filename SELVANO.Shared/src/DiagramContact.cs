/*
 * Holds a string ID, marked as the key, with FullName, Title and Manager, none of them validated.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Models
{
    public class DiagramContact
    {
        public DiagramContact() { }
        [Key]
        public string ID { get; set; }
        public string FullName { get; set; }
        public string Title { get; set; } 
        public string Manager { get; set; }
    }
}
