/*
 * Inserts one row into FIN_HISTORICO_TITULO. The row links a title's key columns (EMPRESA,
 * REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, NRO_LANCAMENTO) to a second set of *_HISTORICO key
 * columns plus VAL_TITULO. A caller can hand over its own DbContext through the second constructor
 * and its open IDbTransaction through the insert. That lets the history row be written and rolled
 * back together with the caller's other statements.
 */
using System.Data;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Classe de utilizada como Módulo para o banco <see cref="FIN_HISTORICO_TITULO"/>.
    /// Esta classe reaproveita a conexão de banco de dados e a transação do modulo principal.
    /// </summary>
    public class FinHistoricoTituloModulo : BaseModulo
    {
        #region Construtor
        /// <summary>
        /// Leaves DbContext to whatever BaseModulo's default constructor sets up, so inserts run on
        /// this module's own context.
        /// </summary>
        public FinHistoricoTituloModulo() { }

        /// <summary>
        /// Hands the given context to BaseModulo, so DbContext here is the caller's.
        /// </summary>
        public FinHistoricoTituloModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        #region Insert
        /// <summary>
        /// Insere um registro na tabela <see cref="FIN_HISTORICO_TITULO"/>.
        /// Todos os campos obrigatórios devem ser informados em <see cref="FinHistoricoTituloModel"/>
        /// </summary>
        /// <param name="titulo">Instância de objeto <see cref="FinHistoricoTituloModel"/></param>
        public bool InsertFinHistoricoTitulo(FinHistoricoTituloModel titulo, IDbTransaction transacao = null)
        {
            // Each :Name placeholder is bound from the FinHistoricoTituloModel property with the
            // same name. Renaming a property or placeholder without the other breaks the binding,
            // and all fourteen columns are written on every call.
            string sql = @"INSERT INTO FIN_HISTORICO_TITULO ( EMPRESA,
                                                              REVENDA,
                                                              TITULO,
                                                              DUPLICATA,
                                                              CLIENTE,
                                                              TIPO,
                                                              NRO_LANCAMENTO,
                                                              EMPRESA_HISTORICO,
                                                              REVENDA_HISTORICO,
                                                              TITULO_HISTORICO,
                                                              DUPLICATA_HISTORICO,
                                                              CLIENTE_HISTORICO,
                                                              TIPO_HISTORICO,
                                                              VAL_TITULO )
                                                              VALUES ( :Empresa,
                                                                       :Revenda,
                                                                       :Titulo,
                                                                       :Duplicata,
                                                                       :Cliente,
                                                                       :Tipo,
                                                                       :NroLancamento,
                                                                       :EmpresaHistorico,
                                                                       :RevendaHistorico,
                                                                       :TituloHistorico,
                                                                       :DuplicataHistorico,
                                                                       :ClienteHistorico,
                                                                       :TipoHistorico,
                                                                       :ValTitulo )";

            // Returns true when Execute reports at least one affected row. When transacao is
            // given, the insert takes part in it, so a rollback by the caller also discards this
            // row.
            return DbContext.Execute(sql, titulo, transacao) > 0;
        }
        #endregion
    }
}
