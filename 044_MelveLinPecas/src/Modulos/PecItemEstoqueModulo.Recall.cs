/*
 * Builds and runs the item-selection query for recall registration over PEC_ITEM_ESTOQUE. The SQL
 * grows by string concatenation in a fixed order: search condition, company, optional group
 * filter, optional branch filter, then ordering. Only the branch helper supplies the parameter
 * object that is handed to the query.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo
    {
        /// <summary>
        /// Seleção de peças da empresa (cadastro de recall): código e descrição conforme Procurar
        /// (AjusteCondicaoPesquisa), os grupos de peça escolhidos ("MARCA-GRUPO") e, quando há
        /// filiais escolhidas ("emp.rev,..."), só os itens que existem em PEC_ITEM_REVENDA delas.
        /// </summary>
        public List<PecSelecaoPecas> GetListaPecItemEstoque(RequestPacItemEstoqueModel request, IDbTransaction transaction = null)
        {
            // Supplies the SQL fragments for the free-text search and for the part-group filter.
            var funcoes = new PecItemEstoqueFuncoesModulo();

            // The search fragment sits between WHERE and the company test, so when it is not empty
            // it must end with a connector for the SQL to be valid.
            string sql = @"SELECT PIE.EMPRESA Empresa,
                                  PIE.ITEM_ESTOQUE ItemEstoque,
                                  PIE.MARCA Marca,
                                  PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                  PIE.ITEM_EDICAO ItemEdicao,
                                  PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                  PIE.UTILIZACAO_ITEM UtilizacaoItem,
                                  PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                  PIE.PRECO_A_VISTA PrecoAVista,
                                  PIE.PRECO_GARANTIA PrecoGarantia,
                                  PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                                  PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS
                             FROM PEC_ITEM_ESTOQUE PIE
                            WHERE" + funcoes.AjusteCondicaoPesquisa(request) + " PIE.EMPRESA = :Empresa";

            // With no groups chosen, nothing is appended and every group of the company qualifies.
            if (!string.IsNullOrWhiteSpace(request.SelecionadosGrupoPeca))
                sql += funcoes.AjustaCondicaoGrupoPeca(request.SelecionadosGrupoPeca);

            // Built even when no branch is chosen, because its Parameter, given the company, is
            // the only parameter set passed when the query runs.
            var filiais = CNPUtils.GetSqlInClauseEmpresaRevenda(request.SelecionadosEmpresaRevenda, "PIR.EMPRESA", "PIR.REVENDA", new { request.Empresa });
            // EXISTS keeps one output row per item however many of the chosen branches stock it.
            if (!string.IsNullOrWhiteSpace(request.SelecionadosEmpresaRevenda))
                sql += @" AND EXISTS (SELECT 1 FROM PEC_ITEM_REVENDA PIR
                                       WHERE PIR.EMPRESA = PIE.EMPRESA
                                         AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                                         AND " + filiais.Command + ")";

            sql += " ORDER BY PIE.ITEM_ESTOQUE_PUB";

            // Every placeholder, :Empresa included, must be resolved from filiais.Parameter.
            return DbContext.ObterLista<PecSelecaoPecas>(sql, filiais.Parameter, transaction);
        }
    }
}
