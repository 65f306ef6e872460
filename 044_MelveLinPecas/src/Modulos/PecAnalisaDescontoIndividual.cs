using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The discount limits of one part.
    /// </summary>
    public partial class PecAnalisaDescontoIndividual : BaseModulo, IPecAnalisaDescontoIndividual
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

        /// <summary>
        /// Analyses the discount asked for one part and tells which approval it needs: 0 none, 1 over the limit of
        /// the discount group / economic lot, 2 over the user's discount limit, 3 the discounted price falls below the
        /// item's average cost, 4 the item is not found; with VerificaPermissaoItem, the item's markup/discount flag
        /// (ACRESCIMO_DESCONTO) also answers 5 (neither allowed), 6 (discount only, a markup was asked) or 7 (markup
        /// only, a discount was asked). A negative percentage is a markup. The price discounted is dPrecoPublicoAtual
        /// when given, else ValorPeca. Departamento, CodigoCliente, Politica and OrigemContato do not change the limits.
        /// </summary>
        public int AnalisaDescontoIndividual(int Empresa, int Revenda, int Usuario, int Departamento, int ItemEstoque, double PercentualDesconto, decimal ValorPeca, bool VerificaPermissaoItem = false, int CodigoCliente = 0, int Politica = 0, string OrigemContato = "", decimal dPrecoPublicoAtual = 0)
        {
            const string sqlItem = @"SELECT PIE.ACRESCIMO_DESCONTO AcrescimoDesconto,
                                            PIR.CUSTO_MEDIO CustoMedio,
                                            CASE WHEN COALESCE(PP.CONSISTE_DESC_LOTE, 'N') = 'S'
                                                 THEN COALESCE(EC.DESCONTO_MAXIMO, PGD.PCT_DESCONTO_VENDA)
                                                 ELSE PGD.PCT_DESCONTO_VENDA
                                             END PercentualDescontoVenda
                                       FROM PEC_ITEM_ESTOQUE PIE
                                       LEFT JOIN PEC_PARAMETRO PP ON (PP.EMPRESA = PIE.EMPRESA AND PP.REVENDA = :revenda)
                                       LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA AND PIR.REVENDA = :revenda AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                       LEFT JOIN PEC_GRUPO_DESCONTO PGD ON (PGD.EMPRESA = PIE.EMPRESA AND PGD.GRUPO_DESCONTO = PIE.GRUPO_DESCONTO)
                                       LEFT JOIN PEC_LOTE_ECONOMICO EC ON (EC.EMPRESA = PIE.EMPRESA AND EC.COD_LOTE = PIE.LOTE_ECONOMICO)
                                      WHERE PIE.EMPRESA      = :empresa
                                        AND PIE.ITEM_ESTOQUE = :itemEstoque";

            var item = DbContext.Obter<AnaliseDescontoItem>(sqlItem, new { empresa = Empresa, revenda = Revenda, itemEstoque = ItemEstoque });
            if (item == null)
                return 4;

            if (VerificaPermissaoItem && PercentualDesconto != 0)
            {
                var permissao = new PecItemEstoqueAcrescimoDescontoModel { AcrescimoDesconto = item.AcrescimoDesconto };
                if (!permissao.AceitaAcrescimo && !permissao.AceitaDesconto)
                    return 5;
                if (PercentualDesconto < 0 && !permissao.AceitaAcrescimo)
                    return 6;
                if (PercentualDesconto > 0 && !permissao.AceitaDesconto)
                    return 7;
            }

            if (PercentualDesconto <= 0)
                return 0;

            decimal precoBase = dPrecoPublicoAtual > 0 ? dPrecoPublicoAtual : ValorPeca;
            decimal precoFinal = precoBase - (precoBase * (decimal)PercentualDesconto / 100);
            if (item.CustoMedio.HasValue && precoFinal < item.CustoMedio.Value)
                return 3;

            if (PercentualDesconto > (item.PercentualDescontoVenda ?? 0))
                return 1;

            if (PercentualDesconto > UsuariosModulo.MaximoPercentualDescontoUsuario(Usuario))
                return 2;

            return 0;
        }

        private class AnaliseDescontoItem
        {
            public string AcrescimoDesconto { get; set; }
            public decimal? CustoMedio { get; set; }
            public double? PercentualDescontoVenda { get; set; }
        }
    }
}
