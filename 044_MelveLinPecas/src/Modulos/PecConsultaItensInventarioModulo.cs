/*
 * Queries inventory items by joining PEC_ITEM_ESTOQUE with PEC_ITEM_INVENTARIO for one Empresa and
 * Revenda. SqlConsultaItens holds the shared SELECT of up to four counts, divergences and
 * adjustments, plus their boutique counterparts, and appends the filter and ordering fragments it
 * is given. ConsultaItensInventario builds those fragments from the search request and returns a
 * list. ConsultaItemInventario fetches a single item by code. VerificaConfiguracao only reports
 * the boutique stock parameter for the same Empresa and Revenda.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    public class PecConsultaItensInventarioModulo : BaseModulo
    {
        /// <summary>
        /// The fragments are appended verbatim right after ":Revenda", so each must start with a
        /// space (" AND ...", " ORDER BY ..."), and the filter must come before the ordering;
        /// without the space the SQL would read ":RevendaAND".
        /// </summary>
        public string SqlConsultaItens(string sqlConsulta, string sqlOrdenacao = "")
        {
            return @"SELECT
                        PII.ITEM_ESTOQUE ItemEstoque,
	                    PIE.DES_ITEM_ESTOQUE DescricaoItemEstoque,
	                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                    PII.SEQ_CONTAGEM SeqContagem,
	                    PII.CUSTO_MEDIO CustoMedio,
	                    PII.CONTAGEM_1 Contagem1,
	                    PII.DIVERGENCIA_1 Divergencia1,
	                    PII.CONTAGEM_2 Contagem2,
	                    PII.DIVERGENCIA_2 Divergencia2,
	                    PII.CONTAGEM_3 Contagem3,
	                    PII.DIVERGENCIA_3 Divergencia3,
	                    PII.CONTAGEM_4 Contagem4,
	                    PII.DIVERGENCIA_4 Divergencia4,
	                    PII.QTDE_AJUSTE QtdeAjuste,
	                    PII.CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
	                    PII.DIVERGENCIA_BOUTIQUE_1 DivergenciaBoutique1,
	                    PII.CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
	                    PII.DIVERGENCIA_BOUTIQUE_2 DivergenciaBoutique2,
	                    PII.CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
	                    PII.DIVERGENCIA_BOUTIQUE_3 DivergenciaBoutique3,
	                    PII.CONTAGEM_BOUTIQUE_4 ContagemBoutique4,
	                    PII.DIVERGENCIA_BOUTIQUE_4 DivergenciaBoutique4,
	                    PII.QTDE_AJUSTE_BOUTIQUE QtdeAjusteBoutique
                    FROM
	                    PEC_ITEM_ESTOQUE PIE,
	                    PEC_ITEM_INVENTARIO PII
                    WHERE
	                    PIE.EMPRESA = PII.EMPRESA
	                    AND PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
	                    AND PII.EMPRESA = :Empresa
	                    AND PII.REVENDA = :Revenda" + sqlConsulta + sqlOrdenacao ;
        }

        public List<PecConsultaItensInventarioModel> ConsultaItensInventario(PecParametrosConsultaItensInventarioModel parametros)
        {
            string filtros = "";
            string ordenacao = "";
            string query;

            // At least one search field must be filled; Empresa and Revenda alone are rejected.
            // Note that QtdeAjusteDiferenteZero == false counts as filled but adds no filter.
            if (parametros.Codigo == null && String.IsNullOrEmpty(parametros.CodigoFabricante) && String.IsNullOrEmpty(parametros.DescricaoItem) && parametros.QtdeAjusteDiferenteZero == null)
                throw new BeltaroParametrosRequestInvalidos("Para realizar a pesquisa, preencha um dos campos disponíveis.");

            // Only one primary criterion is applied, in the priority manufacturer code, then
            // description, then Codigo; for example, sending both CodigoFabricante "AB" and Codigo
            // 10 filters only by ITEM_ESTOQUE_PUB starting with "AB".
            if (!String.IsNullOrEmpty(parametros.CodigoFabricante))
            {
                // The value is uppercased on the request object itself, so the caller also sees
                // the changed value, and the later parameter object binds it.
                parametros.CodigoFabricante = parametros.CodigoFabricante.ToUpper();
                // CONCAT with '%' turns the input into a prefix match: "AB" matches "AB123" but
                // not "XAB".
                filtros += " AND PIE.ITEM_ESTOQUE_PUB LIKE CONCAT(:CodigoFabricante, '%')";
                ordenacao += " ORDER BY PIE.ITEM_ESTOQUE_PUB";
            }
            else if (!String.IsNullOrEmpty(parametros.DescricaoItem))
            {
                parametros.DescricaoItem = parametros.DescricaoItem.ToUpper();
                filtros += " AND PIE.DES_ITEM_ESTOQUE LIKE CONCAT(:DescricaoItem, '%') ";
                ordenacao += " ORDER BY PIE.DES_ITEM_ESTOQUE";
            }
            else if (parametros.Codigo != null)
                filtros += " AND PII.ITEM_ESTOQUE = :Codigo";

            // The adjustment filter is combined with whichever primary filter was chosen above, or
            // used alone.
            if (parametros.QtdeAjusteDiferenteZero == true)            
                filtros += " AND PII.QTDE_AJUSTE <> 0";            

            query = SqlConsultaItens(filtros, ordenacao);
            // The anonymous object carries every possible parameter even when its placeholder is
            // absent from the built SQL.
            var listaItensInventario = DbContext.ObterLista<PecConsultaItensInventarioModel>(query, new { parametros.Empresa, parametros.Revenda, parametros.Codigo, parametros.CodigoFabricante, parametros.DescricaoItem, parametros.QtdeAjusteDiferenteZero });

            // Only a null result is treated as "not found"; a non-null list is returned as is,
            // even when empty.
            if (listaItensInventario == null)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return listaItensInventario;
        }

        public PecConsultaItensInventarioModel ConsultaItemInventario(int empresa, int revenda, int codigo)
        {
            // No ordering fragment is passed, so the default "" leaves the query unordered.
            var query = SqlConsultaItens(" AND PII.ITEM_ESTOQUE = :Codigo");
            var itensInventario = DbContext.Obter<PecConsultaItensInventarioModel>(query, new { empresa, revenda, codigo});

            if (itensInventario == null)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return itensInventario;
        }

        public PecConfiguracaoConsultaItensInventarioModel VerificaConfiguracao(int empresa, int revenda)
        {
            // Wraps the single boutique-control flag read through PecParametroModulo in the
            // configuration model.
            return new PecConfiguracaoConsultaItensInventarioModel
            {
                ControlaEstoqueBoutique = new PecParametroModulo().ControlaEstoqueBoutique(empresa, revenda)
            };
        }
    }
}
