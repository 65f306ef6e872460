/*
 * Reads economic lot (PEC_LOTE_ECONOMICO) settings: one lot's full row by empresa and code, and
 * the discount that a stock item receives at a given lot tier. Both methods run parameterized
 * queries through the inherited DbContext without a transaction.
 */
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    public class PecLoteEconomicoModulo : BaseModulo
    {
        public PecLoteEconomicoModel ObterRegistroPecLoteEconomico(
            int empresa,
            string codLote)
        {
            // The aliases match the property names of PecLoteEconomicoModel, so each column maps
            // onto its property. The model holds five discount/quantity tiers with their validity
            // dates.
            var query =
                    @"SELECT 
						EMPRESA Empresa,
						COD_LOTE CodLote,
						DES_LOTE DesLote,
						DESCONTO_1 Desconto1,
						QUANTIDADE_1 Quantidade1,
						DESCONTO_2 Desconto2,
						QUANTIDADE_2 Quantidade2,
						DESCONTO_3 Desconto3,
						QUANTIDADE_3 Quantidade3,
						DESCONTO_4 Desconto4,
						QUANTIDADE_4 Quantidade4,
						DESCONTO_5 Desconto5,
						QUANTIDADE_5 Quantidade5,
						MULTIMARCAS_GM MultimarcasGm,
						QUANTIDADE_MULTIMARCAS QuantidadeMultimarcas,
						COLUNA_ITEM ColunaItem,
						DESCONTO_MAXIMO DescontoMaximo,
						DTA_VALIDADE_INI_1 DtaValidadeIni1,
						DTA_VALIDADE_FIM_1 DtaValidadeFim1,
						DTA_VALIDADE_INI_2 DtaValidadeIni2,
						DTA_VALIDADE_FIM_2 DtaValidadeFim2,
						DTA_VALIDADE_INI_3 DtaValidadeIni3,
						DTA_VALIDADE_FIM_3 DtaValidadeFim3,
						DTA_VALIDADE_INI_4 DtaValidadeIni4,
						DTA_VALIDADE_FIM_4 DtaValidadeFim4,
						DTA_VALIDADE_INI_5 DtaValidadeIni5,
						DTA_VALIDADE_FIM_5 DtaValidadeFim5
					FROM PEC_LOTE_ECONOMICO 
					WHERE 
						EMPRESA = :empresa
					AND COD_LOTE = :codLote";

            var parametros = new
            {
                empresa = empresa,
                codLote = codLote
            };

            // Mapping a missing row is left to DbContext.Obter.
            return DbContext.Obter<PecLoteEconomicoModel>(
                query, 
                parametros
            );
        }

        /// <summary>
        /// Retorna o desconto do lote de acordo com o Item Estoque e Lote Economico informado. 
        /// </summary>
        /// <param name="itemEstoque">Item Estoque referente ao PEC_ITEM_ESTOQUE.</param>
        /// <param name="loteEconomico">1 a 5 referente ao Lote Economico</param>
        /// <returns></returns>
        public decimal DescontoLoteEconomico(int empresa, int itemEstoque, int loteEconomico)
        {
            // The query starts from the stock item and follows PIE.LOTE_ECONOMICO to the lot with
            // the same COD_LOTE. COALESCE turns empty discount tiers into 0 before they reach C#.
            var query = 
                    @"SELECT COALESCE(PLE.DESCONTO_1, 0) AS desconto1, 
                                        COALESCE(PLE.DESCONTO_2, 0) AS desconto2, 
                                        COALESCE(PLE.DESCONTO_3, 0) AS desconto3, 
                                        COALESCE(PLE.DESCONTO_4, 0) AS desconto4, 
                                        COALESCE(PLE.DESCONTO_5, 0) AS desconto5 
                                 FROM PEC_ITEM_ESTOQUE PIE 
                                 INNER JOIN PEC_LOTE_ECONOMICO PLE ON (PIE.EMPRESA = PLE.EMPRESA) AND (PIE.LOTE_ECONOMICO = PLE.COD_LOTE) 
                                 WHERE PIE.EMPRESA = :empresa 
                                 AND PIE.ITEM_ESTOQUE = :itemEstoque";
            var parametros = new
            {
                empresa = empresa,
                itemEstoque = itemEstoque
            };

            // This maps into PecLotesEconomicoModel, whose lowercase desconto1..desconto5 names
            // match the SELECT aliases.
            var descontosLote = DbContext.Obter<PecLotesEconomicoModel>(query, parametros);

            if (descontosLote != null)
            {
                // The tier picks the column. For example, loteEconomico 2 returns DESCONTO_2, or 0
                // if that column was null in the table.
                switch (loteEconomico)
                {
                    case 1:
                        return (decimal)descontosLote.desconto1;
                    case 2:
                        return (decimal)descontosLote.desconto2;
                    case 3:
                        return (decimal)descontosLote.desconto3;
                    case 4:
                        return (decimal)descontosLote.desconto4;
                    case 5:
                        return (decimal)descontosLote.desconto5;
                    default:
                        break;
                }
            }
            // An item with no lot, an unknown item, or a tier outside 1..5 all return 0 instead of
            // raising an error.
            return 0;
        }

    }
}
