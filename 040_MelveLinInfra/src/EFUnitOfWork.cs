using MelveLin.Infra.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Infra
{
    /// <summary>
    /// EF Core unit of work under MelveLinDbContext: the context's connection is the one the Dapper
    /// calls use, and the transaction opened here is the context's current transaction, so
    /// Commit and Rollback act on it.
    /// </summary>
    public class EFUnitOfWork : DbContext, IEFUnitOfWork
    {
        public EFUnitOfWork(DbContextOptions options) : base(options)
        {
        }

        /// <summary>
        /// Starts a transaction on the context's connection. A transaction still open on the context
        /// is returned as is; one already finished through its DbTransaction is let go first.
        /// </summary>
        public IDbContextTransaction BeginContextTransaction()
        {
            var atual = Database.CurrentTransaction;
            if (atual != null)
            {
                if (atual.GetDbTransaction().Connection != null)
                {
                    return atual;
                }
                atual.Dispose();
            }

            return Database.BeginTransaction();
        }

        /// <summary>
        /// Saves the tracked changes and commits the context's current transaction.
        /// </summary>
        public void Commit()
        {
            var transacao = Database.CurrentTransaction;
            if (ChangeTracker.HasChanges())
            {
                base.SaveChanges();
            }
            if (transacao == null)
            {
                return;
            }
            try
            {
                // Committed or rolled back already through the DbTransaction: nothing left to do.
                if (transacao.GetDbTransaction().Connection != null)
                {
                    transacao.Commit();
                }
            }
            finally
            {
                transacao.Dispose();
            }
        }

        /// <summary>
        /// Rolls back the context's current transaction and drops the tracked changes.
        /// </summary>
        public void Rollback()
        {
            var transacao = Database.CurrentTransaction;
            try
            {
                if (transacao != null && transacao.GetDbTransaction().Connection != null)
                {
                    transacao.Rollback();
                }
            }
            finally
            {
                transacao?.Dispose();
                ChangeTracker.Clear();
            }
        }

        public DbConnection GetDbConnection()
        {
            return Database.GetDbConnection();
        }

        // Set<TEntity>, Find<TEntity> and SaveChanges are DbContext's own.

        public Task<int> SaveChangesAsync()
        {
            return base.SaveChangesAsync(CancellationToken.None);
        }
    }
}
