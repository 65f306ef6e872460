/*
 * Reads, for every dealer stock item linked to an e-commerce integration, the item's prices,
 * average cost, available quantity and latest change date, then returns one page of those rows.
 * The single method builds the SQL and hands it with the caller's paging request to the shared
 * paging helper, which runs it. The request's parameters must carry IdEcommerce, which the query
 * binds both in the join and in the subquery that keeps only rows marked integrated.
 */
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Data.Modulos.Ecommerce
{
    public class PecEstoqueEcommerceModulo : BaseModulo
    {

        /// <summary>
        /// updatedAt takes the first CASE branch that matches. The stock-change date wins when it
        /// is non-null and not earlier than any one of the other four dates. Otherwise each later
        /// date wins only if it is strictly greater than all the dates after it. The registration
        /// date is the fallback.
        /// </summary>
        public SQLPaginacaoResultado<BuscaPrecoEstoqueResponse> BuscaEstoquePreco(SQLPaginacaoRequest<BuscaPrecoEstoqueFiltro, BuscaPrecoEstoqueRequest> request)
        {
            // PriceAverage is stock value over accounting quantity, rounded to 2 places, or 0 when
            // the quantity is not positive; for example, 100 over 3 gives 33.33. AvailableQuantity
            // subtracts the ten reserved quantities from the accounting quantity, counting a null
            // QTD_ORDEM as 0, then adds back boutique minus boutique-negotiated. For example, 10
            // minus reservations of 4 (boutique 2 included), plus 2 minus 1, gives 7. Rows with
            // zero accounting quantity are dropped, but negative quantities are kept.
            string sql = $@"SELECT
							DISTINCT PIR.ITEM_ESTOQUE as ItemEstoque,
							PIR.EMPRESA as Empresa,
							PIR.REVENDA as Revenda,
							PIR.QTD_CONTABIL as TotalQuantity,
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
							PIE.PRECO_PUBLICO_ATUAL as PriceTable,
							PIE.PRECO_A_VISTA as PriceDesk,
							PIE.PRECO_ALTERNATIVO as PriceAlternative,
							PIE.INDICE_LINXCOMMERCE AS IndiceBeltaroEcommerce,
							ROUND(
								CASE
									WHEN PIR.QTD_CONTABIL > 0 THEN (PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL)
									ELSE 0
								END,
								2
							) as PriceAverage,
							(
								CASE
									WHEN(
										PIR.DTA_ESTOQUE_ALTERADO IS NOT NULL
										AND(
											(
												PIR.DTA_ESTOQUE_ALTERADO >= PIR.DTA_ULT_ALTERACAO
											)
											OR(
												PIR.DTA_ESTOQUE_ALTERADO >= PIE.DTA_ALTER_ECOMMERCE
											)
											OR(
												PIR.DTA_ESTOQUE_ALTERADO >= PIE.DTA_ALTER_PRECO_ECOMMERCE
											)
											OR(PIR.DTA_ESTOQUE_ALTERADO >= PIE.DTA_DO_CADASTRO)
										)
									) THEN PIR.DTA_ESTOQUE_ALTERADO
									WHEN(
										PIR.DTA_ULT_ALTERACAO IS NOT NULL
										AND(PIR.DTA_ULT_ALTERACAO > PIE.DTA_ALTER_ECOMMERCE)
										AND(
											PIR.DTA_ULT_ALTERACAO > PIE.DTA_ALTER_PRECO_ECOMMERCE
										)
										AND(PIR.DTA_ULT_ALTERACAO > PIE.DTA_DO_CADASTRO)
									) THEN PIR.DTA_ULT_ALTERACAO
									WHEN(
										PIE.DTA_ALTER_ECOMMERCE IS NOT NULL
										AND(
											PIE.DTA_ALTER_ECOMMERCE > PIE.DTA_ALTER_PRECO_ECOMMERCE
										)
										AND(PIE.DTA_ALTER_ECOMMERCE > PIE.DTA_DO_CADASTRO)
									) THEN PIE.DTA_ALTER_ECOMMERCE
									WHEN(
										PIE.DTA_ALTER_PRECO_ECOMMERCE IS NOT NULL
										AND(
											PIE.DTA_ALTER_PRECO_ECOMMERCE > PIE.DTA_DO_CADASTRO
										)
									) THEN PIE.DTA_ALTER_PRECO_ECOMMERCE
									ELSE PIE.DTA_DO_CADASTRO
								END
							) AS updatedAt,
							(
								(
									(
										PIR.QTD_CONTABIL - (
											PIR.QTD_NEGOCIACAO + PIR.QTD_BOUTIQUE + PIR.QTD_RES_OFICINA + PIR.QTD_ALOCADA + PIR.QTD_ORCADA + PIR.QTD_LITIGIO + PIR.QTD_TERCEIROS + COALESCE(PIR.QTD_ORDEM, 0) + PIR.QTD_CONFERENCIA + PIR.QTD_COMPROMETIDA
										)
									) + (
										(PIR.QTD_BOUTIQUE) - (PIR.QTD_NEGOCIACAO_BOUTIQUE)
									)
								)
							) AS AvailableQuantity
						FROM
							PEC_ITEM_REVENDA PIR
							LEFT JOIN FAT_MOVIMENTO_ITEM FMI ON (
								FMI.EMPRESA = PIR.EMPRESA
								AND FMI.REVENDA = PIR.REVENDA
								AND FMI.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
							)
							INNER JOIN PEC_ITEM_ESTOQUE PIE ON (
								PIR.EMPRESA = PIE.EMPRESA
								AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
							)
							INNER JOIN PEC_ITENS_INTEGRADOS pii ON (
								PII.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
								AND PII.EMPRESA = PIR.EMPRESA
								AND PII.INTEGRACAO = :{nameof(BuscaPrecoEstoqueRequest.IdEcommerce)}
							)
							LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (
								FMI.EMPRESA = FMC.EMPRESA
								AND FMI.REVENDA = FMC.REVENDA
								AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
								AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
								AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								AND FMI.CONTADOR = FMC.CONTADOR
							)
							WHERE
							PIE.ITEM_ESTOQUE IN (SELECT ITEM_ESTOQUE 
												FROM PEC_ITENS_INTEGRADOS PII 
												WHERE PII.INTEGRADO = 'S' and PII.EMPRESA = PIR.EMPRESA and PII.REVENDA = PIR.REVENDA AND PII.INTEGRACAO = :{nameof(BuscaPrecoEstoqueRequest.IdEcommerce)}) 
							AND PII.INTEGRADO IS NOT NULL
							AND PIR.QTD_CONTABIL != 0";
            // The movement joins add no selected columns, so the DISTINCT folds the extra rows
            // they create back into one row per item and dealer.
            SQLPaginacao calculaPaginacao = new SQLPaginacao();
            return calculaPaginacao.SQLPaginationExecute<BuscaPrecoEstoqueFiltro, BuscaPrecoEstoqueRequest, BuscaPrecoEstoqueResponse>(request, sql, true, "PIR.ITEM_ESTOQUE");
        }
    }
}
