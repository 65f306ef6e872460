/*
 * Builds the SQL text and runs the lookups for a vehicle inventory of units held by or for third
 * parties, and also holds the shared permission checks and the audit and error logging. The two
 * SQL builders only return strings and never run them. DesconsideraServicos returns either "0" or
 * a COALESCE subquery. MontaSQLQtdVeicTerceiros assembles a full SELECT shaped by shared fields
 * such as sPvOrdem, sPvTipo, sPvDados, sPbSQLValCustoContabil and bPvConsideraDespesas, and it
 * writes defaults or rebuilt values back into them, so later calls see what earlier calls left.
 * GravaLogAlteracao writes a change header and its items and hands any failure to GravaLogErro,
 * which itself never throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns a SQL expression, not a value, meant to be spliced into a larger query.
        /// pEmpresa, pRevenda_Origem and pChassi are pasted in as raw SQL text, so the caller must
        /// pass literals already quoted where needed, or column references from the outer query.
        /// </summary>
        private string DesconsideraServicos(string pEmpresa, string pRevenda_Origem, string pChassi)
        {

            // When the flag is off, the literal "0" takes the place of the whole subquery, so the
            // surrounding arithmetic still parses and adds nothing.
            if (!bPvDesconsideraServicos)
            {
                return "0";
            }

            // Sums VAL_SERVICO times QUANTIDADE, cast to NUMERIC(12,2), over service-order lines
            // for the chassis at that company and dealer. It keeps only service types whose
            // TIPO_SERVICO_OS is 'I', lines with SITUACAO 'N' and TIPO_REQUISICAO 1.
            // VEI_PARAMETRO.DTA_INVENTARIO_VEICULO chooses which order date is compared: 'E' uses
            // the emission date and 'N' uses the closing date. Any other value makes the CASE
            // NULL, so the row fails the >= test. Only orders dated on or after the chassis's
            // latest DTA_ENTRADA in VEI_VEICULO count. COALESCE turns "no matching rows" into 0.
            return
              "coalesce((SELECT sum(cast((OSO.VAL_SERVICO*OSO.QUANTIDADE)AS NUMERIC(12,2)))" +
              "             FROM OFI_ATENDIMENTO OFI " +
              "                   INNER JOIN OFI_SERVICO_OS    OSO ON OSO.EMPRESA = OFI.EMPRESA AND OSO.REVENDA = OFI.REVENDA AND OSO.CONTATO = OFI.CONTATO " +
              "                   INNER JOIN OFI_TIPO_SERVICO  OTS ON OTS.EMPRESA = OFI.EMPRESA AND OTS.REVENDA = OFI.REVENDA AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO " +
              "                   INNER JOIN OFI_ORDEM_SERVICO OOS ON OOS.EMPRESA = OFI.EMPRESA AND OOS.REVENDA = OFI.REVENDA AND OOS.NRO_OS = OSO.NRO_OS " +
              "            WHERE OFI.EMPRESA = " + pEmpresa +
              "             AND OFI.REVENDA = " + pRevenda_Origem +
              "             AND OFI.CHASSI = " + pChassi +
              "             AND OTS.TIPO_SERVICO_OS = 'I'" +
              "             AND OSO.SITUACAO = 'N'" +
              "             AND OSO.TIPO_REQUISICAO = 1 " +
              "             AND CASE (" + CNPUtils.MontaSQLTop("VP.DTA_INVENTARIO_VEICULO" +
              "                        FROM VEI_PARAMETRO VP" +
              "                        WHERE VP.EMPRESA = " + pEmpresa +
              "                         AND VP.REVENDA = " + pRevenda_Origem, base.DbContext.IsOracle()) + ")" +
              "                   WHEN 'E' THEN OOS.DTA_EMISSAO" +
              "                   WHEN 'N' THEN OOS.DTA_ENCERRAMENTO" +
              "                 END >= (SELECT MAX(VV1.DTA_ENTRADA)" +
              "                           FROM VEI_VEICULO VV1" +
              "                          WHERE VV1.CHASSI = OFI.CHASSI" +
              "                            AND VV1.DTA_ENTRADA = (SELECT MAX(DTA_ENTRADA)" +
              "                                                      FROM VEI_VEICULO" +
              "                                                     WHERE CHASSI = VV1.CHASSI))), 0)";
        }

        /// <summary>
        /// Returns the full SELECT for third-party vehicle holdings as of pDataInvVeiculo, which
        /// must already be a SQL date expression or literal. pRevenda and pTransaPoderTerceiros are
        /// comma-separated lists placed inside IN ( ... ). pIndicaPropriedade becomes the
        /// IndicaPropriedade column verbatim. The method also rewrites the shared fields sPvOrdem,
        /// sPvTipo, sPvDados and sPbSQLValCustoContabil, so calling it changes state seen by the
        /// rest of the class.
        /// </summary>
        public string MontaSQLQtdVeicTerceiros(int pEmpresa, string pRevenda, string pTransaPoderTerceiros, string pDataInvVeiculo, string pDataIniTerc, string pDataFimTerc, string pSQLValCustoContabil, string pIndicaPropriedade, string sPfVeiculos = "")
        {
            if (!string.IsNullOrEmpty(sPvSQLValCustoContabilGoupBy))
            {
                sPvSQLValCustoContabilGoupBy = " VV.EMPRESA_NFENTRADA, " +
                                                            " VV.REVENDA_NFENTRADA, " +
                                       " VV.NUMERO_NOTA_NFENTRADA, " +
                                       " VV.TIPO_TRANSACAO_NFENTRADA, " +
                                       " VV.SERIE_NOTA_NFENTRADA, " +
                                       " VV.CONTADOR_NFENTRADA, " +
                                       " VV.VAL_CUSTO_CONTABIL, ";
            }

            // Builds a sortable text key for each movement: the date in yyyy/mm/dd form (TO_CHAR
            // on Oracle, CONVERT style 111 on SQL Server), then the transaction TIPO, then
            // OPERACAO. The year comes first, so comparing the text also orders the dates.
            var sPvSQLValContabil1 = base.DbContext.IsOracle() ? 
                "TO_CHAR(MC.DTA_ENTRADA_SAIDA,'YYYY/MM/DD')||TT.TIPO||MC.OPERACAO " : 
                "convert(varchar, MC.DTA_ENTRADA_SAIDA, 111) + TT.TIPO + CAST(MC.OPERACAO AS VARCHAR(10)) ";

            // Builds the same key inside MAX for the correlated subquery. The outer WHERE keeps a
            // movement only when its key equals the highest key for that vehicle up to the
            // inventory date, so each vehicle keeps its latest movement. Ties on the date are
            // settled by TIPO and then by OPERACAO, both compared as text.
            var sPvSQLValContabil2 = base.DbContext.IsOracle() ? 
                "MAX(TO_CHAR(FMC1.DTA_ENTRADA_SAIDA,'YYYY/MM/DD')||TT1.TIPO||FMC1.OPERACAO) " :
                "MAX(convert(varchar, FMC1.DTA_ENTRADA_SAIDA, 111) + TT1.TIPO + CAST(FMC1.OPERACAO AS VARCHAR(10))) ";

            // Fills in the default select and ordering columns when none were set. The NovoUsado
            // and PosicaoFiscal aliases are stripped again for GROUP BY and ORDER BY further down.
            if (string.IsNullOrEmpty(sPvOrdem))
            {
                sPvOrdem = "VV.NOVO_USADO NovoUsado, VV.VEICULO, VV.CHASSI, VV.POSICAO_FISCAL PosicaoFiscal";
            }

            // Falls back to TT.TIPO as the last select column only when neither sPvTipo nor
            // sPvTipo1 was set beforehand.
            if (string.IsNullOrEmpty(sPvTipo) && string.IsNullOrEmpty(sPvTipo1))
            {
                sPvTipo = "        TT.TIPO ";
            }

            // Always adds TT.TIPO to the GROUP BY, so the default sPvTipo column stays valid under
            // aggregation.
            var sTtTipo = " TT.TIPO, ";

            var sFiltroVeiculos = string.Empty;
            // An empty sPfVeiculos leaves the vehicle filter out, so every vehicle in the chosen
            // dealers and transactions is returned.
            if (!string.IsNullOrEmpty(sPfVeiculos))
            {
                // Appends an AND over MV.VEICULO, with the IN list built by
                // CNPUtils.AjustaInSelect from the given vehicle list.
                sFiltroVeiculos = "   and " + CNPUtils.AjustaInSelect("MV.VEICULO", sPfVeiculos, "in", 900, true);
            }

            // Wraps the caller's extra columns in MAX so they survive the GROUP BY. sPvDados must
            // start with the parenthesised expression, as in "(X) Alias,".
            if (!string.IsNullOrEmpty(sPvDados))
            {
                sPvDados = " MAX" + sPvDados;
            }

            // Collapses a doubled prefix when sPvDados already began with " MAX", so repeated
            // calls keep one MAX. For example, " MAX MAX(X)" becomes " MAX(X)". A null value stays
            // null and adds nothing when concatenated.
            sPvDados = sPvDados?.Replace(" MAX MAX", " MAX");

            // Both branches build the ValCustoContabil column and differ only in the final ELSE,
            // which applies to vehicles with no finalized purchase note (MODALIDADE 'C', series
            // other than 'EV', STATUS 'F').
            if (bPvConsideraDespesas)
            {
                // The column uses VV.VAL_CUSTO_CONTABIL when it equals the movement cost. If the
                // vehicle has purchase notes, and some fall after the inventory date, it uses the
                // sum of entry notes (TIPO 'E', SUBTIPO 'N') up to that date, taking VAL_TOTAL
                // when VAL_CUSTO is 0; otherwise it uses VV.VAL_CUSTO_CONTABIL. Freight up to the
                // date is then added. With no purchase note, it uses MV.VAL_CUSTO plus
                // cost-forming expenses up to the date. An expense with sign '-' is added and one
                // with '+' is subtracted, so a cost of 40000 with a '-' expense of 1000 gives
                // 41000 and with a '+' expense gives 39000.
                sPbSQLValCustoContabil =
                       "       MAX(((CASE WHEN (VV.VAL_CUSTO_CONTABIL = MV.VAL_CUSTO) " +
                       "             THEN VV.VAL_CUSTO_CONTABIL" +
                       "            ELSE CASE WHEN (SELECT COUNT(V1.VEICULO)" +
                       "                              FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                       "                             WHERE C1.EMPRESA = V1.EMPRESA" +
                       "                               AND C1.REVENDA = V1.REVENDA" +
                       "                               AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                       "                               AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                       "                               AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                       "                               AND C1.CONTADOR = V1.CONTADOR" +
                       "                               AND C1.MODALIDADE = 'C'" +
                       "                               AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                       "                               AND C1.STATUS  = 'F'" +
                       "                               AND V1.VEICULO = VV.VEICULO) > 0 " +
                       "                      THEN CASE WHEN (SELECT COUNT(V1.VEICULO)" +
                       "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                       "                                       WHERE C1.EMPRESA = V1.EMPRESA" +
                       "                                         AND C1.REVENDA = V1.REVENDA" +
                       "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                       "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                       "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                       "                                         AND C1.CONTADOR = V1.CONTADOR" +
                       "                                         AND C1.MODALIDADE = 'C'" +
                       "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                       "                                         AND C1.STATUS  = 'F'" +
                       "                                         AND C1.DTA_ENTRADA_SAIDA > " + pDataInvVeiculo +
                       "                                         AND V1.VEICULO = VV.VEICULO) > 0" +
                       "                                THEN (SELECT SUM(CASE WHEN V1.VAL_CUSTO = 0" +
                       "                                                      THEN V1.VAL_TOTAL" +
                       "                                                      ELSE V1.VAL_CUSTO " +
                       "                                                 END)" +
                       "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                       "                                       WHERE C1.EMPRESA = V1.EMPRESA" +
                       "                                         AND C1.REVENDA = V1.REVENDA" +
                       "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                       "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                       "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                       "                                         AND C1.CONTADOR = V1.CONTADOR" +
                       "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                       "                                         AND C1.STATUS  = 'F'" +
                       "                                         AND (select TIPO_TRANSACAO from FAT_TIPO_TRANSACAO" +
                       "                                              where TIPO_TRANSACAO = C1.TIPO_TRANSACAO" +
                       "                                              and   SUBTIPO_TRANSACAO = 'N'" +
                       "                                              and   TIPO = 'E') is not null" +
                       "                                         AND C1.DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo +
                       "                                         AND V1.EMPRESA = VV.EMPRESA" +
                       "                                         AND V1.VEICULO = VV.VEICULO)" +
                       "                                ELSE VV.VAL_CUSTO_CONTABIL" +
                       "                           END +" +
                       "                                COALESCE((SELECT SUM(VAL_FRETE) FROM VEI_NOTA_FRETE" +
                       "                                          WHERE  EMPRESA = MV.EMPRESA" +
                       "                                          AND REVENDA    = MV.REVENDA" +
                       "                                          AND VEICULO    = MV.VEICULO" +
                       "                                          AND DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo + "), 0)" +
                       "                      ELSE MV.VAL_CUSTO + COALESCE((SELECT SUM(CASE WHEN DE.SINAL = '-' " +
                       "                                                                THEN DP.VAL_DESPESA_VEICULO " +
                       "                                                                ELSE CASE WHEN DE.SINAL = '+' " +
                       "                                                                       THEN DP.VAL_DESPESA_VEICULO*-1 " +
                       "                                                                       ELSE 0" +
                       "                                                                     END" +
                       "                                                              END)" +
                       "                                            FROM VEI_DESPESA_VEICULO DP, " +
                       "                                                 VEI_DESPESA DE" +
                       "                                           WHERE DP.EMPRESA = DE.EMPRESA" +
                       "                                             AND DP.DESPESA = DE.DESPESA" +
                       "                                             AND DP.EMPRESA = MV.EMPRESA" +
                       "                                             AND DP.VEICULO = MV.VEICULO" +
                       "                                             AND DP.COMPOE_CUSTO_CONTABIL = 'S'" +
                       "                                             AND DP.DTA_DESPESA_VEICULO <= " + pDataInvVeiculo +
                       "                                            AND EXISTS" +
                                                           "                                                (SELECT VC.FORMULA" +
                       "                                                   FROM VEI_VEICULO_CUSTEIO VC," +
                       "                                                        VEI_FORMULA_LINHA FL" +
                       "                                                  WHERE VC.EMPRESA = DP.EMPRESA" +
                       "                                                    AND VC.VEICULO = DP.VEICULO" +
                       "                                                    AND FL.INCIDENCIA = 'O'" +
                       "                                                    AND FL.CUSTO_CONTABIL = '+'" +
                       "                                                    AND FL.STATUS = 'A')),0)" +
                       "                  END" +
                       "       END)))   ValCustoContabil" + ", ";
            }
            else
            {
                // Same expression as the expense branch, except a vehicle with no purchase note
                // falls back to the movement's own value. It uses MV.VAL_TOTAL when MV.VAL_CUSTO
                // is 0, so a cost of 0 with a total of 50000 yields 50000, and MV.VAL_CUSTO
                // otherwise.
                sPbSQLValCustoContabil = 
                                        "       MAX(((CASE WHEN (VV.VAL_CUSTO_CONTABIL = MV.VAL_CUSTO) " +
                                        "             THEN VV.VAL_CUSTO_CONTABIL" +
                                        "            ELSE CASE WHEN (SELECT COUNT(V1.VEICULO)" +
                                        "                              FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                                        "                             WHERE C1.EMPRESA = V1.EMPRESA" +
                                        "                               AND C1.REVENDA = V1.REVENDA" +
                                        "                               AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                                        "                               AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                                        "                               AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                                        "                               AND C1.CONTADOR = V1.CONTADOR" +
                                        "                               AND C1.MODALIDADE = 'C'" +
                                        "                               AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                                        "                               AND C1.STATUS  = 'F'" +
                                        "                               AND V1.VEICULO = VV.VEICULO) > 0 " +
                                        "                      THEN CASE WHEN (SELECT COUNT(V1.VEICULO)" +
                                        "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                                        "                                       WHERE C1.EMPRESA = V1.EMPRESA" +
                                        "                                         AND C1.REVENDA = V1.REVENDA" +
                                        "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                                        "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                                        "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                                        "                                         AND C1.CONTADOR = V1.CONTADOR" +
                                        "                                         AND C1.MODALIDADE = 'C'" +
                                        "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                                        "                                         AND C1.STATUS  = 'F'" +
                                        "                                         AND C1.DTA_ENTRADA_SAIDA > " + pDataInvVeiculo +
                                        "                                         AND V1.VEICULO = VV.VEICULO) > 0" +
                                        "                                THEN (SELECT SUM(CASE WHEN V1.VAL_CUSTO = 0" +
                                        "                                                      THEN V1.VAL_TOTAL" +
                                        "                                                      ELSE V1.VAL_CUSTO " +
                                        "                                                 END)" +
                                        "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" +
                                        "                                       WHERE C1.EMPRESA = V1.EMPRESA" +
                                        "                                         AND C1.REVENDA = V1.REVENDA" +
                                        "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" +
                                        "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" +
                                        "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" +
                                        "                                         AND C1.CONTADOR = V1.CONTADOR" +
                                        "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" +
                                        "                                         AND C1.STATUS  = 'F'" +
                                        "                                         AND (select TIPO_TRANSACAO from FAT_TIPO_TRANSACAO" +
                                        "                                              where TIPO_TRANSACAO = C1.TIPO_TRANSACAO" +
                                        "                                              and   SUBTIPO_TRANSACAO = 'N'" +
                                        "                                              and   TIPO = 'E') is not null" +
                                        "                                         AND C1.DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo +
                                        "                                         AND V1.EMPRESA = VV.EMPRESA" +
                                        "                                         AND V1.VEICULO = VV.VEICULO)" +
                                        "                                ELSE VV.VAL_CUSTO_CONTABIL" +
                                        "                           END +" +
                                        "                                COALESCE((SELECT SUM(VAL_FRETE) FROM VEI_NOTA_FRETE" +
                                        "                                          WHERE  EMPRESA = MV.EMPRESA" +
                                        "                                          AND REVENDA    = MV.REVENDA" +
                                        "                                          AND VEICULO    = MV.VEICULO" +
                                        "                                          AND DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo + "), 0)" +
                                        "                  ELSE CASE" +
                                        "                          WHEN MV.VAL_CUSTO = 0 THEN" +
                                        "                               MV.VAL_TOTAL" +
                                        "                          ELSE" +
                                        "                               MV.VAL_CUSTO" +
                                        "                        END" +
                                        "                  END" +
                                        "       END))) ValCustoContabil" + ", ";
            }

            // 'Codifo CFOP da entrada (necessrio para visualizar o CFOP relativo ao ICMS retido)
            sPbSQLValCustoContabil += "            MAX((SELECT MAX(MV2.CODFISCAL_OPERACAO)" +
                                            "               FROM   FAT_MOVIMENTO_VEICULO MV2" +
                                            "              WHERE  MV2.EMPRESA = VV.EMPRESA_NFENTRADA" +
                                            "              AND    MV2.REVENDA = VV.REVENDA_NFENTRADA" +
                                            "              AND    MV2.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA " +
                                            "              AND    MV2.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA " +
                                            "              AND    MV2.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA  " +
                                            "              AND    MV2.CONTADOR = VV.CONTADOR_NFENTRADA" +
                                            "                           AND    MV2.VEICULO = VV.VEICULO)) CFOPEntrada,";

            // The select columns come first, then the builders' fragments, then DesModelo and the
            // sPvTipo column, which must not end in a comma because FROM follows directly. The
            // WHERE keeps finalized notes up to the inventory date whose key matches the vehicle's
            // latest key. GROUP BY reuses sPvOrdem with the aliases removed, and ORDER BY reuses
            // it with the VV columns removed. With the default order, GROUP BY receives
            // "VV.NOVO_USADO , VV.VEICULO, VV.CHASSI, VV.POSICAO_FISCAL ", and ORDER BY receives "
            // NovoUsado, VV.VEICULO, VV.CHASSI,  PosicaoFiscal", sorting by the aliases. The
            // IDENTIFICACAO and CEST scalar subqueries must each return at most one row per
            // vehicle.
            return " SELECT " + pIndicaPropriedade + " IndicaPropriedade, " + sPvOrdem +
                                "      , MC.DTA_ENTRADA_SAIDA DtaEntradaSaida" +
                                "      , MC.TIPO_TRANSACAO TipoTransacao" +
                                "      , MC.EMPRESA" +
                                "      , MC.REVENDA" +
                                "      , MC.CLIENTE" +
                                "      , MC.OPERACAO" +
                                "      , MV.VAL_BASE_ICMS_RETIDO ValBaseICMSRetido" +
                                "      , MV.VAL_ICMS_RETIDO" +
                                "      , MV.BC_OPER_PROPRIA" +
                                "      , VV.FORMULA" +
                                "      , VV.CATEGORIA_VEICULO CategoriaVeiculo" +
                                "      , MC.NUMERO_NOTA_FISCAL NumeroNotaFiscal" +
                                "      , GCT.ORIGEM OrigemCEST" +
                                "      , GCT.CODIGO_CST CodigoCST" +
                                "      , GCT.OPERACAO_FISCAL OperacaoFiscal" +
                                "      , (select IDENTIFICACAO " +
                                "         from OFI_FICHA_SEGUIMENTO " +
                                "         where CHASSI = VV.CHASSI) IDENTIFICACAO " +
                                "      , cast('' as varchar(1))  SituacaoPagar " +
                                "      , VV.CEST CESTItem" +
                                "      , ((select CEST " +
                                "         from   PEC_CLASS_FISCAL " +
                                "         where  VV.POSICAO_FISCAL = CLASSIFICACAO " +
                                "           and  COD_SEGMENTO_NCM = COALESCE(VV.COD_SEGMENTO_NCM, 1))) CEST, " + sPbSQLValCustoContabil + sPvDados +
                                "        cast(MO.DES_MODELO as varchar (50)) DesModelo, " + sPvTipo +
                                "  FROM FAT_MOVIMENTO_VEICULO MV" +
                                "         INNER JOIN FAT_MOVIMENTO_CAPA MC" +
                                "                 ON (MC.EMPRESA = MV.EMPRESA" +
                                "                 AND MC.REVENDA = MV.REVENDA " +
                                "                 AND MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL " +
                                "                 AND MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL" +
                                "                 AND MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO" +
                                "                 AND MC.CONTADOR = MV.CONTADOR) " +
                                "         INNER JOIN FAT_TIPO_TRANSACAO TT" +
                                "                 ON (TT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO) " +
                                "         INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = MV.EMPRESA" +
                                "                                   and VV.VEICULO = MV.VEICULO )" +
                                "        INNER JOIN VEI_MODELO MO ON (VV.EMPRESA = MO.EMPRESA" +
                                "                                  and VV.MODELO  = MO.MODELO )" +
                                "        INNER JOIN GER_CODIGO_TRIBUTACAO GCT ON (GCT.EMPRESA = MV.EMPRESA" +
                                "                                              AND GCT.CODIGO_TRIBUTACAO = MV.CODTRIBUTACAO_VEICULO  )" +
                                " WHERE MC.EMPRESA = " + pEmpresa +
                                "   AND MC.REVENDA IN ( " + pRevenda + " )" +
                                "   AND MC.STATUS = 'F'" +
                                "   AND MC.DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo +
                                "" +
                                "   AND " + sPvSQLValContabil1 +
                                "          =" +
                                "         (SELECT " + sPvSQLValContabil2 +
                                "          FROM FAT_MOVIMENTO_VEICULO FMV1" +
                                "                INNER JOIN FAT_MOVIMENTO_CAPA FMC1" +
                                "                     ON (FMC1.EMPRESA = FMV1.EMPRESA" +
                                "                     AND FMC1.REVENDA = FMV1.REVENDA" +
                                "                     AND FMC1.NUMERO_NOTA_FISCAL = FMV1.NUMERO_NOTA_FISCAL" +
                                "                     AND FMC1.SERIE_NOTA_FISCAL = FMV1.SERIE_NOTA_FISCAL" +
                                "                     AND FMC1.TIPO_TRANSACAO = FMV1.TIPO_TRANSACAO" +
                                "                     AND FMC1.CONTADOR = FMV1.CONTADOR)" +
                                "               INNER JOIN FAT_TIPO_TRANSACAO TT1 " +
                                "                       ON (TT1.TIPO_TRANSACAO = FMC1.TIPO_TRANSACAO) " +
                                "                WHERE FMV1.VEICULO = MV.VEICULO" +
                                "                  AND FMC1.EMPRESA = MC.EMPRESA" +
                                "                  AND FMC1.REVENDA = MC.REVENDA" +
                                "                  AND FMC1.STATUS = 'F'" +
                                "                  AND FMC1.DTA_ENTRADA_SAIDA <= " + pDataInvVeiculo + " )" +
                                "  AND TT.TIPO_TRANSACAO IN ( " + pTransaPoderTerceiros + " ) " + sFiltroVeiculos +
                                " GROUP BY " + sPvOrdem.Replace("NovoUsado", "").Replace("PosicaoFiscal", "").Replace("CodSegmentoNCM", "").Replace("RevendaOrigem", "") +
                                "         , MC.DTA_ENTRADA_SAIDA, " + sTtTipo + sPvSQLValCustoContabilGoupBy +
                                "          MC.TIPO_TRANSACAO, " +
                                "          MC.EMPRESA, " +
                                "          MC.REVENDA, " +
                                "          MC.CLIENTE, " +
                                "          MC.OPERACAO, " +
                                "          MC.NUMERO_NOTA_FISCAL, " +
                                "          MV.VAL_BASE_ICMS_RETIDO, " +
                                "          MV.VAL_ICMS_RETIDO, " +
                                "          MV.BC_OPER_PROPRIA, " +
                                "          VV.FORMULA," +
                                "          VV.CATEGORIA_VEICULO," +
                                "          GCT.ORIGEM," +
                                "          GCT.CODIGO_CST," +
                                "          GCT.OPERACAO_FISCAL," +
                                "          VV.CEST," +
                                "          VV.NOVO_USADO," +
                                "          MO.DES_MODELO" +
                                " ORDER BY " + sPvOrdem.Replace("VV.NOVO_USADO", "").Replace("VV.POSICAO_FISCAL", "").Replace("VV.COD_SEGMENTO_NCM", "").Replace("VV.REVENDA_ORIGEM", "");
        }

        /// <summary>
        /// Classifies how a vehicle is held at the DataLimite cutoff from its finalized note with
        /// the highest CONTATO. "1" means the note's transaction is TIPO 'S' with SUBTIPO 'S', and
        /// "2" means TIPO 'E' with SUBTIPO 'S'. Every other case returns "0". The note's client and
        /// FISJUR are written to the ref parameters whenever a note is found.
        /// </summary>
        public string RetornaCodPropriedadeVeiculoInventario(int pEmpresa, int pRevenda, string Veiculo,
            DateTime DataLimite, ref int pCliente, ref string pFisJur)
        {
            // Only notes with STATUS 'F', a positive CONTATO (a null CONTATO counts as 0) and an
            // entry or exit date on or before the cutoff are considered. The descending CONTATO
            // order puts the note used for classification first.
            string sql = @"SELECT
	                                FMC.CONTATO Contato,
	                                FMC.TIPO_TRANSACAO TipoTransacao,
	                                FTT.TIPO Tipo,
	                                FTT.SUBTIPO_TRANSACAO SubTipoTransacao,
	                                FC.CLIENTE Cliente,
	                                FC.FISJUR FisJur
                                FROM
	                                FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON
	                                (FMC.EMPRESA = FMV.EMPRESA
		                                AND FMC.REVENDA = FMV.REVENDA
		                                AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
		                                AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
		                                AND FMC.CONTADOR = FMV.CONTADOR)
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON
	                                (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                                INNER JOIN FAT_CLIENTE FC ON
	                                (FMC.CLIENTE = FC.CLIENTE)
                                WHERE
	                                FMC.EMPRESA = :Empresa
	                                AND FMC.REVENDA = :Revenda
	                                AND FMV.VEICULO = :Veiculo
	                                AND FMC.STATUS = :Status
	                                AND COALESCE(FMC.CONTATO,
	                                0) > 0
	                                AND FMC.DTA_ENTRADA_SAIDA <= :DtaEntradaSaida
                                ORDER BY
	                                FMC.CONTATO DESC";
                                

            // Status is bound as a parameter like the other values, so the query text stays
            // constant across calls.
            var retorno = base.DbContext.ObterLista<FatMovimentoCapaVeiculoTipoTransacaoCliente>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Veiculo = Veiculo,
                Status = "F",
                DtaEntradaSaida = DataLimite
            });

            // With no qualifying note, the method returns "0" and leaves pCliente and pFisJur
            // exactly as the caller passed them.
            if (!retorno.Any())
            {
                return "0";
            }

            // First() takes the highest CONTATO because of the ORDER BY. Any further rows are
            // ignored.
            var fmc = retorno.First();
            // The ref outputs are set before classifying, so they are filled even when the result
            // is "0".
            pCliente = fmc.Cliente;
            pFisJur = fmc.FisJur;

            //contratos
            if (fmc.Tipo == 'S' && fmc.SubTipoTransacao == 'S')
            {
                // 'S'/'S' transactions are treated as contracts and yield "1".
                return "1";
            }

            //remessas
            if (fmc.Tipo == 'E' && fmc.SubTipoTransacao == 'S')
            {
                // 'E'/'S' transactions are treated as shipments (remessas) and yield "2".
                return "2";
            }

            // A note exists but matches neither pair, so the vehicle is not classed as held by
            // third parties. pCliente and pFisJur have already been filled from that note.
            return "0";
        }


        /// <summary>
        /// Checks whether a user holds a function grant. The transaction is passed through, so the
        /// check can see uncommitted grants in the same unit of work.
        /// </summary>
        public bool PermissaoFuncao(int usuario, int funcao, IDbTransaction transaction = null)
        {
            //Se o usuário for '0' ele tem acesso a tudo.
            if (usuario == 0)
              return true;

            string sql = @"SELECT FUNCAO
                                FROM GER_FUNCAO_USUARIO 
                                WHERE
                                   USUARIO = :usuario
                                   AND FUNCAO = :funcao ";

            // ExecuteScalar yields the FUNCAO value as text, or nothing when there is no row. Only
            // a non-empty result counts as permission.
            return !string.IsNullOrEmpty(base.DbContext.ExecuteScalar<string>(sql, new { usuario = usuario, funcao = funcao }, transaction));
        }

        /// <summary>
        /// Lists every function code granted to the user. It runs in the caller's transaction when
        /// one is supplied.
        /// </summary>
        public List<int> ObterPermissoesUsuario(int usuario, IDbTransaction transaction = null)
        {
            string sql = @"SELECT FUNCAO
                                FROM GER_FUNCAO_USUARIO 
                                WHERE
                                   USUARIO = :usuario";

            // The user 0 bypass in PermissaoFuncao does not apply here: user 0 gets only whatever
            // rows exist for 0.
            return base.DbContext.ObterListaScalar<int>(sql, new { usuario = usuario }, transaction);
        }

        /// <summary>
        /// Grants menu access when the user has an explicit row for that menu, company and dealer,
        /// or when the user's GRUPO is 0.
        /// </summary>
        public bool PermissaoMenu(int menu, int empresa, int revenda, int usuario)
        {
            // The first branch counts explicit grants. The second yields 1 for a user whose GRUPO
            // is 0 and 0 otherwise, and no row if the user is unknown. UNION removes duplicate
            // values, so a count of 1 with a group flag of 1 sums to 1, and 0 with 0 sums to 0.
            // The result is still greater than zero whenever either source grants access.
            string sql =
                @"select COALESCE(SUM(a.acessos), 0) FROM 
                            (SELECT count(*) acessos from ger_usuario_menu
                              where empresa = :empresa 
                                and revenda = :revenda
                                and usuario = :usuario
                                and menu = :menu
                            UNION
                             SELECT case 
                                      when grupo = 0 
		                              then 1 
		                            else 0 
		                            end as acesso  
                               from ger_usuario
                              where usuario = :usuario) a";

            // Any positive sum means access. Zero explicit grants together with a non-zero group
            // gives 0, which means no access.
            return base.DbContext.ObterScalar<Int32>(sql, new { empresa, revenda, usuario, menu } ) > 0;
        }

        /// <summary>
        /// Writes an audit record for a change: one header row, then item rows comparing
        /// objAnterior with objAtual, both in transacao when one is given. A failure never reaches
        /// the caller. It is sent to GravaLogErro instead, so the change being logged is not rolled
        /// back by logging.
        /// </summary>
        public void GravaLogAlteracao(int empresa, int revenda, string tipoAlteracao, string tabela, string chave,
            object objAnterior, object objAtual, IDbTransaction transacao = null, int? motivo = null)
        {
            try
            {
                // LogCadastros starts at 0. The id used for the items is the value returned by
                // PostGerLogCadastros, not this field. The user comes from the request context and
                // is converted to int, so a non-numeric user id throws and ends up in the catch.
                var logCadastros = new GerLogCadastrosModel
                {
                    LogCadastros =  0,
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                    DtaAlteracao = DateTime.Now,
                    TipoAlteracao = tipoAlteracao,
                    Tabela = tabela
                };


                // The header must be stored first, because its returned id links every item row.
                var logCadastrosId = new GerLogCadastrosModulo(base.DbContext).PostGerLogCadastros(logCadastros, transacao);
                // Item rows are written with the same key, change type, transaction and optional
                // motivo as the header.
                new GerLogCadastrosItensModulo(base.DbContext).PostGerLogCadastrosItens(objAnterior, objAtual, logCadastrosId, chave, tipoAlteracao, transacao, motivo);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept, under the form name "FuncoesGerais", in the same
                // transaction as the failed attempt.
                GravaLogErro(empresa, revenda, "Erro ao gravar log de alteração.", "FuncoesGerais", ex.Message, null, transacao);
            }
        }

        /// <summary>
        /// Inserts one GER_LOG_ERRO row, first adjusting the values so they fit the table. Any
        /// exception is caught and written to the console, so callers such as the catch in
        /// GravaLogAlteracao can call it without a second handler.
        /// </summary>
        public void GravaLogErro( int? empresa, int? revenda, string mensagem, string formulario, string eMessage, string sql = null, IDbTransaction transacao = null)
        {
            try
            {
                int usuario = Convert.ToInt32(ContextRequest.ContextUser());
                
                // Checks that the context user exists. The id is an int, so interpolating it
                // yields only digits.
                var possuiUsuario =  base.DbContext.ObterScalar<int>($"select 1 from GER_USUARIO where USUARIO = {usuario}") == 1;
                
                // An unknown user is logged as 0 rather than dropped, so the error row is still
                // written.
                usuario = possuiUsuario ? usuario : 0;

                // Company and dealer are kept only as a pair. If either is missing, or the pair is
                // not found by BuscaGerRevenda, both are stored as null.
                if (empresa.HasValue && revenda.HasValue)
                {
                    var existeRevenda = GerRevendaModulo.BuscaGerRevenda(Convert.ToInt32(empresa),
                        Convert.ToInt32(revenda),
                        "1") == "1";
                    
                    empresa = existeRevenda ? empresa : null;
                    revenda = existeRevenda ? revenda : null;
                }
                else
                {
                    empresa = null;
                    revenda = null;
                }

                // Cuts each text to 500, 100, 4000 and 4000 characters, matching the limits used
                // for these columns in this insert.
                mensagem = mensagem.Truncate(500);
                formulario = formulario.Truncate(100);
                eMessage = eMessage.Truncate(4000);
                sql = sql.Truncate(4000);


                // The error time is inlined as a dialect-specific literal from
                // CNPUtils.DataHoraPSql, chosen by IsSqlServer. The MELVELIN column is always 'S'.
                string strSQL =
                                           @"insert into GER_LOG_ERRO 
                                            (USUARIO, 
                                             DTA_ERRO, 
                                             FORMULARIO, 
                                             EMESSAGE, 
                                             SQL, 
                                             MENSAGEM, 
                                             EMPRESA, 
                                             REVENDA,
                                             MELVELIN)
                                      values
                                            (:Usuario,
                                             " + CNPUtils.DataHoraPSql(DateTime.Now, base.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE") + @",
                                             :Formulario,
                                             :EMessage,
                                             :Sql,
                                             :Mensagem,
                                             :Empresa,
                                             :Revenda,
                                             'S')";

                // Empresa and Revenda may be null here, which stores NULL in the row.
                base.DbContext.Execute(strSQL, new
                {
                    Usuario = usuario,
                    Formulario = formulario,
                    EMessage = eMessage,
                    Sql = sql,
                    Mensagem = mensagem,
                    Empresa = empresa,
                    Revenda = revenda
                }, transacao);

            }
            catch (Exception ex)
            {
                // Last resort: a failure while logging goes only to the console and is never
                // rethrown.
                Console.WriteLine("Erro no método GravaLogErro - " + ex.Message);
            }
        }
    }
}
