/*
 * Builds and runs one SQL query that lists the parts on a sale, service request, selection or
 * invoice as promotion-engine items with code, price, category levels, supplier, brand and
 * discount flag. ObterPecasParaConsultaNoMotorBeltaroPromo picks a base SELECT by origin code and
 * status, adds optional filter clauses, and may add a UNION ALL row for one extra item. It then
 * appends ORDER BY 1 and maps the rows through DbContext. Every base SELECT is built the same way:
 * a seq column, a magnitude column, CamposPecaSql formatted with that source's price expression,
 * and DISCOUNTABLE.
 */
namespace MelveLin.Application.BeltaroPromo.Motor
{
    using MelveLin.DTO.Requests.BeltaroPromo.Motor;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Reads through the DbContext held by BaseModulo and holds no state of its own beyond the
    /// shared column template.
    /// </summary>
    public class BeltaroPromoMotorPecasModulo : BaseModulo
    {
        /// <summary>
        /// Shared column list used by every SELECT here; {0} is replaced through string.Format with
        /// the price expression for UNITPRICE. Any literal brace added to this SQL must be doubled
        /// or Format will throw. It ends with a comma after BRAND, so each caller must follow it
        /// with DISCOUNTABLE. A prefix counts as absent when it is NULL or a single space, because
        /// of the COALESCE(...,' ') != ' ' test. For example, UTILIZA_PREFIXO_EMPRESA 'S',
        /// PREFIXO_EMPRESA 'E', EMPRESA 1, PREFIXO_PECA 'P' and ITEM_ESTOQUE 123 give CODE
        /// 'E1-P-123'.
        /// </summary>
        private const string CamposPecaSql = @" CASE WHEN GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' AND COALESCE(GPLP.PREFIXO_EMPRESA, ' ') != ' '  
       	                                                    THEN GPLP.PREFIXO_EMPRESA || CAST(GPLP.EMPRESA AS VARCHAR(6)) || '-'  
       	                                                    ELSE ''  
                                                        END ||  
                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  
       	                                                    THEN GPLP.PREFIXO_PECA || '-' || CASE WHEN GPLP.CAMPO_CODIGO_PECA = 'ITEM_ESTOQUE_PUB'  
       	                                                                                        THEN PIE.ITEM_ESTOQUE_PUB  
       	                                                                                        ELSE CAST(PIE.ITEM_ESTOQUE AS VARCHAR(8))  
       	                                                                                    END  
       	                                                    ELSE CASE WHEN GPLP.CAMPO_CODIGO_PECA = 'ITEM_ESTOQUE_PUB'  
       	                                                            THEN PIE.ITEM_ESTOQUE_PUB  
       	                                                            ELSE CAST(PIE.ITEM_ESTOQUE AS VARCHAR(8))  
       	                                                        END  
                                                        END AS CODE,
                                                        {0} UNITPRICE,
                                                        'PEÇAS' LEVEL1,  
                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  
                                                            THEN CASE  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN GPLP.PREFIXO_PECA || '-' || PC.IDENTIFICACAO  
                                                                    WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN GPLP.PREFIXO_PECA || '-' || COALESCE(PC.TIPO_ITEM,'99')   
                                                                    WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN GPLP.PREFIXO_PECA || '-' || CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN GPLP.PREFIXO_PECA || '-' || PG.IDENTIFICACAO_GRUPO  
                                                                    ELSE ''  
                                                                END  
                                                            ELSE CASE  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO' THEN PC.IDENTIFICACAO  
                                                                    WHEN GPLP.FAMILIA_PECA = 'TIPO_ITEM' THEN COALESCE(PC.TIPO_ITEM,'99')   
                                                                    WHEN GPLP.FAMILIA_PECA = 'CATEGORIA_CONTABIL' AND COALESCE(PC.CATEGORIA_CONTABIL,0) > 0 THEN CAST(PC.CATEGORIA_CONTABIL AS VARCHAR(3))  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN PG.IDENTIFICACAO_GRUPO  
                                                                    ELSE ''  
                                                                END  
                                                        END AS LEVEL2,  
                                                        CASE WHEN GPLP.UTILIZA_PREFIXO_EMPRESA = 'S' AND COALESCE(GPLP.PREFIXO_EMPRESA, ' ') != ' ' AND  GPLP.FAMILIA_PECA != 'IDENTIFICACAO_GRUPO'
       	                                                    THEN GPLP.PREFIXO_EMPRESA || CAST(GPLP.EMPRESA AS VARCHAR(6)) || '-'  
       	                                                    ELSE ''  
                                                        END ||  
                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  
       	                                                    THEN CASE  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN GPLP.PREFIXO_PECA || '-' || PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))
                                                                    ELSE GPLP.PREFIXO_PECA || '-' || CAST(PC.CATEGORIA AS VARCHAR(3))  
                                                                END  
       	                                                    ELSE CASE  
                                                                    WHEN GPLP.FAMILIA_PECA = 'IDENTIFICACAO_GRUPO' THEN PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))  
                                                                    ELSE CAST(PC.CATEGORIA AS VARCHAR(3))
                                                                END 
                                                        END AS LEVEL3,
                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '
       	                                                    THEN GPLP.PREFIXO_PECA || '-' || PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))
       	                                                    ELSE PG.MARCA  || '-' || CAST(PG.GRUPO AS VARCHAR(3))
                                                        END AS LEVEL4,
                                                        PIF.CLIENTE SUPPLIER,  
                                                        CASE WHEN COALESCE(GPLP.PREFIXO_PECA,' ') != ' '  
                                                            THEN CASE  
                                                                    WHEN GPLP.MARCA_PECA = 'GER_MARCA' THEN GPLP.PREFIXO_PECA || '-' || PIE.MARCA  
                                                                    WHEN GPLP.MARCA_PECA = 'PEC_FABRICANTE' AND COALESCE(PIE.CODIGO_FABRICANTE,0) > 0 THEN GPLP.PREFIXO_PECA || '-' || CAST(PIE.CODIGO_FABRICANTE AS VARCHAR(7))  
                                                                    ELSE ''  
                                                                END  
                                                            ELSE CASE  
                                                                    WHEN GPLP.MARCA_PECA = 'GER_MARCA' THEN PIE.MARCA  
                                                                    WHEN GPLP.MARCA_PECA = 'PEC_FABRICANTE' AND COALESCE(PIE.CODIGO_FABRICANTE,0) > 0 THEN CAST(PIE.CODIGO_FABRICANTE AS VARCHAR(7))  
                                                                    ELSE ''  
                                                                END  
                                                        END AS BRAND, ";

        /// <summary>
        /// Passes a null context to the base constructor; DbContext must be usable before
        /// ObterPecasParaConsultaNoMotorBeltaroPromo runs.
        /// </summary>
        public BeltaroPromoMotorPecasModulo() : this(null) { }

        public BeltaroPromoMotorPecasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns the part rows for the request, ordered by seq, or an empty list when the request
        /// removes an item. The status argument only matters on the default origin branch, where
        /// "sales" selects counter sales and any other value selects invoices. The optional
        /// transaction is passed straight to ObterLista so the read can join an open transaction.
        /// </summary>
        public IList<BeltaroPromoMessageItemAdd> ObterPecasParaConsultaNoMotorBeltaroPromo(BeltaroPromoBaseRequest dados, string status, IDbTransaction transaction = null)
        {
            string sql;
            // Filter clauses gathered by the branches below; they are appended right after the
            // base WHERE, so every one must begin with AND.
            string fromCamposCondicao = "";
            // Stays empty unless a single item is given; when set it holds a UNION ALL branch that
            // comes after the filters.
            string fromJoinManualBeltaroPromo = "";

            // A removal request on either the part or the service stops here with an empty list,
            // and no query runs.
            if(dados.Peca?.RemoverItem == true || dados.Servico?.RemoverItem == true)
            {
                return new List<BeltaroPromoMessageItemAdd>();
            }

            // With a null Peca the lifted comparison is false, so the extra row is added only for
            // a positive item code.
            if(dados.Peca?.CodigoItem > 0)
            {
                // The extra row reads the item straight from stock, using the request's
                // :Quantidade and :ValorUnitario instead of stored values. Its fixed seq 99999
                // sorts it after every row from the base query, whose seq is either a stored
                // sequence or 88888.
                fromJoinManualBeltaroPromo =    @" Union all
                            SELECT 99999 seq,
                                   :Quantidade magnitude,
                                   " + string.Format(CamposPecaSql, ":ValorUnitario") + @"
                                   CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                       THEN 'TRUE'
                                       ELSE 'FALSE'
                                   END AS DISCOUNTABLE
                              FROM PEC_ITEM_ESTOQUE PIE
                             INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = PIE.EMPRESA)
                             INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                             INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                              LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
                                                 PIF.EMPRESA,
                                                 PIF.ITEM_ESTOQUE
                                            FROM PEC_ITEM_FORNECEDOR PIF
                                            GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
                                         ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                              WHERE PIE.EMPRESA = :Empresa
                                AND PIE.ITEM_ESTOQUE = :CodigoItem ";
            }

            // The origin code picks the source table: 7 reads a part selection, 27 and 28 read
            // service-request parts, and every other code reads counter sales or invoices.
            switch(dados.CodigoOrigem)

            {
                case 7:
                    {
                        // Needs :OrdemSel, :ItemSel and :CodigoOrigem in the parameters, which are
                        // always supplied below.
                        sql = MontaSqlPecaAutoshopOrigem7();
                        break;
                    }
                case 27:
                // Both codes 27 and 28 use the service-request query built by
                // MontaSqlPecaAutoshopOrigem27.
                case 28:
                    {
                        sql = MontaSqlPecaAutoshopOrigem27();

                        // These filters name the OS and OPS aliases, which exist only in the query
                        // this case builds.
                        if(!string.IsNullOrEmpty(dados.TipoServicoOS))
                        {
                            fromCamposCondicao += @" AND OS.TIPO_SERVICO_OS = :TipoServicoOS ";
                        }

                        if(dados.NroSolicitacao > 0)
                        {
                            fromCamposCondicao += @" AND OS.NRO_SOLICITACAO = :NroSolicitacao ";
                        }

                        if(dados.NroLancamentoSol > 0)
                        {
                            // Leaves out the request line whose launch number equals
                            // NroLancamentoSol; a zero or negative value adds no filter.
                            fromCamposCondicao += @" AND OPS.NRO_LANCAMENTO != :NroLancamentoSol ";
                        }

                        break;
                    }
                default:
                    {
                        // Only the exact string "sales" picks the counter-sale query; any other
                        // status, null included, reads invoiced movements.
                        if(status == "sales")
                        {
                            sql = MontaSqlPecaDefault();

                            // The Ordem filter names the PPB alias of the counter-sale query. It
                            // is added only when a single item is also being merged, and then it
                            // leaves out the stored row with that order.
                            if(dados.Peca?.CodigoItem > 0)
                            {
                                if(dados.Ordem.HasValue)
                                {
                                    fromCamposCondicao += @" AND PPB.ORDEM != :Ordem ";
                                }
                            }
                        }
                        else
                        {
                            sql = MontaSqlPeca();
                        }
                        break;
                    }
            }

            // Both promotion filters name the LPP alias. Because they are appended before the
            // UNION ALL, they restrict only the base query and not the extra item row.
            if(!string.IsNullOrEmpty(dados.MapVersion))
            {
                // With an operation date, only parts that have a promotion row for this MapVersion
                // are kept.
                if(dados.DataOperacao.HasValue)
                {
                    fromCamposCondicao += @" AND exists (select LPPP.ID_NORVINO_PROMO_PECA from NORVINO_PROMO_PEC_PROMOCAO LPPP where LPPP.ID_NORVINO_PROMO_PECA = LPP.ID and LPPP.MAP_VERSION = :MapVersion) ";
                }
                else
                {
                    // Without an operation date, parts that have a promotion row for any other
                    // version are dropped; parts with no promotion rows at all stay.
                    fromCamposCondicao += @" AND not exists (select LPPP.ID_NORVINO_PROMO_PECA from NORVINO_PROMO_PEC_PROMOCAO LPPP where LPPP.ID_NORVINO_PROMO_PECA = LPP.ID and LPPP.MAP_VERSION != :MapVersion) ";
                }
            }

            // The order of pieces matters: the filters must follow the base WHERE before the UNION
            // ALL, and ORDER BY 1 sorts the whole union by its first column, seq.
            sql = sql + fromCamposCondicao + fromJoinManualBeltaroPromo + " ORDER BY 1 ";

            // The anonymous object supplies every named parameter any branch might use; its
            // property names must match the :Name placeholders. Quantidade and ValorUnitario take
            // their names from the last member of the null-conditional access, and they are null
            // when Peca is null.
            return DbContext.ObterLista<BeltaroPromoMessageItemAdd>(sql, new { dados.Empresa,
                                                                             dados.Revenda,
                                                                             dados.Contato,
                                                                             dados.TipoServicoOS,
                                                                             dados.NroSolicitacao,
                                                                             dados.NroOs,
                                                                             CodigoItem = dados.Peca?.CodigoItem,
                                                                             dados.Peca?.Quantidade,
                                                                             dados.Peca?.ValorUnitario,
                                                                             dados.CodigoOrigem,
                                                                             dados.OrdemSel,
                                                                             dados.ItemSel,
                                                                             dados.NroLancamentoSol,
                                                                             dados.NroLancamentoOs,
                                                                             dados.MapVersion,
                                                                             dados.Ordem} , transaction);
        }

        /// <summary>
        /// Service-request query, keyed by company, dealer and contact from CAC_CONTATO. A stored
        /// promotion row in NORVINO_PROMO_PECA supplies seq and quantity when one matches the
        /// request line; otherwise seq is 88888 and the request quantity is used. The price falls
        /// back from the requested unit value to the item's current public price.
        /// </summary>
        private string MontaSqlPecaAutoshopOrigem27()
        {
            #region SQL
            // OS and OPS are the aliases that the filters added for origins 27 and 28 rely on;
            // renaming them would break those clauses.
            return  @"  SELECT COALESCE(LPP.SEQUENCIA, 88888) seq,
                               COALESCE(LPP.QUANTIDADE, OPS.QUANTIDADE) magnitude,
                               " + string.Format(CamposPecaSql, "COALESCE(OPS.VAL_UNITARIO, PIE.PRECO_PUBLICO_ATUAL)") + @"
                               CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                   THEN 'TRUE'
                                   ELSE 'FALSE'
                               END AS DISCOUNTABLE
                          FROM CAC_CONTATO CC
                         INNER JOIN OFI_PECA_SOLICITADA OPS ON (OPS.EMPRESA = CC.EMPRESA AND OPS.REVENDA = CC.REVENDA AND OPS.CONTATO = CC.CONTATO)
                         INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = OPS.EMPRESA and OS.REVENDA = OPS.REVENDA and OS.CONTATO = OPS.CONTATO and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                         INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                         INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = PIE.EMPRESA)
                         INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                         INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                          LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = OPS.EMPRESA AND LPP.REVENDA = OPS.REVENDA AND LPP.CONTATO = OPS.CONTATO AND LPP.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE AND LPP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)
                          LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
                                             PIF.EMPRESA,
                                             PIF.ITEM_ESTOQUE
                                        FROM PEC_ITEM_FORNECEDOR PIF
                                        GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
                                     ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          WHERE CC.EMPRESA = :Empresa
                            AND CC.REVENDA = :Revenda
                            AND CC.CONTATO = :Contato ";
            #endregion
        }

        /// <summary>
        /// Service-order query: reads OFI_PECA_OS lines for the company, dealer and contact,
        /// leaving out lines whose SITUACAO is B, D or T. Promotion rows match by order number and
        /// launch number, and the price falls back from the order's unit value to the current
        /// public price.
        /// </summary>
        private string MontaSqlPecaAutoshopOrigem28()
        {
            #region SQL
            // Same column layout as the other builders (seq, magnitude, shared columns,
            // DISCOUNTABLE), so its rows map to the same item type.
            return  @"  SELECT COALESCE(LPP.SEQUENCIA, 88888) seq,
                               COALESCE(LPP.QUANTIDADE, OPO.QUANTIDADE) magnitude,
                               " + string.Format(CamposPecaSql, "COALESCE(OPO.VAL_UNITARIO, PIE.PRECO_PUBLICO_ATUAL)") + @"
                               CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                   THEN 'TRUE'
                                   ELSE 'FALSE'
                               END AS DISCOUNTABLE
                          FROM OFI_PECA_OS OPO
                         INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = OPO.EMPRESA and OS.REVENDA = OPO.REVENDA and OS.CONTATO = OPO.CONTATO and OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO)
                         INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                         INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = PIE.EMPRESA)
                         INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                         INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                          LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = OPO.EMPRESA AND LPP.REVENDA = OPO.REVENDA AND LPP.NRO_OS = OPO.NRO_OS AND LPP.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE AND LPP.NRO_LANCAMENTO_OS = OPO.NRO_LANCAMENTO)
                          LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
                                             PIF.EMPRESA,
                                             PIF.ITEM_ESTOQUE
                                        FROM PEC_ITEM_FORNECEDOR PIF
                                        GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
                                     ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          WHERE OPO.EMPRESA = :Empresa
                            AND OPO.REVENDA = :Revenda
                            AND OPO.CONTATO = :Contato
                            AND OPO.SITUACAO NOT IN ('B','D', 'T') ";
            #endregion
        }

        /// <summary>
        /// Part-selection query for origin 7: reads PEC_PECA_SELECAO rows for one selection order
        /// and origin, and leaves out the item equal to :ItemSel.
        /// </summary>
        private string MontaSqlPecaAutoshopOrigem7()
        {
            #region SQL
            // Here a promotion row matches on the selection order, origin and item sequence, so a
            // stored SEQUENCIA equal to the selection item number links the two.
            return  @"  SELECT COALESCE(LPP.SEQUENCIA, 88888) seq,
                               COALESCE(LPP.QUANTIDADE, PPS.QUANTIDADE) magnitude,
                               " + string.Format(CamposPecaSql, "COALESCE(PPS.VALOR_UNITARIO, PIE.PRECO_PUBLICO_ATUAL)") + @"
                               CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                   THEN 'TRUE'
                                   ELSE 'FALSE'
                               END AS DISCOUNTABLE
                          FROM PEC_PECA_SELECAO PPS
                         INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPS.EMPRESA AND PIE.ITEM_ESTOQUE = PPS.ITEM_ESTOQUE)
                         INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = PIE.EMPRESA)
                         INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                         INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                          LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = PPS.EMPRESA AND LPP.REVENDA = PPS.REVENDA AND LPP.ORDEM_SEL = PPS.ORDEM AND LPP.ORIGEM = PPS.ORIGEM AND LPP.ITEM_ESTOQUE = PPS.ITEM_ESTOQUE AND LPP.SEQUENCIA = PPS.ITEM)
                          LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
                                             PIF.EMPRESA,
                                             PIF.ITEM_ESTOQUE
                                        FROM PEC_ITEM_FORNECEDOR PIF
                                        GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
                                     ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          WHERE PPS.EMPRESA = :Empresa
                            AND PPS.REVENDA = :Revenda
                            AND PPS.ORIGEM = :CodigoOrigem 
                            AND PPS.ORDEM = :OrdemSel 
                            AND PPS.ITEM != :ItemSel ";
            #endregion
        }

        /// <summary>
        /// Counter-sale query: reads PEC_PECA_BALCAO rows whose attendant equals the request
        /// contact. Promotion rows match by contact, order and item, and the price falls back from
        /// the sale's unit value to the current public price.
        /// </summary>
        private string MontaSqlPecaDefault()
        {
            #region SQL
            // PPB is the alias that the Ordem filter on the sales branch relies on.
            return  @"  SELECT COALESCE(LPP.SEQUENCIA, 88888) seq,
                               COALESCE(LPP.QUANTIDADE, PPB.QUANTIDADE) magnitude,
                               " + string.Format(CamposPecaSql, "COALESCE(PPB.VAL_UNITARIO, PIE.PRECO_PUBLICO_ATUAL)") + @"
                               CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                   THEN 'TRUE'
                                   ELSE 'FALSE'
                               END AS DISCOUNTABLE
                          FROM PEC_PECA_BALCAO PPB
                         INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                         INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = PIE.EMPRESA)
                         INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
                         INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                          LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = PPB.EMPRESA AND LPP.REVENDA = PPB.REVENDA AND LPP.CONTATO = PPB.ATENDE_BALCAO AND LPP.ORDEM = PPB.ORDEM AND LPP.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                          LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
                                             PIF.EMPRESA,
                                             PIF.ITEM_ESTOQUE
                                        FROM PEC_ITEM_FORNECEDOR PIF
                                        GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
                                     ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          WHERE PPB.EMPRESA = :Empresa
                            AND PPB.REVENDA = :Revenda
                            AND PPB.ATENDE_BALCAO = :Contato ";
            #endregion
        }

        /// <summary>
        /// Invoiced-movement query: joins invoice items to their header and transaction type and
        /// keeps only rows that match the fixed TIPO, STATUS and SUBTIPO_TRANSACAO codes in its
        /// WHERE. The price falls back from the four-decimal item unit value to the current public
        /// price.
        /// </summary>
        private string MontaSqlPeca()
        {
            #region SQL
            // Promotion rows match on the header's contact and the item's order, so one customer's
            // stored promotion data lines up with their invoiced items.
            return  @"  SELECT COALESCE(LPP.SEQUENCIA, 88888) seq,
                               COALESCE(LPP.QUANTIDADE, FMI.QUANTIDADE) magnitude,
                               " + string.Format(CamposPecaSql, "COALESCE(FMI.VAL_UNITARIO_ITEM_4CASAS, PIE.PRECO_PUBLICO_ATUAL)") + @"
                               CASE WHEN COALESCE(PIE.ACRESCIMO_DESCONTO, ' ') IN ('D','S')
                                   THEN 'TRUE'
                                   ELSE 'FALSE'
                               END AS DISCOUNTABLE
				              FROM FAT_MOVIMENTO_ITEM FMI
				             INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA
				                                               AND FMI.REVENDA = FMC.REVENDA
				                                               AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
				                                               AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
				                                               AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
				                                               AND FMI.CONTADOR = FMC.CONTADOR) 
				             INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
				             INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
				             INNER JOIN GER_PARAMETRO_BELTARO_PROMO GPLP ON (GPLP.EMPRESA = FMI.EMPRESA)
				             INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA)
				             INNER JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
				              LEFT JOIN (SELECT MAX(PIF.FORNECEDOR) CLIENTE,
				                                PIF.EMPRESA,
				                                PIF.ITEM_ESTOQUE
				                           FROM PEC_ITEM_FORNECEDOR PIF
				                          GROUP BY PIF.EMPRESA, PIF.ITEM_ESTOQUE
				                         ) PIF ON (PIF.EMPRESA = PIE.EMPRESA AND PIF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
				              LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = FMC.EMPRESA AND LPP.REVENDA = FMC.REVENDA AND LPP.CONTATO = FMC.CONTATO AND LPP.ORDEM = FMI.ORDEM AND LPP.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
				             WHERE FMC.EMPRESA = :Empresa
				               AND FMC.REVENDA = :Revenda
				               AND FMC.CONTATO = :Contato
				               AND FTT.TIPO = 'S' 
				               AND FMC.STATUS = 'F'
				               AND FTT.SUBTIPO_TRANSACAO = 'N' ";
            #endregion
        }
    }
}
