/*
 * Reads, inserts, updates and deletes rows of FIN_CAIXA, which are keyed by empresa, revenda and
 * caixa, and builds selection lists from that table. The CRUD methods send SQL through DbContext,
 * inherited from BaseModulo. After each write, Post, Put and Delete record a change log through
 * the shared FuncoesGerais instance. The log uses operation code "I", "A" or "E" and a key string
 * of the form "empresa-revenda-caixa". Put and Delete read the existing row before changing it, so
 * the log can hold the earlier values. The two selection methods configure a SelRegistro with a
 * query and its columns, and run it before returning it.
 */
using Dapper;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Financeiro.Modulo
{
    public class FinCaixaModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write the change log after each insert, update or delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Shared by Get, Put and Delete. Each column alias matches a FinCaixaModel property name,
        /// so the mapper fills every property by name. The string ends with a space, so callers can
        /// append a where clause directly.
        /// </summary>
        private static string GetSelectString()
        {

            return @"select EMPRESA as empresa,
                            REVENDA as revenda,
                            CAIXA as caixa,
                            DES_CAIXA as descricaoCaixa,
                            IMPRESSORA as impressora,
                            OPERACIONAL as operacional,
                            REVENDA_INTEGRACAO as revendaIntegracao,
                            CONTA_INTEGRACAO as contaIntegracao,
                            PASTA_ARQ_CRIPTOGRF_ECF as pastaArqCriptogrfECF,
                            QUESTIONARIO as questionario,
                            ACEITA_SALDONEG as aceitaSaldoNeg,
                            CAIXA_INATIVO as caixaInativo,
                            USAR_CTRL_EXPEDICAO_FCX as usarControleExpedicaoFCX,
                            MOSTRA_DADOS_TRANS_FCX as mostrarDadosTransFCX,
                            DISPOSITIVO as dispositivo
                       from FIN_CAIXA ";
        }



        public List<FinCaixaModel> Get(int empresa, int revenda)
        {

            // The ':' prefixed parameters bind by name to the Empresa and Revenda properties of
            // the anonymous object, and rows come back sorted by caixa number.
            var sql = GetSelectString() +
                " where EMPRESA = :Empresa and REVENDA = :Revenda order by CAIXA";

            return DbContext.ObterLista<FinCaixaModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        public void Post(FinCaixaModel caixa)
        {
            // When no inactive flag is given, it defaults to 'N', so the insert never sends a null
            // CAIXA_INATIVO.
            caixa.caixaInativo = caixa.caixaInativo ?? 'N';

            // Every parameter name matches a model property, so the model itself is passed as the
            // parameter object.
            var sql = @"insert into FIN_CAIXA (EMPRESA,
                                                  REVENDA,
                                                  CAIXA,
                                                  DES_CAIXA,
                                                  IMPRESSORA,
                                                  OPERACIONAL,
                                                  REVENDA_INTEGRACAO,
                                                  CONTA_INTEGRACAO,
                                                  PASTA_ARQ_CRIPTOGRF_ECF,
                                                  QUESTIONARIO,
                                                  ACEITA_SALDONEG,
                                                  CAIXA_INATIVO,
                                                  USAR_CTRL_EXPEDICAO_FCX,
                                                  MOSTRA_DADOS_TRANS_FCX,
                                                  DISPOSITIVO)
                                          values (:empresa,
                                                  :revenda,
                                                  :caixa,
                                                  :descricaoCaixa,
                                                  :impressora,
                                                  :operacional,
                                                  :revendaIntegracao,
                                                  :contaIntegracao,
                                                  :pastaArqCriptogrfECF,
                                                  :questionario,
                                                  :aceitaSaldoNeg,
                                                  :caixaInativo,
                                                  :usarControleExpedicaoFCX,
                                                  :mostrarDadosTransFCX,
                                                  :dispositivo)";

            DbContext.Execute(sql, caixa);
            // The log runs after the insert. The new model is given as both the before and after
            // state because the row had no earlier state.
            _funcoesGerais.GravaLogAlteracao(caixa.empresa, caixa.revenda, "I", "FIN_CAIXA", $"{caixa.empresa}-{caixa.revenda}-{caixa.caixa}", caixa, caixa, null);

        }
        /// <summary>
        /// caixaAlterado is the number the row has now, and caixa.caixa is the number it should
        /// get, so the key itself can change. For example, renaming caixa 3 to 5 passes caixa.caixa
        /// = 5 and caixaAlterado = 3.
        /// </summary>
        public void Put(FinCaixaModel caixa, int caixaAlterado)
        {
            // The current row is read before the update so the log can record the previous values.
            // The key values are placed straight into the SQL text.
            var caixaOriginal = DbContext.Obter<FinCaixaModel>($"{GetSelectString()} where EMPRESA = {caixa.empresa} and REVENDA = {caixa.revenda} and CAIXA = {caixaAlterado}");
            // Same default as in Post, applied before the update so CAIXA_INATIVO is never set to
            // null.
            caixa.caixaInativo = caixa.caixaInativo ?? 'N';

            // The WHERE clause finds the row by its old number, taken from caixaAlterado, while
            // SET CAIXA writes the new bound :caixa. In the rename example, the row with caixa 3
            // becomes caixa 5.
            var sql = $@"update FIN_CAIXA
                               set CAIXA = :caixa,
                                   DES_CAIXA = :descricaoCaixa,
                                   IMPRESSORA = :impressora,
                                   OPERACIONAL = :operacional,
                                   REVENDA_INTEGRACAO = :revendaIntegracao,
                                   CONTA_INTEGRACAO = :contaIntegracao,
                                   PASTA_ARQ_CRIPTOGRF_ECF = :pastaArqCriptogrfECF,
                                   QUESTIONARIO = :questionario,
                                   ACEITA_SALDONEG = :aceitaSaldoNeg,
                                   CAIXA_INATIVO = :caixaInativo,
                                   USAR_CTRL_EXPEDICAO_FCX = :usarControleExpedicaoFCX,
                                   MOSTRA_DADOS_TRANS_FCX = :mostrarDadosTransFCX,
                                   DISPOSITIVO = :dispositivo
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and CAIXA = {caixaAlterado}";

            DbContext.Execute(sql, caixa);
            // The log key is built from the new caixa number, and the row read before the update
            // is passed as the previous state.
            _funcoesGerais.GravaLogAlteracao(caixa.empresa, caixa.revenda, "A", "FIN_CAIXA", $"{caixa.empresa}-{caixa.revenda}-{caixa.caixa}", caixaOriginal, caixa, null);

        }

        public void Delete(int empresa, int revenda, int caixa)
        {
            // The row is read before it is deleted, and the log receives that row as both its
            // before and after state.
            var caixaOriginal = DbContext.Obter<FinCaixaModel>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and CAIXA = {caixa}");
            var sql = "delete from FIN_CAIXA where EMPRESA = :Empresa and REVENDA = :Revenda and CAIXA = :Caixa";
            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Caixa = caixa });
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FIN_CAIXA", $"{empresa}-{revenda}-{caixa}", caixaOriginal, caixaOriginal, null);

        }

        /// <summary>
        /// A multiple-choice selector over the caixas of one empresa and revenda. selecionada is
        /// handed to the selector as its preselected keys, using ';' between fields and ',' between
        /// records.
        /// </summary>
        public SelRegistro SelecionarCaixasOrigensPag(int empresa, int revenda, string selecionada = "")
        {
            var sql =
$@"SELECT CAIXA as Caixa, 
                                        DES_CAIXA as DesCaixa 
                                        FROM FIN_CAIXA 
	                             WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY CAIXA";

            // fCampoChave "Caixa" matches the query alias, and "Nome Caixa" is the header of the
            // description column.
            SelRegistro busca = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = sql,
                fCampoChave = "Caixa",
                fCampoDescricao = "Nome Caixa",
                Colunas = new string[] { "Caixa", "Nome Caixa" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecionada
            };
            // The query runs here, so the caller receives a SelRegistro that is already filled.
            busca.execute();
            return busca;
        }

        /// <summary>
        /// Lists caixas of one empresa across several revendas. CNPUtils.RetornaFiltroStringParaIn
        /// turns pFiltro.Revendas, split on ',', into the contents of the IN list.
        /// </summary>
        public static SelRegistro SelRegistroCaixaComRevendas(SelRegistroFinCaixaComRevendas pFiltro)
        {
            string sSQL =
$@"SELECT REVENDA, CAIXA, DES_CAIXA 
                     FROM FIN_CAIXA 
                    WHERE EMPRESA =  {pFiltro.Empresa}
                      AND REVENDA in ( {CNPUtils.RetornaFiltroStringParaIn(pFiltro.Revendas, ',')} )";

            // The key combines the revenda and caixa columns ("Rev.;Caixa"), with '.' between
            // fields and ',' between records. Whether multiple choice is allowed and which keys
            // are preselected both come from the filter.
            SelRegistro busca = new SelRegistro
            {
                fMultiplaEscolha = pFiltro.MultiplaEscolha, //exibe a caixa de seleção Multipla
                fCommandText = sSQL,
                fCampoChave = "Rev.;Caixa",
                fChaveTipoString = false,
                Colunas = new string[] { "Rev.", "Caixa", "Descrição" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fFuncaoPermissao = 0,
                fSelecionados = pFiltro.Selecionados
            };
            busca.execute();
            return busca;
        }


    }
}
