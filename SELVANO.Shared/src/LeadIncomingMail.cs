/*
 * Plain class with an int Id and a TenantId describing an incoming mailbox: handle, template,
 * tenant URL, capture commands held as one string, the last error and last use time, and who
 * created it and when.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace SELVANO.Shared.Models
{
    public class LeadIncomingMail
    {
        public int Id { get; set; }
        public int TenantId { get; set; }
        public string LastErrorMessage { get; set; }
        public DateTime? LastUsed { get; set; }

        public string Emailhandle { get; set; }
        public string EmailTemplate { get; set; }
        public string TenantURL { get; set; }
        public string CaptureCommands { get; set; }
        public DateTime? createddate { get; set; }
        public string createdby { get; set; }
        public string emailboxname { get; set; }
    }
}
