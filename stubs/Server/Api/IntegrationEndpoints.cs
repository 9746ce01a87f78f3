// Stand-in for the CRM server's import and integration routes, computed from the store: file-import jobs and their
// run, the activity import, incoming-lead mailboxes, the ERP settings and queued ERP commands (nothing is sent to an
// ERP), the Exchange settings, sync states and connection test (nothing is sent to a mail service).
using System.Security.Claims;
using Microsoft.EntityFrameworkCore;
using SELVANO.Server.Store;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Api
{
    public static class IntegrationEndpoints
    {
        // What a stored secret is sent back as.
        private const string Mask = "**********";

        public static void MapIntegrationApi(this IEndpointRouteBuilder app)
        {
            RouteGroupBuilder api = app.MapGroup("/api").RequireAuthorization();

            // A new import job; one saved to run (Taken false) is run at once.
            api.MapPost("/fileimports", async (FileImport job, ClaimsPrincipal user, CrmStore store) =>
            {
                job.ID = 0;
                job.UserID = user.Identity.Name;
                job.UploadTime = DateTime.UtcNow;
                store.FileImports.Add(job);
                RunIfAsked(store, job, user);
                await store.SaveChangesAsync();
                return Results.Json(job);
            });

            api.MapPut("/fileimports/{id:int}", async (int id, FileImport body, ClaimsPrincipal user, CrmStore store) =>
            {
                FileImport job = await store.FileImports.FindAsync(id);
                if (job == null)
                {
                    return Results.NotFound();
                }
                body.ID = id;
                store.Entry(job).CurrentValues.SetValues(body);
                RunIfAsked(store, job, user);
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // "" when every row became an activity, otherwise what was wrong (then nothing is stored).
            api.MapPost("/activities/import", (FileImport file, ClaimsPrincipal user, CrmStore store) =>
                Results.Text(SpreadsheetImport.ImportActivities(store, file, store.FindEmployee(user.Identity.Name), user.Identity.Name), "text/plain"));

            // The tenant's incoming-lead mailboxes (PUT and DELETE go by the mailbox id, through the CRUD routes).
            api.MapGet("/leadincoming/{tenantId:int}", (int tenantId, CrmStore store) =>
                Results.Json(store.LeadIncomingMails.Where(m => m.TenantId == tenantId).OrderBy(m => m.Id).ToList()));

            // A new mailbox gets its address handle from the tenant and its number.
            api.MapPost("/leadincoming", async (LeadIncomingMail mailbox, CrmStore store) =>
            {
                mailbox.Id = store.LeadIncomingMails.Select(m => m.Id).AsEnumerable().DefaultIfEmpty(0).Max() + 1;
                mailbox.Emailhandle = $"lead{mailbox.TenantId}-{mailbox.Id}";
                store.LeadIncomingMails.Add(mailbox);
                await store.SaveChangesAsync();
                return Results.Json(mailbox);
            });

            // e-conomic: the settings (token write-only) and the queued commands the sync would take.
            api.MapGet("/econsettings", (CrmStore store) =>
            {
                EconSetting settings = store.EconSettings.AsNoTracking().FirstOrDefault() ?? new EconSetting();
                settings.Token = string.IsNullOrEmpty(settings.Token) ? "" : Mask;
                settings.EnterToken = null;
                return Results.Json(settings);
            });

            api.MapPut("/econsettings", async (EconSetting body, CrmStore store) =>
            {
                EconSetting stored = store.EconSettings.FirstOrDefault();
                body.Token = body.EnterToken ?? stored?.Token;
                body.EnterToken = null;
                await SaveSingle(store, stored, body);
                return Results.NoContent();
            });

            api.MapPost("/cmdecons", async (CmdEcon command, CrmStore store) =>
            {
                command.Id = command.Id == Guid.Empty ? Guid.NewGuid() : command.Id;
                store.CmdEcons.Add(command);
                await store.SaveChangesAsync();
                return Results.Json(command);
            });

            // Uniconta: the settings (password and token write-only).
            api.MapGet("/uconsettings", (CrmStore store) =>
            {
                UconSettings settings = store.UconSettings.AsNoTracking().FirstOrDefault() ?? new UconSettings();
                settings.Pw = string.IsNullOrEmpty(settings.Pw) ? "" : Mask;
                settings.Token = string.IsNullOrEmpty(settings.Token) ? "" : Mask;
                settings.EnterPw = null;
                settings.EnterToken = null;
                return Results.Json(settings);
            });

            api.MapPut("/uconsettings", async (UconSettings body, CrmStore store) =>
            {
                UconSettings stored = store.UconSettings.FirstOrDefault();
                body.Pw = body.EnterPw ?? stored?.Pw;
                body.Token = body.EnterToken ?? stored?.Token;
                body.EnterPw = null;
                body.EnterToken = null;
                body.AllowDebtorWithNoVat ??= false;
                await SaveSingle(store, stored, body);
                return Results.NoContent();
            });

            // Exchange 365: the global connection (app id and secret write-only) and its test.
            api.MapGet("/ExchangeGlobalSettings", (CrmStore store) =>
            {
                ExchangeGlobalSetting settings = store.ExchangeGlobalSettings.AsNoTracking().FirstOrDefault() ?? new ExchangeGlobalSetting();
                settings.AppId = string.IsNullOrEmpty(settings.AppId) ? "" : Mask;
                settings.AppSecret = string.IsNullOrEmpty(settings.AppSecret) ? "" : Mask;
                settings.ExchangePW = string.IsNullOrEmpty(settings.ExchangePW) ? "" : Mask;
                settings.Tenant ??= "";
                settings.AppIdEnter = null;
                settings.AppSecretEnter = null;
                settings.ExchangeEnterPW = null;
                return Results.Json(settings);
            });

            api.MapPut("/ExchangeGlobalSettings/{id:int}", async (int id, ExchangeGlobalSetting body, CrmStore store) =>
            {
                ExchangeGlobalSetting stored = store.ExchangeGlobalSettings.FirstOrDefault();
                body.AppId = body.AppIdEnter ?? stored?.AppId;
                body.AppSecret = body.AppSecretEnter ?? stored?.AppSecret;
                body.ExchangePW = body.ExchangeEnterPW ?? stored?.ExchangePW;
                body.AppIdEnter = null;
                body.AppSecretEnter = null;
                body.ExchangeEnterPW = null;
                await SaveSingle(store, stored, body);
                return Results.NoContent();
            });

            // The mail service is not reached: the answer says what a sign-in with the stored settings would use.
            api.MapGet("/ExchangeGlobalSettings/test", (CrmStore store) =>
            {
                ExchangeGlobalSetting settings = store.ExchangeGlobalSettings.AsNoTracking().FirstOrDefault();
                var missing = new[] { ("app id", settings?.AppId), ("app secret", settings?.AppSecret), ("tenant", settings?.Tenant) }
                    .Where(s => string.IsNullOrWhiteSpace(s.Item2)).Select(s => s.Item1).ToList();
                return missing.Count > 0
                    ? Results.BadRequest("The connection is incomplete: no " + string.Join(", ", missing) + ".")
                    : Results.Json($"Signed in to tenant {settings.Tenant} with the stored app.");
            });

            // An employee's Exchange settings and sync state: a blank one while none is stored.
            api.MapGet("/settingsemployee/{id:guid}", (Guid id, CrmStore store) =>
            {
                Employee employee = store.Employees.AsNoTracking().FirstOrDefault(e => e.ID == id);
                if (employee == null)
                {
                    return Results.NotFound();
                }
                SettingsEmployee settings = store.SettingsEmployees.AsNoTracking().Include(s => s.EmployeeNavigation).FirstOrDefault(s => s.Employee == id)
                    ?? new SettingsEmployee { Employee = id, EmployeeNavigation = employee, ExchangeReset = false };
                return Results.Json(settings);
            });

            api.MapPut("/settingsemployee/{id:guid}", async (Guid id, SettingsEmployee body, CrmStore store) =>
            {
                await StoreSettings(store, id, body);
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            // A reset is asked of the sync service: the settings say so and the sync state starts from nothing.
            api.MapPut("/settingsemployee/reset/{id:guid}", async (Guid id, SettingsEmployee body, CrmStore store) =>
            {
                body.ExchangeReset = true;
                await StoreSettings(store, id, body);
                SyncState state = await store.SyncStates.FindAsync(id);
                if (state != null)
                {
                    store.SyncStates.Remove(state);
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });

            api.MapGet("/syncstates/{id:guid}", (Guid id, CrmStore store) =>
                Results.Json(store.SyncStates.AsNoTracking().FirstOrDefault(s => s.Employee == id) ?? new SyncState { Employee = id }));

            api.MapPut("/syncstates/{id:guid}", async (Guid id, SyncState body, CrmStore store) =>
            {
                body.Employee = id;
                SyncState stored = await store.SyncStates.FindAsync(id);
                if (stored == null)
                {
                    store.SyncStates.Add(body);
                }
                else
                {
                    store.Entry(stored).CurrentValues.SetValues(body);
                }
                await store.SaveChangesAsync();
                return Results.NoContent();
            });
        }

        private static void RunIfAsked(CrmStore store, FileImport job, ClaimsPrincipal user)
        {
            if (!job.Taken)
            {
                SpreadsheetImport.Run(store, job, user.Identity.Name);
            }
        }

        /// <summary>
        /// Stores the body as the one row of a settings table (its navigations left out): over the stored row, or
        /// as the first.
        /// </summary>
        private static async Task SaveSingle<T>(CrmStore store, T stored, T body) where T : class
        {
            var entityType = store.Model.FindEntityType(typeof(T));
            if (stored == null)
            {
                foreach (var navigation in entityType.GetNavigations())
                {
                    navigation.PropertyInfo?.SetValue(body, null);
                }
                store.Add(body);
            }
            else
            {
                var key = entityType.FindPrimaryKey().Properties[0].PropertyInfo;
                key.SetValue(body, key.GetValue(stored));
                store.Entry(stored).CurrentValues.SetValues(body);
            }
            await store.SaveChangesAsync();
        }

        private static async Task StoreSettings(CrmStore store, Guid id, SettingsEmployee body)
        {
            body.Employee = id;
            body.ExchangeReset ??= false;
            body.EmployeeNavigation = null;
            body.BaseTimeZoneNavigation = null;
            SettingsEmployee stored = await store.SettingsEmployees.FindAsync(id);
            if (stored == null)
            {
                store.SettingsEmployees.Add(body);
            }
            else
            {
                store.Entry(stored).CurrentValues.SetValues(body);
            }
        }
    }
}
