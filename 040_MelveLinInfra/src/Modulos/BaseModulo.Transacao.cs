using System.Data;

namespace MelveLin.Infra.Modulos
{
    public partial class BaseModulo
    {
        /// <summary>
        /// Opens a transaction when none is passed in (transactionOwner true); a transaction passed in
        /// is returned as it is and left for its owner to finish.
        /// </summary>
        protected IDbTransaction BeginTransaction(out bool transactionOwner, IDbTransaction transaction = null)
        {
            transactionOwner = transaction == null;
            return transactionOwner ? DbContext.BeginTrasaction() : transaction;
        }

        /// <summary>
        /// Commits only the transaction this module opened (transactionOwner).
        /// </summary>
        protected void CommitTransaction(bool transactionOwner, IDbTransaction transaction)
        {
            if (transactionOwner)
                DbContext.CommitTransaction(transaction);
        }

        /// <summary>
        /// Rolls back only the transaction this module opened (transactionOwner).
        /// </summary>
        protected void RollbackTransaction(bool transactionOwner, IDbTransaction transaction)
        {
            if (transactionOwner)
                DbContext.RollbackTransaction(transaction);
        }
    }
}
