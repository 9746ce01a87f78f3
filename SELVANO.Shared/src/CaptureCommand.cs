/*
 * Plain data holder for one capture command: a key, the command, text placed before and after it,
 * and a value, with no database mapping attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SELVANO.Shared.Models
{
    public class CaptureCommand
    {
        public Guid ID { get; set; }
        public string capturekey { get; set; }
        public string command { get; set; }
        public string prefix { get; set; }
        public string postfix { get; set; }
        public string value { get; set; }
    }

}
