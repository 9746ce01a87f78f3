/*
 * Declares one private visibility flag and no other members or behaviour.
 */
using System.Net.Http.Json;
using SELVANO.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;

namespace SELVANO.Client.Pages.Setup.RelationSetup
{
    public class RelationPopEdit
    {
        private bool IsVisible { get; set; }
    }
}
