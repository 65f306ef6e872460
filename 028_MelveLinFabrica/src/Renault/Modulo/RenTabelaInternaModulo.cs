/*
 * Serves lookups over REN_TABELA_INTERNA, a table of codes and descriptions grouped by IDENTIF.
 * Two static builders configure and execute SelRegistro selectors. One is filtered by a request
 * identifier and keeps its multi-choice and preselection settings, and the other covers every row
 * that has an identifier. The instance method reads a single description through the inherited
 * DbContext.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json.Linq;

namespace MelveLin.Fabrica.Renault.Modulo
{
    public class RenTabelaInternaModulo : BaseModulo
    {
        public string Selecionados { get; set; }

        /// <summary>
        /// The context is optional and is handed to BaseModulo unchanged.
        /// </summary>
        public RenTabelaInternaModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext) { }

        public static SelRegistro SelRegistro(RequestSelRegistroModel model)
        {
            // The identifier is concatenated into the SQL with its single quotes doubled, so O'X
            // becomes 'O''X' and cannot end the literal early.
            var cmd = @"select CODIGO,DESCRICAO 
                               from REN_TABELA_INTERNA 
                              where IDENTIF = '" + model.Identificador?.Replace("'", "''")
                              + @"'
                           order by CODIGO";

            var select = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ",",
                fSeparadorRegistro = ";",
                fCommandText = cmd,
                Colunas = new[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = model.MultiplaEscolha,
                fSelecionados = model.Selecionados
            };

            // Executed here so that callers get a selector that has already run its command.
            select.execute();

            return select;
        }

        public string ObterDescricao(string codigo, string identificador, IDbTransaction transaction = null)
        {
            // Both code and identifier must match; the optional transaction is passed through so
            // the read can take part in the caller's transaction.
            var sql = @"select DESCRICAO
                          from REN_TABELA_INTERNA
                         where CODIGO = :codigo 
                           and IDENTIF = :identificador";

            return base
                .DbContext
                .ExecuteScalar<string>(sql, new { codigo, identificador }, transaction);
        }

        public static SelRegistro SelRegistroRenTabela()
        {
            // Lists the entries of all identifiers together, always as a single choice and with no
            // preselection.
            var cmd = @"select CODIGO,DESCRICAO 
                               from REN_TABELA_INTERNA 
                              WHERE IDENTIF IS NOT NULL
                           order by CODIGO";

            var select = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ",",
                fSeparadorRegistro = ";",
                fCommandText = cmd,
                Colunas = new[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false
            };

            select.execute();

            return select;
        }



    }
}
