/*
 * Unit-of-work contract exposing Entity Framework Core entity sets, key lookup, saving of tracked
 * changes and the underlying connection.
 */
using Microsoft.EntityFrameworkCore;
using System.Data.Common;
using System.Threading.Tasks;

namespace MelveLin.Infra.Interfaces
{
    public interface IEFUnitOfWork
    {
        DbSet<TEntity> Set<TEntity>() where TEntity : class;

        Task<int> SaveChangesAsync();

        int SaveChanges();

        TEntity Find<TEntity>(params object[] keyValues) where TEntity : class;

        DbConnection GetDbConnection();
    }
}
