using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// Base of the modules: holds the db context the module's SQL runs through. A module built
    /// without a context (null) gets its own from MelveLinDbContextBuilder, made on first use.
    /// </summary>
    public partial class BaseModulo
    {
        private IMelveLinDbContext _dbContext;

        public BaseModulo()
        {
        }

        public BaseModulo(IMelveLinDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// The context is made when first read, not in the constructor: MelveLinDbContext itself
        /// holds modules (the SQL monitor), which would otherwise build contexts without end.
        /// </summary>
        internal IMelveLinDbContext DbContext
        {
            get
            {
                if (_dbContext == null)
                {
                    _dbContext = new MelveLinDbContextBuilder().Build();
                }
                return _dbContext;
            }
            set
            {
                _dbContext = value;
            }
        }

        /// <summary>
        /// The settings read from conexao.dat (database kind in BancoDados).
        /// </summary>
        internal ConexaoDatModel ConexaoDat
        {
            get { return MelveLinDbContextBuilder.ObterConexaoDat(); }
        }

        /// <summary>
        /// Modules override it to build the modules they use, sharing the context; the base only
        /// takes the context passed, when there is one.
        /// </summary>
        protected virtual void Inicializa(IMelveLinDbContext dbContext = null)
        {
            if (dbContext != null)
            {
                _dbContext = dbContext;
            }
        }

        /// <summary>
        /// Whether the table has a row matching the condition. Table and condition are the module's
        /// own text; the values go as parameters (":Name").
        /// </summary>
        protected bool ExisteRegistro(string tabela, string condicao, object parametros, IDbTransaction transaction = null)
        {
            var sql = "SELECT COUNT(*) FROM " + tabela + " WHERE " + condicao;
            return DbContext.ObterScalar<int>(sql, parametros, transaction) > 0;
        }
    }
}
