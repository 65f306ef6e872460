/*
 * Reads and writes rows of the FAT_FINANCEIRA table, which is keyed by the client code CLIENTE,
 * and joins FAT_CLIENTE wherever a name is needed. GetSelectString supplies one shared column list
 * whose aliases match the model property names, so the mapper can fill the models; each caller
 * appends its own WHERE or ORDER BY. Each insert, update and delete is followed by a change-log
 * call. Update and delete first read the existing row so the log can receive the state before the
 * change. The SelRegistro builders configure selection dialogs, but only the int overload of
 * SelRegistroFinanceira runs execute itself.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Data access for financeira records, built on BaseModulo, which supplies the DbContext used
    /// here.
    /// </summary>
    public class FatFinanceiraModulo : BaseModulo
    {
        /// <summary>
        /// One helper per module instance, used only to write the change log after each write.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Passes the optional context straight to BaseModulo; this class adds no setup of its own.
        /// </summary>
        public FatFinanceiraModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// Loads every row, ordered by client code, through the shared Conexao instance, then fills
        /// each Descricao with a separate client-name lookup. N rows cost N extra lookups, and an
        /// empty result skips the loop.
        /// </summary>
        public List<FinanceiraAuxDescricao> GetFatFinanceira()
        {
            // Created per call and used only for the name lookups below.
            FatClienteModulo fatModulo = new FatClienteModulo();

            var query = GetSelectString() + " order by CLIENTE";

            var ret = Conexao.GetInstance().ObterLista<FinanceiraAuxDescricao>(query, true);

            foreach (var item in ret)
                item.Descricao = fatModulo.GetNomeCliente(item.Cliente, null).Nome;

            return ret;
        }

        /// <summary>
        /// Returns a configured but not executed selector listing clients that have a financeira
        /// row; the caller's string is stored as the preselected keys.
        /// </summary>
        public static SelRegistro GetFatFinanceiraCliente(string selecionado, bool fMultiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            // Two key column titles separated by ';', which match the Colunas titles set below.
            selRegistro.fCampoChave = "Código Financeira;Nome";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";

            // The implicit join keeps only clients that also appear in FAT_FINANCEIRA, sorted by
            // name rather than by code.
            selRegistro.fCommandText = " SELECT FCL.CLIENTE as CodigoFinanceira, FCL.NOME as Nome " +
                                       " FROM FAT_CLIENTE FCL, FAT_FINANCEIRA FIN " +
                                       " WHERE FIN.CLIENTE = FCL.CLIENTE " +
                                       " ORDER BY FCL.NOME";

            selRegistro.Colunas = new string[] { "Código Financeira", "Nome" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = fMultiplaEscolha;
            selRegistro.fSelecionados = selecionado;

            return selRegistro;
        }

        /// <summary>
        /// Reads only the TAC column for one client; :cliente binds to the anonymous object's
        /// property of the same name.
        /// </summary>
        public double? GetTacFinanceira(int cliente)
        {
            string query = @"SELECT TAC FROM FAT_FINANCEIRA WHERE CLIENTE = :cliente";
            return DbContext.ExecuteScalar<double?>(query, new { cliente });
        }

        /// <summary>
        /// The SQL has no WHERE or ORDER BY, so callers append them. Because the SQL ends with a
        /// space after the table name, text such as " order by CLIENTE" joins it as valid SQL.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        CLIENTE as Cliente,
                        JURO_AA as JuroAa,
                        JURO_AM as JuroAm,
                        TAC as Tac,
                        TABELA_PADRAO as TabelaPadrao,
                        COD_FORDFACIL as CodFordfacil,
                        REGRA_RETORNO_TAC as RegraRetornoTac,
                        VAL_RET_TAC as ValRetTac,
                        REGRA_PLUS as RegraPlus,
                        VAL_PLUS as ValPlus,
                        REGRA_SEGURO as RegraSeguro,
                        VAL_SEGURO as ValSeguro,
                        RETORNO_SEGURO as RetornoSeguro,
                        REGRA_OUTROS as RegraOutros,
                        VAL_OUTROS as ValOutros,
                        RETORNO_OUTROS as RetornoOutros,
                        INATIVO_CONSULTAS as InativoConsultas,
                        BANCO_EXTERNO as BancoExterno,
                        USUARIO_OPERADOR as UsuarioOperador
                      from FAT_FINANCEIRA ";
        }

        /// <summary>
        /// Inserts one row, binding each :Name placeholder to the model property of the same name,
        /// and then logs it with code "I". The same model is passed as both the before and the
        /// after state because no earlier row exists.
        /// </summary>
        public void PostFatFinanceira(FatFinanceiraModel model)
        {
            string query = @"insert into FAT_FINANCEIRA 
                                    (CLIENTE, 
                                     JURO_AA, 
                                     JURO_AM, 
                                     TAC,
                                     TABELA_PADRAO,
                                     COD_FORDFACIL,
                                     REGRA_RETORNO_TAC, 
                                     VAL_RET_TAC, 
                                     REGRA_PLUS, 
                                     VAL_PLUS, 
                                     REGRA_SEGURO, 
                                     VAL_SEGURO, 
                                     RETORNO_SEGURO, 
                                     REGRA_OUTROS, 
                                     VAL_OUTROS, 
                                     RETORNO_OUTROS, 
                                     INATIVO_CONSULTAS, 
                                     BANCO_EXTERNO, 
                                     USUARIO_OPERADOR)
                                values
                                    (:Cliente, 
                                     :JuroAa, 
                                     :JuroAm, 
                                     :Tac, 
                                     :TabelaPadrao, 
                                     :CodFordfacil, 
                                     :RegraRetornoTac, 
                                     :ValRetTac, 
                                     :RegraPlus, 
                                     :ValPlus, 
                                     :RegraSeguro, 
                                     :ValSeguro, 
                                     :RetornoSeguro, 
                                     :RegraOutros,
                                     :ValOutros, 
                                     :RetornoOutros, 
                                     :InativoConsultas,
                                     :BancoExterno,
                                     :UsuarioOperador)";

            DbContext.Execute(query, model);
            // Runs only after Execute returns, so an insert that throws leaves no log entry.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_FINANCEIRA", model.Cliente.ToString(), model, model, null);
        }

        /// <summary>
        /// Overwrites every non-key column of the row whose CLIENTE matches the model. CLIENTE
        /// appears only in the WHERE clause, so this method cannot change a record's key.
        /// </summary>
        public void PutFatFinanceira(FatFinanceiraModel model)
        {
            // Must run before the update, because reading afterwards would return the new values
            // and the log would show no difference.
            var modelAnterior = DbContext.Obter<FatFinanceiraModel>($"{GetSelectString()} where CLIENTE = :Cliente", new { model.Cliente });

            string query = @"update FAT_FINANCEIRA set
                                    JURO_AA = :JuroAa,
                                    JURO_AM = :JuroAm,
                                    TAC = :Tac,
                                    TABELA_PADRAO = :TabelaPadrao,
                                    COD_FORDFACIL = :CodFordfacil,
                                    REGRA_RETORNO_TAC = :RegraRetornoTac,
                                    VAL_RET_TAC = :ValRetTac,
                                    REGRA_PLUS = :RegraPlus,
                                    VAL_PLUS = :ValPlus,
                                    REGRA_SEGURO = :RegraSeguro,
                                    VAL_SEGURO = :ValSeguro,
                                    RETORNO_SEGURO = :RetornoSeguro,
                                    REGRA_OUTROS = :RegraOutros,
                                    VAL_OUTROS = :ValOutros,
                                    RETORNO_OUTROS = :RetornoOutros,
                                    INATIVO_CONSULTAS = :InativoConsultas,
                                    BANCO_EXTERNO = :BancoExterno,
                                    USUARIO_OPERADOR = :UsuarioOperador
                                where
                                    CLIENTE = :Cliente";

            DbContext.Execute(query, model);
            // Logs code "A" with the earlier snapshot and the new model, so the log receives both
            // states.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_FINANCEIRA", model.Cliente.ToString(), modelAnterior, model, null);
        }

        /// <summary>
        /// Reads the row before deleting it, because it cannot be read afterwards. The log then
        /// receives that snapshot with code "E".
        /// </summary>
        public void DeleteFatFinanceira(int Cliente)
        {
            var modelAnterior = DbContext.Obter<FatFinanceiraModel>($"{GetSelectString()} where CLIENTE = :Cliente", new { Cliente });

            string query = @"delete from FAT_FINANCEIRA 
                                where
                                    CLIENTE = :Cliente";

            DbContext.Execute(query, new { Cliente });
            // The same snapshot is passed as both the before and the after state, since no row
            // remains after the delete.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_FINANCEIRA", Cliente.ToString(), modelAnterior, modelAnterior, null);
        }

        /// <summary>
        /// Returns true when a row exists for the client. For Cliente = 15 the query ends "from
        /// FAT_FINANCEIRA  where CLIENTE = 15", with the int written straight into the text instead
        /// of bound as a parameter.
        /// </summary>
        public bool VerificaBanco(int Cliente)
        {
            string query = GetSelectString() + $" where CLIENTE = {Cliente}";
            return Conexao.GetInstance().Obter<FatFinanceiraModel>(query) != null;
        }

        /// <summary>
        /// Builds and runs a single-choice selector. The indice parameter picks the query layout: 0
        /// gives code and description sorted by code, and 1 adds an internal/external bank column.
        /// Any other value leaves the command text and columns unset before execute is called.
        /// </summary>
        public SelRegistro SelRegistroFinanceira(int indice = 0)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";

            switch (indice)
            {
                case 0:
                    selRegistro.fCampoDescricao = "Descrição";

                    selRegistro.Colunas = new[] { "Código", "Descrição" };

                    // The implicit join drops financeira rows that have no matching client.
                    selRegistro.fCommandText = @" SELECT F.CLIENTE , C.NOME
                                               FROM FAT_FINANCEIRA F, FAT_CLIENTE C
                                               WHERE F.CLIENTE = C.CLIENTE 
                                               ORDER BY F.CLIENTE ";

                    break;
                case 1:
                    selRegistro.fCampoDescricao = "Nome";

                    selRegistro.Colunas = new[] { "Código", "Tipo", "Nome" };

                    selRegistro.fCampoDescricao = "Nome";

                    // TIPO_BANCO is derived from BANCO_EXTERNO: 'S' gives 'EXTERNO', while NULL
                    // (coalesced to 'N') or any other value gives 'INTERNO'. This layout has no
                    // ORDER BY, so the database decides the row order.
                    selRegistro.fCommandText =
                                  @" SELECT C.CLIENTE,
                                          CASE WHEN COALESCE(F.BANCO_EXTERNO, 'N') = 'S' THEN 'EXTERNO' ELSE 'INTERNO' END TIPO_BANCO,        
                                                   C.NOME 
                                          FROM FAT_FINANCEIRA F
                                                    JOIN FAT_CLIENTE C 
                                                        ON F.CLIENTE = C.CLIENTE ";
                    break;
            }

            // Set to 0 whatever indice was passed; the parameter chooses the layout only, not this
            // index.
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;

            // The method executes the selector before returning it, unlike the static builders,
            // which leave execution to the caller.
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Lists codes and names for combo boxes through DbContext, ordered by code. The LEFT OUTER
        /// JOIN keeps financeira rows with no matching client, and Nome is then null.
        /// </summary>
        public List<ComboFatFinanceiraModel> RetornaListaComboFinanceiraVW()
        {
            string query = @"select FF.CLIENTE as Cliente,
                               FC.NOME as Nome
                        from FAT_FINANCEIRA FF 
                                    LEFT OUTER JOIN FAT_CLIENTE FC 
                                         ON (FF.CLIENTE = FC.CLIENTE) 
                        order by FF.CLIENTE";

            return DbContext.ObterLista<ComboFatFinanceiraModel>(query);

        }

        /// <summary>
        /// Runs the same query as GetFatFinanceiraCliente but sets a description field and uses the
        /// shorter key title "Cód."; it is also returned without being executed.
        /// </summary>
        public static SelRegistro SelRegistroFinanceira(string selecionado, bool fMultiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoDescricao = "Nome";
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";

            selRegistro.fCommandText = " SELECT FCL.CLIENTE as CodigoFinanceira, FCL.NOME as Nome " +
                                       " FROM FAT_CLIENTE FCL, FAT_FINANCEIRA FIN " +
                                       " WHERE FIN.CLIENTE = FCL.CLIENTE " +
                                       " ORDER BY FCL.NOME";

            selRegistro.Colunas = new string[] { "Cód.", "Nome" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = fMultiplaEscolha;
            selRegistro.fSelecionados = selecionado;

            return selRegistro;
        }
    }
}
