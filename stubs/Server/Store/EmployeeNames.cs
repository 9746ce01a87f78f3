// Stand-in for the CRM database's computed employee name: FullName follows FirstNames and LastNames on every save.
using Microsoft.EntityFrameworkCore;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Store
{
    public partial class CrmStore
    {
        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            NameEmployees();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            NameEmployees();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        private void NameEmployees()
        {
            foreach (var entry in ChangeTracker.Entries<Employee>().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                Employee employee = entry.Entity;
                employee.FullName = string.Join(" ", new[] { employee.FirstNames, employee.LastNames }.Where(n => !string.IsNullOrWhiteSpace(n)));
            }
        }
    }
}
