/*
 * Builds one of two FROM-clause texts for the visit search without touching the database; the
 * caller puts its own SELECT in front and appends any further filters before running it. Both
 * variants share the same base joins, starting from OFI_ATENDIMENTO and going through contact,
 * customer, salesperson, contact form, service orders, quotes and model. The phone variant then
 * adds per-contact totals, computed in nested derived tables, which the SELECT list reads through
 * the aliases PPB, OPS, OSS, FMI and FMS. Unlike the plain variant, the phone text ends after its
 * last join with no WHERE. Neither :Empresa nor :Revenda appears in it, so any filter the caller
 * adds must open its own WHERE.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.IO.Compression;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        #region metodos privados

        /// <summary>
        /// Returns only the FROM/WHERE part of the visit search. The caller supplies the SELECT
        /// list, and the aliases used here (OA, CC, FC, FV, CFC, OOS, OO, VM, and for the phone
        /// variant PPB, OPS, OSS, FMI, FMS) are the names that list must use. The default (false)
        /// returns At. Passing true returns Tele, which adds per-visit part and service totals and
        /// costs.
        /// </summary>
        private string RetornarFromConsultaProcurarAtendimento(bool teleatendimento = false)
        {
            // Plain search variant. Contact, customer and salesperson are inner joins, so a visit
            // missing any of them is not returned. The contact form, service orders, quotes and
            // model are left joins. OOS and OO are not aggregated, so a visit with several service
            // orders, or several quotes that have a matching OFI_SOLICITACAO, appears once per
            // combination. OO keeps only quotes with at least one such request in the same
            // EMPRESA/REVENDA. The string ends with the WHERE on :Empresa and :Revenda, so the
            // caller must bind both. Any further filters must start with " AND", and each piece
            // needs its leading space.
            string At = " FROM OFI_ATENDIMENTO OA" +
                   " INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA " +
                                             " AND CC.REVENDA = OA.REVENDA "+
                                             " AND CC.CONTATO = OA.CONTATO)" +
                   " INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE "+
                   " INNER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = OA.EMPRESA " +
                                              " AND FV.REVENDA = OA.REVENDA " +
                                              " AND FV.VENDEDOR = OA.VENDEDOR)" +
                   " LEFT JOIN CAC_FORMA_CONTATO CFC ON (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)" +
                   " LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA " +
                                                   " AND OOS.REVENDA = OA.REVENDA " +
                                                   " AND OOS.CONTATO = OA.CONTATO)" +
                   " LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA " +
                                              " AND OA.REVENDA = OO.REVENDA " +
                                              " AND OA.CONTATO = OO.CONTATO" +
							                   " AND EXISTS (SELECT 1 FROM OFI_SOLICITACAO OS " +
							                                            " WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO" +
							                                            " AND OS.EMPRESA = OA.EMPRESA" +
							                                            " AND OS.REVENDA = OA.REVENDA))" +
                   " LEFT JOIN VEI_MODELO VM ON (OA.EMPRESA = VM.EMPRESA " +
                                           " AND OA.MODELO = VM.MODELO) " +
                        " WHERE OA.EMPRESA = :Empresa " +
                          " AND OA.REVENDA = :Revenda ";

            // Phone variant: it has the same joins as At, then five left-joined derived tables,
            // each grouped to one row per EMPRESA, REVENDA and contact. PPB holds counter parts,
            // OPS requested parts, OSS requested services, and FMI and FMS invoiced items and
            // services. FMI and FMS count only invoices with FMC.STATUS 'F' and FTT.TIPO 'S'. Part
            // cost follows TP.OPCAO_CUSTO: 'M' uses average cost, 'U' tries last purchase first,
            // and 'R' tries repurchase first; each falls back to the sale value. Average cost is
            // VAL_ESTOQUE / QTD_CONTABIL when both are above zero, so 1000 / 50 gives 20 and
            // quantity 3 costs 60.
            string Tele = " FROM OFI_ATENDIMENTO OA"+
                          " INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = OA.EMPRESA"+
                                                    " AND CC.REVENDA = OA.REVENDA"+
                                                    " AND CC.CONTATO = OA.CONTATO)" +
                          " INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)" +
                          " INNER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = OA.EMPRESA"+
                                                     " AND FV.REVENDA = OA.REVENDA"+
                                                     " AND FV.VENDEDOR = OA.VENDEDOR)" +
                          " LEFT JOIN CAC_FORMA_CONTATO CFC ON (CFC.EMPRESA = CC.EMPRESA and CFC.FORMA_CONTATO = CC.FORMA_CONTATO)" +
                           " LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OA.EMPRESA"+
                                                           " AND OOS.REVENDA = OA.REVENDA"+
                                                           " AND OOS.CONTATO = OA.CONTATO)" +
                           " LEFT JOIN OFI_ORCAMENTO OO ON (OA.EMPRESA = OO.EMPRESA"+
                                                      " AND OA.REVENDA = OO.REVENDA"+
                                                      " AND OA.CONTATO = OO.CONTATO"+
                                                      " AND EXISTS (SELECT 1"+
                                                                    " FROM OFI_SOLICITACAO OS"+
                                                                   " WHERE OS.NRO_ORCAMENTO = OO.NRO_ORCAMENTO"+
                                                                     " AND OS.EMPRESA = OA.EMPRESA"+
                                                                     " AND OS.REVENDA = OA.REVENDA))" +
                   " LEFT JOIN VEI_MODELO VM ON (OA.EMPRESA = VM.EMPRESA " +
                                           " AND OA.MODELO = VM.MODELO) " +
                            " left join (" +
            "SELECT PPB.EMPRESA," +
            "       PPB.REVENDA," +
            "       PPB.ATENDE_BALCAO," +
            "       SUM(COALESCE(PPB.VAL_TOTAL,0))" +
            "     + SUM(COALESCE(PPB.VAL_IPI,0))" +
            "     - SUM((COALESCE(PPB.VAL_PIS_ST,0))" +
            "         + (COALESCE(PPB.VAL_COFINS_ST,0))" +
            "         + (COALESCE(PPB.VAL_CSLL,0))" +
            "       ) -- valPCC \n" +
            "     - SUM(COALESCE(PPB.VAL_RETENCAO_PIS,0)" +
            "         + COALESCE(PPB.VAL_RETENCAO_COFINS,0)" +
            "       )" +
            "     - SUM(COALESCE(PPB.VAL_DESCONTO_IRRF,0))" +
            "     + case when (SELECT COUNT(0) FROM PEC_PECA_BALCAO WHERE EMPRESA = PPB.EMPRESA AND REVENDA = PPB.REVENDA AND ATENDE_BALCAO = PPB.ATENDE_BALCAO AND SOMA_ICMS_RETIDO = 'S') > 0" +
            "            then SUM(COALESCE(PPB.VALOR_ICMS_RETIDO,0) + COALESCE(PPB.VAL_FCP_ST,0))" +
            "            else 0" +
            "         end ValorTotalPeca, -- sql total de peças balcão, regra retirada do RetornaValorRentabilidadeETotal (AtendimentoBalcaoModulo), não considera valores de NF de devolução.\n" +
            "       SUM(case when TP.OPCAO_CUSTO = 'M'" +
            "                   then case when COALESCE(CM.CustoMedio,0) > 0" +
            "                                then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)" +
            "                                else PPB.VAL_TOTAL" +
            "                        end" +
            "                when TP.OPCAO_CUSTO = 'U'" +
            "                   then case when COALESCE(CM.CustoUltimaCompra,0) > 0" +
            "                               then COALESCE(CM.CustoUltimaCompra * PPB.QUANTIDADE,0)" +
            "                               else case when COALESCE(CM.CustoMedio,0) > 0" +
            "                                            then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)" +
            "                                            else PPB.VAL_TOTAL" +
            "                                    end" +
            "                        end" +
            "                when TP.OPCAO_CUSTO = 'R'" +
            "                   then case when COALESCE(CM.CustoRecompra,0) > 0" +
            "                                then COALESCE(CM.CustoRecompra * PPB.QUANTIDADE,0)" +
            "                                else case when COALESCE(CM.CustoUltimaCompra,0) > 0" +
            "                                             then COALESCE(CM.CustoUltimaCompra * PPB.QUANTIDADE,0)" +
            "                                             else case when COALESCE(CM.CustoMedio,0) > 0" +
            "                                                          then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)" +
            "                                                          else PPB.VAL_TOTAL" +
            "                                                  end" +
            "                                     end" +
            "                        end" +
            "                else PPB.VAL_TOTAL" +
            "           end" +
            "       ) CustoTotalPeca" +
            "  FROM PEC_PECA_BALCAO PPB" +
            " inner join TEL_PARAMETRO TP on (TP.EMPRESA = PPB.EMPRESA and TP.REVENDA = PPB.REVENDA)" +
            " inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE) " +
            " inner join (select PPB.EMPRESA," +
            "                    PPB.REVENDA," +
            "                    PPB.ATENDE_BALCAO," +
            "                    PPB.ORDEM," +
            "                    PPB.ITEM_ESTOQUE," +
            "                    CC.TIPO_TRANSACAO," +
            "                    FTT.VALORIZACAO," +
            "                    FTT.PCT_ACRESC_CUSTO_MED," +
            "                    FTT.APLICA_PCT_ACRESC_CUSTOMED," +
            "                    FTT.TIPO," +
            "                    FTT.PCT_ACRE_CUSMED_PISCOF," +
            "                    FTT.APLICA_ACRESC_CUSTMED_PISCOF," +
            "                    FTT.CALCULA_PIS_COFINS," +
            "                    PIE.CODIGO_TRIBUTACAO_E," +
            "                    GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E," +
            "                    PIE.CODIGO_TRIBUTACAO_S," +
            "                    GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S," +
            "                    PIE.BASE_COFINS," +
            "                    PIR.VAL_ESTOQUE," +
            "                    PIR.QTD_CONTABIL," +
            "                    PIR.CUS_ULT_COMPRA CustoUltimaCompra," +
            "                    PIE.PRECO_CUSTO CustoRecompra," +
            "                    case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end CustoMedio," +
            "                    case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 " +
            "                       then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0" +
            "                               then case when FTT.TIPO = 'S'" +
            "                                       then case when GCTS.OPERACAO_FISCAL = 1" +
            "                                               then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0" +
            "                                                       then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))" +
            "                                                       else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))" +
            "                                                    end" +
            "                                               else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)" +
            "                                            end" +
            "                                       else case when GCTE.OPERACAO_FISCAL = 1" +
            "                                               then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0" +
            "                                                       then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))" +
            "                                                       else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))" +
            "                                                    end" +
            "                                               else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)" +
            "                                           end  " +
            "                                   end" +
            "                              else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)" +
            "                           end" +
            "                      else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end" +
            "                    end CustoMedioComAcrescimo" +
            "               FROM PEC_PECA_BALCAO PPB" +
            "              inner join CAC_CONTATO CC on (CC.EMPRESA = PPB.EMPRESA and CC.REVENDA = PPB.REVENDA and CC.CONTATO = PPB.ATENDE_BALCAO)" +
            "              inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)" +
            "              inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PPB.EMPRESA and PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)" +
            "              inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE) " +
            "               left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)" +
            "               left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)" +
            "          ) CM on (CM.EMPRESA = PPB.EMPRESA and CM.REVENDA = PPB.REVENDA and CM.ATENDE_BALCAO = PPB.ATENDE_BALCAO and CM.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE and CM.ORDEM = PPB.ORDEM)" +
            "       group by PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO" +
            "                                ) PPB on (PPB.EMPRESA = OA.EMPRESA and PPB.REVENDA = OA.REVENDA and PPB.ATENDE_BALCAO = OA.CONTATO)" +
            "                    left join (SELECT OPS.EMPRESA, " +
			"                                      OPS.REVENDA, " +
			"                                      OPS.CONTATO,\n " +
            "                                      SUM((COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0))\n " +
            "                                      - COALESCE(OPS.VAL_DESCONTO,0)\n " +
            "                                      - coalesce(opo.ValDescontoFranquia,0)\n " +
            "                                      + coalesce(opo.ValIpi,0)\n " +
            "                                      + coalesce(opo.ValIcmsRetido,0)\n " +
            "                                      + coalesce(opo.ValFcpSt,0)\n " +
            "                                      - coalesce(opo.ValPcc,0)\n " +
            "                                      - coalesce(opo.ValDescontoIrrf,0)\n " +
			"                                      ) ValorTotalPeca,\n " +
			"                                      SUM(case when TP.OPCAO_CUSTO = 'M'\n " +
			"                                           then case when COALESCE(CM.CustoMedio,0) > 0\n " +
			"                                                   then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)\n " +
			"                                                   else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)\n " +
			"                                                end\n " +
			"                                         when TP.OPCAO_CUSTO = 'U'\n " +
			"                                           then case when COALESCE(CM.CustoUltimaCompra,0) > 0\n " +
			"                                                   then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)\n " +
			"                                                   else case when COALESCE(CM.CustoMedio,0) > 0\n " +
			"                                                           then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)\n " +
			"                                                           else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)\n " +
			"                                                        end\n " +
			"                                                end\n " +
			"                                         when TP.OPCAO_CUSTO = 'R'\n " +
			"                                           then case when COALESCE(CM.CustoRecompra,0) > 0\n " +
			"                                                   then COALESCE(CM.CustoRecompra * OPS.QUANTIDADE,0)\n " +
			"                                                   else case when COALESCE(CM.CustoUltimaCompra,0) > 0\n " +
			"                                                           then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)\n " +
			"                                                           else case when COALESCE(CM.CustoMedio,0) > 0\n " +
			"                                                                   then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)\n " +
			"                                                                   else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)\n " +
			"                                                                end\n " +
			"                                                        end\n " +
			"                                                end\n " +
			"                                         else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)\n " +
			"                                    end) CustoTotalPeca\n " +
			"                               FROM OFI_PECA_SOLICITADA OPS\n " +
			"                               LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)\n " +
			"                              INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA AND OST.REVENDA = OPS.REVENDA AND OST.CONTATO = OPS.CONTATO AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)\n " +
			"                               LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA AND OCTP.REVENDA = OPS.REVENDA AND OCTP.CONTATO = OPS.CONTATO AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND OCTP.SITUACAO = '9')\n " +
			"                               LEFT JOIN OFI_MECANICO OM ON (OPS.EMPRESA = OM.EMPRESA AND OPS.REVENDA = OM.REVENDA AND OPS.MECANICO = OM.MECANICO)\n " +
            "                               LEFT JOIN (select PECAOS.EMPRESA,\n " +
            "                                                 PECAOS.REVENDA,\n " +
            "                                                 PECAOS.CONTATO,\n " +
            "                                                 PECAOS.NRO_SOLICITACAO,\n " +
            "                                                 PECAOS.ITEM_ESTOQUE,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,\n " +
            "                                                 SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,\n " +
            "                                                 SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido\n " +
            "                                            FROM OFI_PECA_OS PECAOS\n " +
            "                                           WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)\n " +
            "                                           GROUP BY PECAOS.EMPRESA,\n " +
            "                                                    PECAOS.REVENDA,\n " +
            "                                                    PECAOS.CONTATO,\n " +
            "                                                    PECAOS.NRO_SOLICITACAO,\n " +
            "                                                    PECAOS.ITEM_ESTOQUE\n " +
            "                                         ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)" +
            "                              inner join TEL_PARAMETRO TP on (TP.EMPRESA = OPS.EMPRESA and TP.REVENDA = OPS.REVENDA)\n " +
            "                              inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) \n " +
            "                              inner join (select OPS.EMPRESA,\n " +
            "                                                 OPS.REVENDA,\n " +
            "                                                 OPS.CONTATO,\n " +
            "                                                 OPS.NRO_SOLICITACAO,\n " +
            "                                                 OPS.NRO_LANCAMENTO,\n " +
            "                                                 OPS.ITEM_ESTOQUE,\n " +
            "                                                 CC.TIPO_TRANSACAO,\n " +
            "                                                 FTT.VALORIZACAO,\n " +
            "                                                   FTT.PCT_ACRESC_CUSTO_MED,\n " +
            "                                                 FTT.APLICA_PCT_ACRESC_CUSTOMED,\n " +
            "                                                 FTT.TIPO,\n " +
            "                                                 FTT.PCT_ACRE_CUSMED_PISCOF,\n " +
            "                                                 FTT.APLICA_ACRESC_CUSTMED_PISCOF,\n " +
            "                                                 FTT.CALCULA_PIS_COFINS,\n " +
            "                                                 PIE.CODIGO_TRIBUTACAO_E,\n " +
            "                                                 GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,\n " +
            "                                                 PIE.CODIGO_TRIBUTACAO_S,\n " +
            "                                                 GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,\n " +
            "                                                 PIE.BASE_COFINS,\n " +
            "                                                 PIR.VAL_ESTOQUE,\n " +
            "                                                 PIR.QTD_CONTABIL,\n " +
            "                                                 PIR.CUS_ULT_COMPRA CustoUltimaCompra,\n " +
            "                                                 PIE.PRECO_CUSTO CustoRecompra,\n " +
            "                                                case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end CustoMedio,\n " +
            "                                                case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 \n " +
            "                                                   then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0\n " +
            "                                                           then case when FTT.TIPO = 'S'\n " +
            "                                                                   then case when GCTS.OPERACAO_FISCAL = 1\n " +
            "                                                                           then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0\n " +
            "                                                                                   then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
            "                                                                                   else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
            "                                                                                end\n " +
            "                                                                           else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
            "                                                                        end\n " +
            "                                                                   else case when GCTE.OPERACAO_FISCAL = 1\n " +
            "                                                                           then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0\n " +
            "                                                                                   then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
            "                                                                                   else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
            "                                                                                end\n " +
            "                                                                           else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
            "                                                                        end\n " +
            "                                                                end\n " +
            "                                                           else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
            "                                                        end\n " +
            "                                                   else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end\n " +
            "                                                end CustoMedioComAcrescimo\n " +
            "                                           FROM OFI_PECA_SOLICITADA OPS\n " +
            "                                           inner join CAC_CONTATO CC on (CC.EMPRESA = OPS.EMPRESA and CC.REVENDA = OPS.REVENDA and CC.CONTATO = OPS.CONTATO)\n " +
            "                                           inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)\n " +
            "                                           inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)\n " +
            "                                           inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) \n " +
            "                                           left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)\n " +
            "                                           left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S) \n " +
            "                                      ) CM on (CM.EMPRESA = OPS.EMPRESA and CM.REVENDA = OPS.REVENDA and CM.CONTATO = OPS.CONTATO  and CM.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE and CM.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and CM.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)\n " +
            "                              group by OPS.EMPRESA, OPS.REVENDA, OPS.CONTATO                           \n" +
            "                                ) OPS on (OPS.EMPRESA = OA.EMPRESA and OPS.REVENDA = OA.REVENDA and OPS.CONTATO = OA.CONTATO)" +
            "                    left join (  SELECT OSS.EMPRESA,\n " +
			"                                      OSS.REVENDA, \n " +
			"                                      OSS.CONTATO,\n " +
            "                                      (SUM(OSS.VAL_UNITARIO * OSS.QUANTIDADE)\n " +
            "                                         - SUM(OSS.VAL_DESCONTO)\n " +
            "                                         - SUM(coalesce(oso.ValDescontoFranquia,0))\n " +
            "                                         + SUM(((coalesce(oso.ValPcc,0) + coalesce(oso.ValIssRetido,0) + coalesce(oso.ValInssRetido,0) + coalesce(oso.ValDescontoIrrf,0)) * -1))\n " +
            "                                         ) ValorTotalServico,\n " +
            "                                      SUM(case when coalesce(OP.CUSTO_MAODEOBRA,0) > 0 then OP.CUSTO_MAODEOBRA * OSS.QUANTIDADE else (OSS.VAL_UNITARIO * OSS.QUANTIDADE) end) CustoTotalServico\n " +
            "                                 FROM OFI_SERVICO_SOLICITADO OSS\n " +
            "                                INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA " +
			"                                                               AND OST.REVENDA = OSS.REVENDA " +
			"                                                               AND OST.CONTATO = OSS.CONTATO " +
			"                                                               AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)\n " +
		    "                                inner join OFI_PARAMETRO OP on (OP.EMPRESA = OSS.EMPRESA and OP.REVENDA = OSS.REVENDA) " +
            "                                 LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)\n " +
			"                                 LEFT JOIN (select oso.EMPRESA,\n " +
		    "                                                   oso.REVENDA,\n " +
		    "                                                   oso.CONTATO,\n " +
		    "                                                   oso.NRO_SOLICITACAO,\n " +
		    "                                                   oso.SERVICO,\n " +
		    "                                                   SUM(coalesce(oso.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,\n " +
		    "                                                   SUM(coalesce(oso.VAL_DESCONTO_IRRF,0)) as ValDescontoIrrf,\n " +
		    "                                                   SUM(coalesce(oso.VAL_CSLL,0) + coalesce(oso.VAL_PIS_ST,0) + coalesce(oso.VAL_COFINS_ST,0)) as ValPcc,\n " +
		    "                                                   SUM(coalesce(oso.VAL_ISS_RETIDO,0)) as ValIssRetido,\n " +
		    "                                                   SUM(coalesce(oso.VAL_INSS_RETIDO,0)) as ValInssRetido\n " +
		    "                                              FROM OFI_SERVICO_OS oso\n " +
		    "                                             GROUP BY oso.EMPRESA,\n " +
		    "                                                      oso.REVENDA,\n " +
		    "                                                      oso.CONTATO,\n " +
		    "                                                      oso.NRO_SOLICITACAO,\n " +
		    "                                                      oso.SERVICO\n " +
			"                                           ) oso on (oso.EMPRESA = OST.EMPRESA and oso.REVENDA = OST.REVENDA and oso.CONTATO = OST.CONTATO AND oso.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and oso.SERVICO = OSS.SERVICO)\n " +
            "                       group by OSS.EMPRESA, OSS.REVENDA, OSS.CONTATO\n " +
            "                                ) OSS on (OSS.EMPRESA = OA.EMPRESA and OSS.REVENDA = OA.REVENDA and OSS.CONTATO = OA.CONTATO)" +
            "                    left join (  SELECT FMC.EMPRESA,\n " +
			"                                      FMC.REVENDA,\n " +
			"                                      FMC.CONTATO,\n " +
			"                                      FMC.TOT_NOTA_FISCAL ValTotalNf,\n " +
            "                                      SUM(FMI.VAL_TOTAL_REAL_ITEM) ValorTotalPeca,\n " +
            "                                      SUM(case when coalesce(FMI.VAL_CUSTO_TEL, 0) > 0\n " +
            "                                      then FMI.VAL_CUSTO_TEL\n " +
            "                                      else\n " +
            "                                      case when TP.OPCAO_CUSTO = 'M'\n " +
            "                                              then case when COALESCE(CM.CustoMedio,0) > 0\n " +
            "                                                           then COALESCE(CM.CustoMedio * FMI.QUANTIDADE,0)\n " +
            "                                                           else FMI.VAL_TOTAL_REAL_ITEM\n " +
            "                                                   end\n " +
            "                                           when TP.OPCAO_CUSTO = 'U'\n " +
            "                                              then case when COALESCE(CM.CustoUltimaCompra,0) > 0\n " +
            "                                                           then COALESCE(CM.CustoUltimaCompra * FMI.QUANTIDADE,0)\n " +
            "                                                           else case when COALESCE(CM.CustoMedio,0) > 0\n " +
            "                                                                        then COALESCE(CM.CustoMedio * FMI.QUANTIDADE,0)\n " +
            "                                                                        else FMI.VAL_TOTAL_REAL_ITEM \n " +
            "                                                                end\n " +
            "                                                   end\n " +
            "                                           when TP.OPCAO_CUSTO = 'R'\n " +
            "                                              then case when COALESCE(CM.CustoRecompra,0) > 0\n " +
            "                                                           then COALESCE(CM.CustoRecompra * FMI.QUANTIDADE,0)\n " +
            "                                                           else case when COALESCE(CM.CustoUltimaCompra,0) > 0\n " +
            "                                                                        then COALESCE(CM.CustoUltimaCompra * FMI.QUANTIDADE,0)\n " +
            "                                                                        else case when COALESCE(CM.CustoMedio,0) > 0\n " +
			"                                                                                     then COALESCE(CM.CustoMedio * FMI.QUANTIDADE,0)\n " +
			"                                                                                     else FMI.VAL_TOTAL_REAL_ITEM \n " +
			"                                                                             end\n " +
			"                                                                end\n " +
			"                                                   end\n " +
			"                                           else FMI.VAL_TOTAL_REAL_ITEM \n " +
			"                                      end\n " +
			"                                      end) CustoTotalPeca\n " +
			"                                 FROM FAT_MOVIMENTO_ITEM FMI\n " +
			"                                inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA \n " +
			"                                                                  and FMC.REVENDA = FMI.REVENDA\n " +
			"                                                                  and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL\n " +
			"                                                                  and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL\n " +
			"                                                                  and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO\n " +
			"                                                                  and FMC.CONTADOR = FMI.CONTADOR)\n " +
			"                                inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)\n " +
			"                                inner join PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)\n " +
			"                                inner join GER_MARCA GM on (GM.MARCA = PIE.MARCA)\n " +
			"                                inner join TEL_PARAMETRO TP on (TP.EMPRESA = FMI.EMPRESA and TP.REVENDA = FMI.REVENDA)\n " +
			"                                inner join (select FMI.EMPRESA,\n " +
			"                                                   FMI.REVENDA,\n " +
			"                                                   FMI.NUMERO_NOTA_FISCAL,\n " +
			"                                                   FMI.SERIE_NOTA_FISCAL,\n " +
			"                                                   FMI.TIPO_TRANSACAO,\n " +
			"                                                   FMI.CONTADOR,\n " +
			"                                                   FMI.ORDEM,\n " +
			"                                                   FTT.VALORIZACAO,\n " +
			"                                                   FTT.PCT_ACRESC_CUSTO_MED,\n " +
			"                                                   FTT.APLICA_PCT_ACRESC_CUSTOMED,\n " +
			"                                                   FTT.TIPO,\n " +
			"                                                   FTT.PCT_ACRE_CUSMED_PISCOF,\n " +
			"                                                   FTT.APLICA_ACRESC_CUSTMED_PISCOF,\n " +
			"                                                   FTT.CALCULA_PIS_COFINS,\n " +
			"                                                   PIE.CODIGO_TRIBUTACAO_E,\n " +
			"                                                   GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,\n " +
			"                                                   PIE.CODIGO_TRIBUTACAO_S,\n " +
			"                                                   GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,\n " +
			"                                                   PIE.BASE_COFINS,\n " +
			"                                                   PIR.VAL_ESTOQUE,\n " +
			"                                                   PIR.QTD_CONTABIL,\n " +
			"                                                   PIR.CUS_ULT_COMPRA CustoUltimaCompra,\n " +
			"                                                   PIE.PRECO_CUSTO CustoRecompra,\n " +
			"                                                   case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0\n " +
			"                                                           then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
			"                                                           else case when COALESCE(FMI.VAL_UNITARIO_ITEM_4CASAS,0) > 0 and COALESCE(FMI.VAL_TOTAL_REAL_ITEM,0) > 0 and COALESCE(FMI.QUANTIDADE,0) > 0\n " +
			"                                                           		then coalesce(FMI.VAL_UNITARIO_ITEM_4CASAS, FMI.VAL_TOTAL_REAL_ITEM / FMI.QUANTIDADE)\n " +
			"                                                           		else 0\n " +
			"                                                           	 end\n " +
			"                                                        end CustoMedio,\n " +
			"                                                   case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 \n " +
			"                                                           then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0\n " +
			"                                                                        then case when FTT.TIPO = 'S'\n " +
			"                                                                                     then case when GCTS.OPERACAO_FISCAL = 1\n " +
			"                                                                                                  then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0\n " +
			"                                                                                                               then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
			"                                                                                                               else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
			"                                                                                                            end\n " +
			"                                                                                                       else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
			"                                                                                                    end\n " +
			"                                                                                               else case when GCTE.OPERACAO_FISCAL = 1\n " +
			"                                                                                                        then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0\n " +
			"                                                                                                                 then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
			"                                                                                                                 else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))\n " +
			"                                                                                                              end\n " +
			"                                                                                                         else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
			"                                                                                                      end\n " +
			"                                                                                             end\n " +
			"                                                                                        else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
			"                                                                                     end\n " +
			"                                                                            else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0\n " +
			"                                                                                         then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)\n " +
			"                                                                                         else case when COALESCE(FMI.VAL_UNITARIO_ITEM_4CASAS,0) > 0 and COALESCE(FMI.VAL_TOTAL_REAL_ITEM,0) > 0 and COALESCE(FMI.QUANTIDADE,0) > 0\n " +
			"                                                                                                  	          then coalesce(FMI.VAL_UNITARIO_ITEM_4CASAS, FMI.VAL_TOTAL_REAL_ITEM / FMI.QUANTIDADE)\n " +
			"                                                                                              		          else 0\n " +
			"                                                                              	 				           end\n " +
			"                                                                                                 end\n " +
			"                                                                         end CustoMedioComAcrescimo\n " +
			"                                                              FROM FAT_MOVIMENTO_ITEM FMI\n " +
			"                                                             inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO)\n " +
			"                                                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = FMI.EMPRESA and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)\n " +
			"                                                             inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = FMI.EMPRESA and PIR.REVENDA = FMI.REVENDA and PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) \n " +
			"                                                              left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)\n " +
			"                                                              left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)\n " +
			"                                                         ) CM on (CM.EMPRESA = FMI.EMPRESA and CM.REVENDA = FMI.REVENDA and CM.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and CM.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and CM.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and CM.CONTADOR = FMI.CONTADOR and CM.ORDEM = FMI.ORDEM)\n " +
			"                                     WHERE FMC.STATUS = 'F'\n " +
			"                                       and FTT.TIPO = 'S'\n " +
			"                              group by FMC.EMPRESA, FMC.REVENDA, FMC.CONTATO, FMC.TOT_NOTA_FISCAL\n " +
			"                                     ) FMI on (FMI.EMPRESA = OA.EMPRESA and FMI.REVENDA = OA.REVENDA and FMI.CONTATO = OA.CONTATO)" +
			"                    left join (  SELECT FMC.EMPRESA,\n " +
		    "                                      FMC.REVENDA, \n " +
		    "                                      FMC.CONTATO,\n " +
		    "                                      SUM(FMC.TOT_SERVICOS / FMSQ.QTD_LINHAS) ValorTotalServico,\n " +
		    "                                      SUM(coalesce(FMS.VAL_CUSTO_TEL, case when coalesce(OP.CUSTO_MAODEOBRA,0) > 0 then OP.CUSTO_MAODEOBRA * FMS.QUANTIDADE  else FMC.TOT_SERVICOS / FMSQ.QTD_LINHAS end)) CustoTotalServico\n " +
		    "                                 FROM FAT_MOVIMENTO_SERVICO FMS\n " +
			"                                inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMS.EMPRESA \n " +
			"                                                                  and FMC.REVENDA = FMS.REVENDA\n " +
			"                                                                  and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL\n " +
			"                                                                  and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL\n " +
			"                                                                  and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO\n " +
			"                                                                  and FMC.CONTADOR = FMS.CONTADOR)\n " +
			"                                inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)\n " +
			"                                inner join OFI_PARAMETRO OP on (OP.EMPRESA = FMC.EMPRESA and OP.REVENDA = FMC.REVENDA)\n " +
			"                                inner join (select FMSC.EMPRESA, FMSC.REVENDA, FMSC.NUMERO_NOTA_FISCAL, FMSC.SERIE_NOTA_FISCAL, FMSC.TIPO_TRANSACAO, FMSC.CONTADOR, COUNT(0) QTD_LINHAS\n " +
			"                                              FROM FAT_MOVIMENTO_SERVICO FMSC\n " +
			"                                             group by FMSC.EMPRESA, FMSC.REVENDA, FMSC.NUMERO_NOTA_FISCAL, FMSC.SERIE_NOTA_FISCAL, FMSC.TIPO_TRANSACAO, FMSC.CONTADOR\n " +
			"                                           ) FMSQ on (FMSQ.EMPRESA = FMS.EMPRESA and FMSQ.REVENDA = FMS.REVENDA and FMSQ.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL and FMSQ.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL and FMSQ.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO and FMSQ.CONTADOR = FMS.CONTADOR)\n " +
			"                                WHERE FMC.STATUS = 'F'\n " +
			"                                  and FTT.TIPO = 'S'\n " +
			"                         group by FMC.EMPRESA, FMC.REVENDA, FMC.CONTATO" +
            "                                ) FMS on (FMS.EMPRESA = OA.EMPRESA and FMS.REVENDA = OA.REVENDA and FMS.CONTATO = OA.CONTATO) ";

            // Both strings are built on every call whichever one is returned. Only the flag
            // decides which text goes to the caller.
            return teleatendimento ? Tele : At;
        }
        #endregion
    }
}
