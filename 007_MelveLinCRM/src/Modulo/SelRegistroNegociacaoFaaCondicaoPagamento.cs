/*
 * Builds a single-choice selector of payment conditions for a FAA negotiation. It first reads the
 * dealership's new-sale and used-sale transaction types from VEI_PARAMETRO. It then lists the
 * conditions cross-referenced to the dealership, narrowing them by those transaction types and by
 * an optional payment type.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaCondicaoPagamento : BaseModulo
    {
        public int Empresa;
        public int Revenda;
        public String Selecionados;

        /// <summary>
        /// Filter values come from pFiltro. An empty or null tipoPagto adds no payment-type filter.
        /// </summary>
        public SelRegistro SelRegistroCondicaoPagamento(SelRegistroNegociacaoFaaCondicaoPagamento pFiltro, string tipoPagto)
        {

            string ldCommandText = $@"SELECT TIPO_TRANSACAO_VENDA TipoTransacaoVenda,
	                                   TIPO_TRANSACAO_VENDA_USADO TipoTransacaoVendaUsado
                                  FROM VEI_PARAMETRO
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda";

            VeiParametroNegociacaoFaaModel lRet = DbContext.Obter<VeiParametroNegociacaoFaaModel>(ldCommandText, new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            // Cross-reference rows are matched on the dealership's REVENDA_INTEGRACAO_CONTABIL,
            // not on the Revenda itself. DISTINCT folds a condition that has several
            // cross-reference rows into one.
            ldCommandText = $@"SELECT DISTINCT C.CONDICAO, 
                                          C.DES_CONDICAO,
                                          C.CONSORCIO_VEICULO
                                     FROM FAT_REFCRUZADA_PAGTO R,
                                          FAT_CONDICAO_PAGAMENTO C,
                                          GER_REVENDA GR
                                    WHERE R.EMPRESA = C.EMPRESA 
                                      AND R.CONDICAO = C.CONDICAO 
                                      AND R.EMPRESA = {pFiltro.Empresa} 
                                      AND GR.EMPRESA = R.EMPRESA
			                          AND GR.REVENDA = {pFiltro.Revenda}
			                          AND R.REVENDA = GR.REVENDA_INTEGRACAO_CONTABIL ";

            // When no VEI_PARAMETRO row exists, the transaction-type filter is skipped.
            if (lRet != null)
            {
                // The filter is added when at least one type is set. If only the sale type is set,
                // the used type enters the IN list as '', for example IN ('X', '').
                if (!(string.IsNullOrEmpty(lRet.TipoTransacaoVenda) && string.IsNullOrEmpty(lRet.TipoTransacaoVendaUsado)))
                {
                    ldCommandText += $" AND R.TIPO_TRANSACAO IN ('{lRet.TipoTransacaoVenda}', '{lRet.TipoTransacaoVendaUsado}') ";
                }
            }

            if (!String.IsNullOrEmpty(tipoPagto))
            {
                // Single quotes are doubled so the value stays inside the SQL literal.
                ldCommandText += " AND C.TIPO_PAGTO = '" + tipoPagto.Replace("'", "''") + "' ";
            }

            // The key joins condition, description and consortium flag with ";". No row is
            // preselected.
            SelRegistro pResult = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Condição;Descrição;Consorcio",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = ldCommandText,
                Colunas = new String[] { "Condição", "Descrição", "Consorcio" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = ""
            };

            // Runs the assembled SQL and loads the selector before it is returned.
            pResult.execute();
            return pResult;
        }
    }
}
