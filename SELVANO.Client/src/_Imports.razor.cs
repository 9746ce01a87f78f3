using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.DropDowns;
using System.Net.Http.Json;
