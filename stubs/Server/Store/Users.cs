// Stand-in for the CRM server's user lookups: the AspNetUser and Employee a signed-in name stands for.
using Microsoft.EntityFrameworkCore;
using SELVANO.Shared.Models;

namespace SELVANO.Server.Store
{
    public static class Users
    {
        /// <summary>
        /// The AspNetUser with this UserName (any case), with its roles; null when there is none.
        /// </summary>
        public static AspNetUser FindUser(this CrmStore store, string userName)
        {
            return store.AspNetUsers
                .Include(u => u.AspNetUserRoles).ThenInclude(ur => ur.Role)
                .AsEnumerable()
                .FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The employee tied to the user: its NormalizedUserName is the user name in upper case.
        /// </summary>
        public static Employee FindEmployee(this CrmStore store, string userName)
        {
            string normalized = userName?.ToUpperInvariant();
            return store.Employees.FirstOrDefault(e => e.NormalizedUserName == normalized);
        }
    }
}
