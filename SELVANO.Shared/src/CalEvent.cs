/*
 * Holds one calendar event: its subject, start and finish with their own time zones, category,
 * linked company, contact, opportunity and project names, and completion and all-day flags. No
 * table attribute is set, and the event is identified by a string ID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class CalEvent
    {
        public CalEvent()
        {
        }

        [Key]
        public string ID { get; set; }
        public string Subject { get; set; }
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public string StartTimezone { get; set; }
        public string FinishTimezone { get; set; }
        public string Party { get; set; }
        /// <summary>
        /// Being nullable, Category can be absent, and CategoryName carries the text separately
        /// from this id.
        /// </summary>
        public Guid? Category { get; set; }
        public string CategoryName { get; set; }
        public string Color { get; set; }
        public string Location { get; set; }
        public int Type { get; set; }
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string OpportunityName { get; set; }
        public string ProjectName { get; set; }
        public bool Completed { get; set; }
        public bool AllDay { get; set; }
        /// <summary>
        /// The nullable flag allows a third state, with no recommendation given, next to true and
        /// false.
        /// </summary>
        public bool? Recommendation { get; set; }

        /// <summary>
        /// This holds party ids as a list, alongside the single Party string.
        /// </summary>
        public string[] PartyIds {get; set; }
    }
}
