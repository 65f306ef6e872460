using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The discount limits of one part.
    /// </summary>
    public partial class PecAnalisaDescontoIndividual : BaseModulo
    {
        /// <summary>
        /// The sale discount limit of the item's discount group; null when the item has no group row.
        /// The groups are kept per company, so the dealer does not narrow the lookup.
        /// </summary>
        public static PecPrecosAuxiliar ObtemPrecosGrupoDesconto(int empresa, int revenda, int itemEstoque)
        {
            const string sql = @"SELECT GD.PCT_DESCONTO_VENDA PercentualDescontoVenda
                                   FROM PEC_ITEM_ESTOQUE IE, PEC_GRUPO_DESCONTO GD
                                  WHERE IE.EMPRESA        = :empresa
                                    AND IE.ITEM_ESTOQUE   = :itemEstoque
                                    AND GD.EMPRESA        = IE.EMPRESA
                                    AND GD.GRUPO_DESCONTO = IE.GRUPO_DESCONTO";

            return new PecAnalisaDescontoIndividual().DbContext.Obter<PecPrecosAuxiliar>(sql, new { empresa, itemEstoque });
        }

        /// <summary>
        /// The maximum discount of the item's economic lot; null when the item has no lot row.
        /// </summary>
        public static PecPrecosAuxiliar ObtemPrecosLoteEconomico(int empresa, int itemEstoque)
        {
            const string sql = @"SELECT EC.DESCONTO_MAXIMO PercentualDescontoVenda
                                   FROM PEC_ITEM_ESTOQUE IE, PEC_LOTE_ECONOMICO EC
                                  WHERE IE.EMPRESA      = :empresa
                                    AND IE.ITEM_ESTOQUE = :itemEstoque
                                    AND EC.EMPRESA      = IE.EMPRESA
                                    AND EC.COD_LOTE     = IE.LOTE_ECONOMICO";

            return new PecAnalisaDescontoIndividual().DbContext.Obter<PecPrecosAuxiliar>(sql, new { empresa, itemEstoque });
        }
    }
}
