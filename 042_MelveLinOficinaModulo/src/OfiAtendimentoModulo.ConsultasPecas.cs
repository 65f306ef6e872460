/*
 * Builds the SQL text for a service visit's requested parts, its excluded parts and a paged parts
 * listing, runs the paged parts and services listings, and derives a service price from its time.
 * Each query builder returns a string whose WHERE clause always filters on :Empresa, :Revenda and
 * :Contato, then appends an optional AND fragment for each positive filter value. The paged
 * methods pass the built SQL and an ordering column to a new SQLPaginacao instance. The services
 * listings then run extra per-item lookups, through DbContext and the mechanic-sharing module
 * member, on the rows already read.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Builds the SQL for the requested parts of one customer visit. Callers must bind Empresa,
        /// Revenda and Contato, plus each optional value whose filter is switched on below.
        /// </summary>
        public string ObterManutencaoAtendimentoPecasQuery(int? kit = null, long? TopmotiveIdCesta = null, int? nroSolicitacao = null)
        {
            // Starts empty, so with no optional filter the query ends after the three mandatory
            // predicates. Each fragment below begins with AND so that it chains onto that WHERE
            // clause. Fragments hold only named placeholders and never the values themselves, so
            // the caller's parameter object decides what is bound.
            string filtroSql = "";

            // A null or zero kit compares as not greater than zero, so the kit filter is added
            // only for a positive value. The same holds for the other optional filters below.
            if (kit > 0)
            {
                // For example, kit = 3 appends this fragment and the caller must then bind a kit
                // value. A kit of null, 0 or -1 adds nothing, and any kit value the caller binds
                // anyway goes unused by the SQL.
                filtroSql += " AND OPS.KIT = :kit ";
            }

            // OCTP is a left join limited to SITUACAO '9', so rows without such a basket row carry
            // a NULL ID_CESTA. When this filter is on, NULL = :TopmotiveIdCesta is never true, so
            // those rows are dropped, which makes the join act as an inner join for that call.
            if (TopmotiveIdCesta > 0)
            {
                // The placeholder uses the same spelling as the C# argument, so a caller binding
                // an object built from that argument's name supplies it directly.
                filtroSql += " AND OCTP.ID_CESTA = :TopmotiveIdCesta ";
            }

            // OST is inner joined on the same four keys as OPS, so filtering OST.NRO_SOLICITACAO
            // gives the same rows as filtering the request number on OPS.
            if (nroSolicitacao > 0)
            {
                filtroSql += " AND OST.NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // The stock formula is wrapped in COALESCE and cast to numeric(15,2), so
            // QuantidadeDisponivelEstoque is never NULL and always has two decimals, even when the
            // formula finds no stock rows.
            string FormulaDisponivel = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelOficina + " , 0 ) as numeric (15,2) ) ";

            // ValDesconto leaves out the promotional part held in NORVINO_PROMO_PECA, which is
            // returned on its own as ValDescontoBeltaroPromo. For example, 30.00 total discount
            // with 10.00 promo gives ValDesconto 20.00. With no discount on the request line,
            // ValDesconto is 0 whatever the promo holds.
            return $@"SELECT OPS.EMPRESA Empresa
	                           ,OPS.REVENDA Revenda
	                           ,OPS.CONTATO Contato
	                           ,OPS.NRO_SOLICITACAO NroSolicitacao
	                           ,OPS.NRO_LANCAMENTO NroLancamento
	                           ,OPS.KIT Kit
	                           ,OPS.QUANTIDADE Quantidade
                               ,OPS.QTD_ALOCADA QtdAlocada
                               ,OPS.ITEM_ESTOQUE ItemEstoque
	                           ,PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
	                           ,coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) Descricao
	                           ,OPS.VAL_UNITARIO ValUnitario
                               ,CASE WHEN COALESCE(OPS.VAL_DESCONTO,0) > 0
                                THEN
                                    (OPS.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0))
                                ELSE
                                    0 
                                END ValDesconto
	                           ,COALESCE(LPP.VAL_DESCONTO,0) ValDescontoBeltaroPromo
	                           ,coalesce(opo.ValDescontoFranquia,0) as ValDescontoFranquia
	                           ,OCTP.ID_CESTA IdCesta
                               ,OPS.MECANICO Mecanico
                               ,OM.NOME DesMecanico
	                           ,coalesce(opo.ValDescontoIrrf,0) as ValDescontoIrrf
	                           ,coalesce(opo.ValPcc,0) as ValPcc
	                           ,coalesce(opo.ValIpi,0) as ValIpi
	                           ,coalesce(opo.ValIcmsComoDesconto,0) as ValIcmsComoDesconto
	                           ,coalesce(opo.ValFcpSt,0) as ValFcpSt
	                           ,coalesce(opo.ValIcmsRetido,0) as ValIcmsRetido
	                           ,PIE.UTILIZACAO_ITEM UtilizacaoItem
	                           ,OPS.APROVACAO
                               ,GA.APROVADO
                               ,case when OPS.APROVACAO > 0
                                   then case when GA.APROVADO = 'N'
                                           then 'Item não autorizado'
                                           else case when GA.APROVADO = 'S'
                                                   then 'Item com desconto aprovado'
                                                   else 'Item que necessita de aprovação para continuar atendimento'
                                                end
                                        end
                                   else ''
                                end ObservacaoAprovacao
                               ,FP.ID TordavoIdProduto
                               ,{FormulaDisponivel} QuantidadeDisponivelEstoque
                               ,GM.NOME_MARCA NomeMarca
                               ,PIE.UNIDADE_MEDIDA UnidadeMedida
                               ,OPP.STATUS_PROVIDENCIA StatusProvidencia
                      FROM OFI_PECA_SOLICITADA OPS
                      LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA 
                                                     AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = OPS.EMPRESA AND PIR.REVENDA = OPS.REVENDA 
                                                     AND PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN GER_APROVACAO GA on (GA.EMPRESA = OPS.EMPRESA and GA.REVENDA = OPS.REVENDA and GA.APROVACAO = OPS.APROVACAO)
                      LEFT JOIN  GER_MARCA GM ON (GM.MARCA = PIE.MARCA)
                     INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA 
                                                    AND OST.REVENDA = OPS.REVENDA 
                                                    AND OST.CONTATO = OPS.CONTATO 
                                                    AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                      LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA
                                                               AND OCTP.REVENDA = OPS.REVENDA
                                                               AND OCTP.CONTATO = OPS.CONTATO
                                                               AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                                               AND OCTP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO
                                                               AND OCTP.SITUACAO = '9')
                      LEFT JOIN OFI_MECANICO OM ON (OPS.EMPRESA = OM.EMPRESA 
                                                AND OPS.REVENDA = OM.REVENDA 
                                                AND OPS.MECANICO = OM.MECANICO)
                      LEFT JOIN (
                      select PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                   SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,
                                   SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                   SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,
                                   SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                   SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido
                              FROM OFI_PECA_OS PECAOS
                             WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                             GROUP BY PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE
                                ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = OPS.EMPRESA AND LPP.REVENDA = OPS.REVENDA AND LPP.CONTATO = OPS.CONTATO AND LPP.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE AND LPP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)
                      LEFT JOIN FRA_ITEM_ESTOQUE FIE ON ( PIE.EMPRESA = FIE.EMPRESA AND PIE.ITEM_ESTOQUE = FIE.ITEM_ESTOQUE)
                      LEFT JOIN FRA_PRODUTO FP ON (FIE.ID_FRA_PRODUTO = FP.ID_FRA_PRODUTO)
                      LEFT JOIN OFI_PECA_PENDENTE OPP ON (OPP.EMPRESA = OPS.EMPRESA and OPP.REVENDA = OPS.REVENDA and OPP.CONTATO = OPS.CONTATO and OPP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and OPP.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)
                          WHERE OPS.EMPRESA = :Empresa 
                            AND OPS.REVENDA = :Revenda 
                            AND OPS.CONTATO = :Contato 
                            {filtroSql} ";
        }

        /// <summary>
        /// Same listing as the parts query, but read from OFI_PECA_SOLICITADA_EXCL. It has no kit,
        /// basket, mechanic, approval or stock columns, and the only optional filter is the request
        /// number. Descricao always comes from the stock item here, never from the request line.
        /// </summary>
        public static string ObterManutencaoAtendimentoPecasRejeitadasQuery(int? nroSolicitacao = null)
        {
            // Unlike the other two builders, this one is static and reads no instance state, so it
            // can be built without a module instance. Only the request number can narrow it beyond
            // the three mandatory keys.
            string filtroSql = "";
            
            if (nroSolicitacao > 0)
            {
                // With nroSolicitacao null or not positive, every excluded line of the contact
                // across all of its requests is returned.
                filtroSql += " AND OST.NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // The opo subquery sums tax and discount values per company, dealer, contact, request
            // and stock item, counting only OS lines where QUANTIDADE exceeds the returned
            // quantity. Since it joins on stock item and not on launch number, an excluded line
            // still shows the totals of the same item's remaining OS lines in that request. Two
            // lines of one item both show the same sums.
            return $@"SELECT OPS.EMPRESA Empresa
	                           ,OPS.REVENDA Revenda
	                           ,OPS.CONTATO Contato
	                           ,OPS.NRO_SOLICITACAO NroSolicitacao
	                           ,OPS.NRO_LANCAMENTO NroLancamento
	                           ,OPS.QUANTIDADE Quantidade
                               ,OPS.ITEM_ESTOQUE ItemEstoque
	                           ,PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
	                           ,PIE.DES_ITEM_ESTOQUE Descricao
	                           ,OPS.VAL_UNITARIO ValUnitario
                               ,CASE WHEN COALESCE(OPS.VAL_DESCONTO,0) > 0
                                THEN
                                    (OPS.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0))
                                ELSE
                                    0 
                                END ValDesconto
	                           ,COALESCE(LPP.VAL_DESCONTO,0) ValDescontoBeltaroPromo
	                           ,coalesce(opo.ValDescontoFranquia,0) as ValDescontoFranquia
	                           ,OCTP.ID_CESTA IdCesta
                               ,coalesce(opo.ValDescontoIrrf,0) as ValDescontoIrrf
	                           ,coalesce(opo.ValPcc,0) as ValPcc
	                           ,coalesce(opo.ValIpi,0) as ValIpi
	                           ,coalesce(opo.ValIcmsComoDesconto,0) as ValIcmsComoDesconto
	                           ,coalesce(opo.ValFcpSt,0) as ValFcpSt
	                           ,coalesce(opo.ValIcmsRetido,0) as ValIcmsRetido
	                           ,PIE.UTILIZACAO_ITEM UtilizacaoItem
	                           ,FP.ID TordavoIdProduto
                               ,GM.NOME_MARCA NomeMarca
                               ,PIE.UNIDADE_MEDIDA UnidadeMedida
                      FROM OFI_PECA_SOLICITADA_EXCL OPS
                      LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA 
                                                     AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = OPS.EMPRESA AND PIR.REVENDA = OPS.REVENDA 
                                                     AND PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN  GER_MARCA GM ON (GM.MARCA = PIE.MARCA)
                     INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA 
                                                    AND OST.REVENDA = OPS.REVENDA 
                                                    AND OST.CONTATO = OPS.CONTATO 
                                                    AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                      LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA
                                                               AND OCTP.REVENDA = OPS.REVENDA
                                                               AND OCTP.CONTATO = OPS.CONTATO
                                                               AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                                               AND OCTP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO
                                                               AND OCTP.SITUACAO = '9')
                      LEFT JOIN (
                      select PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                   SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,
                                   SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                   SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,
                                   SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                   SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido
                              FROM OFI_PECA_OS PECAOS
                             WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                             GROUP BY PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE
                                ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = OPS.EMPRESA AND LPP.REVENDA = OPS.REVENDA AND LPP.CONTATO = OPS.CONTATO AND LPP.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE AND LPP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)
                      LEFT JOIN FRA_ITEM_ESTOQUE FIE ON
	                    PIE.EMPRESA = FIE.EMPRESA AND
	                    PIE.ITEM_ESTOQUE = FIE.ITEM_ESTOQUE
                      LEFT JOIN FRA_PRODUTO FP ON
		                    FIE.ID_FRA_PRODUTO = FP.ID_FRA_PRODUTO
                          WHERE OPS.EMPRESA = :Empresa 
                            AND OPS.REVENDA = :Revenda 
                            AND OPS.CONTATO = :Contato 
                            {filtroSql} ";
        }

        /// <summary>
        /// The SQL passed to the pager has no ORDER BY. Ordering comes from the column name given
        /// to SQLPaginationExecute.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemAutoshop> ObterManutencaoAtendimentoPecasPaginada(SQLPaginacaoRequest<OficinaPecasFiltro, DadosAdicionaisOficinaPecas> request, DbTransaction Transaction = null)
        {
            // Reads the kit, basket and request-number filters from DadosAdicionais, so a request
            // with a null DadosAdicionais throws a NullReferenceException here, before any SQL
            // runs.
            var sql = ObterManutencaoAtendimentoPecasQueryPaginada(request.DadosAdicionais.Kit, request.DadosAdicionais.TopmotiveIdCesta, request.DadosAdicionais.NroSolicitacao);
            // A new pager instance is created for each call and receives the request, the built
            // SQL and OPS.NRO_SOLICITACAO as the column to order by. It returns the page of typed
            // items, so all lines of one request stay together across pages.
            return new SQLPaginacao().SQLPaginationExecute<OficinaPecasFiltro, DadosAdicionaisOficinaPecas, ManutencaoAtendimentoPecasItemAutoshop>(request, sql, true, "OPS.NRO_SOLICITACAO", false);
        }

        /// <summary>
        /// Paged version of the parts query. PEC_ITEM_REVENDA, PEC_ITEM_ESTOQUE and GER_MARCA are
        /// inner joins here, so a requested part with no stock, dealer or brand row does not appear
        /// in pages, although it does appear in the unpaged listing. The paged version also leaves
        /// out approval, mechanic-free extras, unit and pending status columns.
        /// </summary>
        public string ObterManutencaoAtendimentoPecasQueryPaginada(int? kit = null, long? TopmotiveIdCesta = null, int? nroSolicitacao = null)
        {
            // Builds the same optional fragments as the unpaged parts query, with the same rule
            // that only positive values add a filter.
            string filtroSql = "";

            if (kit > 0)
            {
                // The parameter name differs in case from the unpaged query, so the request object
                // must supply a member that matches this name as bound by the pager.
                filtroSql += " AND OPS.KIT = :Kit ";
            }

            // As in the unpaged query, a positive basket id keeps only lines that have a
            // situation-'9' basket row with that id. Lines without one are removed from every
            // page, not just from the current page.
            if (TopmotiveIdCesta > 0)
            {
                filtroSql += " AND OCTP.ID_CESTA = :TopmotiveIdCesta ";
            }

            // This matches on OST, which is inner joined on the same keys as OPS, so the page
            // holds only lines of that one request.
            if (nroSolicitacao > 0)
            {
                filtroSql += " AND OST.NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // Uses the same stock formula and the same numeric(15,2) cast as the unpaged query, so
            // QuantidadeDisponivelEstoque has the same scale in both listings.
            string FormulaDisponivel = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelOficina + " , 0 ) as numeric (15,2) ) ";


            // The plain JOINs are inner joins. For example, a part whose PIE.MARCA is NULL matches
            // no GER_MARCA row and is left out, and so is a part lacking a PEC_ITEM_REVENDA row
            // for this dealer. ValDesconto still subtracts the promo part only when the line has a
            // positive discount, and the opo sums are per stock item, as in the unpaged query.
            return $@"SELECT OPS.EMPRESA Empresa
	                           ,OPS.REVENDA Revenda
	                           ,OPS.CONTATO Contato
	                           ,OPS.NRO_SOLICITACAO NroSolicitacao
	                           ,OPS.NRO_LANCAMENTO NroLancamento
	                           ,OPS.KIT Kit
	                           ,OPS.QUANTIDADE Quantidade
                               ,OPS.ITEM_ESTOQUE ItemEstoque
	                           ,PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
	                           ,coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) Descricao
	                           ,OPS.VAL_UNITARIO ValUnitario
                               ,CASE WHEN COALESCE(OPS.VAL_DESCONTO,0) > 0
                                THEN
                                    (OPS.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0))
                                ELSE
                                    0 
                                END ValDesconto
	                           ,COALESCE(LPP.VAL_DESCONTO,0) ValDescontoBeltaroPromo
	                           ,coalesce(opo.ValDescontoFranquia,0) as ValDescontoFranquia
	                           ,OCTP.ID_CESTA IdCesta
                               ,OPS.MECANICO Mecanico
                               ,OM.NOME DesMecanico
	                           ,coalesce(opo.ValDescontoIrrf,0) as ValDescontoIrrf
	                           ,coalesce(opo.ValPcc,0) as ValPcc
	                           ,coalesce(opo.ValIpi,0) as ValIpi
	                           ,coalesce(opo.ValIcmsComoDesconto,0) as ValIcmsComoDesconto
	                           ,coalesce(opo.ValFcpSt,0) as ValFcpSt
	                           ,coalesce(opo.ValIcmsRetido,0) as ValIcmsRetido
                               ,{FormulaDisponivel} QuantidadeDisponivelEstoque
                               ,GM.NOME_MARCA NomeMarca
                           FROM OFI_PECA_SOLICITADA OPS
                                JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = OPS.EMPRESA AND PIR.REVENDA = OPS.REVENDA AND PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                JOIN GER_MARCA GM ON (GM.MARCA = PIE.MARCA)
                     INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA 
                                                    AND OST.REVENDA = OPS.REVENDA 
                                                    AND OST.CONTATO = OPS.CONTATO 
                                                    AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                      LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA
                                                               AND OCTP.REVENDA = OPS.REVENDA
                                                               AND OCTP.CONTATO = OPS.CONTATO
                                                               AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                                               AND OCTP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO
                                                               AND OCTP.SITUACAO = '9')
                      LEFT JOIN OFI_MECANICO OM ON (OPS.EMPRESA = OM.EMPRESA 
                                                AND OPS.REVENDA = OM.REVENDA 
                                                AND OPS.MECANICO = OM.MECANICO)
                      LEFT JOIN (
                      select PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
                                   SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                   SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,
                                   SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                   SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,
                                   SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                   SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido
                              FROM OFI_PECA_OS PECAOS
                             WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                             GROUP BY PECAOS.EMPRESA,
                                   PECAOS.REVENDA,
                                   PECAOS.CONTATO,
                                   PECAOS.NRO_SOLICITACAO,
                                   PECAOS.ITEM_ESTOQUE
                      ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                      LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = OPS.EMPRESA AND LPP.REVENDA = OPS.REVENDA AND LPP.CONTATO = OPS.CONTATO AND LPP.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE AND LPP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)
                          WHERE OPS.EMPRESA = :Empresa 
                            AND OPS.REVENDA = :Revenda 
                            AND OPS.CONTATO = :Contato 
                            {filtroSql} ";
        }

        /// <summary>
        /// Derives one service price from the other, using the time. With a total, it returns the
        /// unit price: 150.00 over 1.5 gives 100.00. With a unit price, it returns the total: 80.00
        /// for 2 gives 160.00. Exactly one of the two values must be positive.
        /// </summary>
        public decimal CalculaValoresServico(CalculaValoresServicoRequest request)
        {
            // Blocks a zero time before the division below, which would otherwise throw a
            // divide-by-zero error for a total.
            if (request.Tempo == 0)
            {
                // Tempo is used directly as a decimal divisor and multiplier, so this is the only
                // guard between a zero time and the division for a total.
                throw new BeltaroException($"O tempo informado não é válido");
            }

            // When both values are positive, the caller's intent is unclear, so the call is
            // refused instead of one value being preferred.
            if (request.ValTotal > 0 && request.ValUnitario > 0)
            {
                // Only strictly positive values count here. For example, a total of 150.00 with a
                // unit price of 0 passes this check and takes the total branch below.
                throw new BeltaroException($"Ambos os valores preenchidos. Para realizar o cálculo informe apenas um valor.");
            }

            // A null ValTotal compares as not greater than zero, so this branch runs only for a
            // positive total.
            if (request.ValTotal != null && request.ValTotal > 0)
            {
                // Decimal division is not rounded here: 100.00 over 3 gives
                // 33.333333333333333333333333333. Any rounding to currency is left to the caller.
                return request.ValTotal.Value / request.Tempo;
            }

            // Reached only when the total is null or not positive, so the unit branch never runs
            // alongside a positive total.
            if (request.ValUnitario != null && request.ValUnitario > 0)
            {
                // Decimal multiplication keeps the combined scale: 45.50 for a time of 1.5 gives
                // 68.250, with no rounding applied.
                return request.Tempo * request.ValUnitario.Value;
            }

            // Reached when neither value is positive, so zero or negative amounts are rejected the
            // same way as nulls.
            throw new BeltaroException($"Ambos os valores são nulos.");

        }

        /// <summary>
        /// Lists the services of a visit in launch order. It then fills each item's applied
        /// promotional benefit with one extra call per item, inside the same transaction when one
        /// is given.
        /// </summary>
        public IList<ManutencaoAtendimentoServicosItem> ObterManutencaoAtendimentoServicos(int empresa, int revenda, long contato, int? kit = null, bool filtraKit = true, IDbTransaction Transaction = null, long? TopmotiveIdCesta = null, bool FiltraCesta = true, int? nroSolicitacao = null)
        {
            // ORDER BY is appended here and not in the shared query, so that the pager can add its
            // own ordering to the same SQL.
            string sqlFil = ObterManutencaoAtendimentoServicosQuery(kit, filtraKit, TopmotiveIdCesta, FiltraCesta, nroSolicitacao) + $@" ORDER BY OSS.NRO_LANCAMENTO ";


            // The anonymous object's member names must match the parameter names used in the
            // shared query's SQL.
            var lista = DbContext.ObterLista<ManutencaoAtendimentoServicosItem>(sqlFil, new { empresa, revenda, contato, kit, TopmotiveIdCesta, nroSolicitacao }, transaction: Transaction);

            // This makes one extra lookup per service after the list query, so a visit with 20
            // services makes 21 database calls in all. The caller's transaction is passed along so
            // that these lookups run inside it together with the list query.
            lista.ForEach(x => CarregaBeneficioBeltaroPromoAplicado(x, Transaction));
            return lista;
        }

        /// <summary>
        /// The paged service listing always applies the kit and basket filter switches, unlike the
        /// unpaged listing where callers can turn them off.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem> AtendimentoAutoShopObterServicosPaginado(SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request, DbTransaction Transaction = null)
        {
            // Both filter switches are passed as true, so the optional kit, basket and
            // request-number values in DadosAdicionais narrow the page whenever they are positive.
            // No ORDER BY is appended here, and the pager adds its own ordering.
            var sqlFil = ObterManutencaoAtendimentoServicosQuery(request.DadosAdicionais.Kit, true, request.DadosAdicionais.TopmotiveIdCesta, true, request.DadosAdicionais.NroSolicitacao);
            // Orders by OSS.NRO_LANCAMENTO, the same column the unpaged listing sorts on, so paged
            // and unpaged results list services in the same launch order.
            var result = new SQLPaginacao().SQLPaginationExecute<OficinaServicosFiltro, DadosAdicionaisOficinaServicos, ManutencaoAtendimentoServicosItem>(request, sqlFil, true, "OSS.NRO_LANCAMENTO", false);

            // Mechanics are loaded only for the current page's records, after paging, so the extra
            // lookups stay bounded by the page size.
            ofiRateioServicoMecanicoModulo.CarregarMecanicosAtendimento(result.Registros);
            // Runs after the mechanics are loaded, with one benefit lookup per record on the
            // current page, joined to the caller's transaction when one is given. An empty page
            // makes no lookups.
            result.Registros.ForEach(x => CarregaBeneficioBeltaroPromoAplicado(x, Transaction));
            return result;
        }
    }
}
