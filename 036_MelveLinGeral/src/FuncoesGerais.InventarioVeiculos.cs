/*
 * Builds the text of one SQL query that lists vehicles in stock for a company, a set of stores and
 * a reference date, for SQL Server or Oracle. The query comes out in one of two shapes. With past
 * dates it rebuilds each vehicle's position from its finished invoice movements up to the date. It
 * keeps only each vehicle's last qualifying movement, groups the rows and recomputes the
 * accounting cost as of that date. Otherwise it reads the vehicle table as it stands now, one row
 * per vehicle. Both shapes add the same optional filters and the same columns. Along the way the
 * method writes several instance fields, so it also leaves the last fragments it built on the
 * object.
 */
using MelveLin.DTO;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.IO.Compression;
using System.Linq;
using System.Timers;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : MelveLin.Infra.Modulos.BaseModulo
    {

	/// <summary>
	/// Returns the finished SQL and runs nothing itself. String parameters named for lists
	/// (sPfRevendas, sPfSituacoes, sPfCategoriaVeiculo, sPfModelos, sPfTipoTransacao) are pasted
	/// verbatim inside IN (...), so they must already be valid SQL list text, for example 1,2 or
	/// 'A','B'. An empty or null list skips its filter, except sPfRevendas, which is always pasted
	/// in the current-stock shape.
	/// </summary>
	public string MontaSQL(int iPfEmpresa, string sPfRevendas, int iPfSelecao, int iPfTipoVeiculo, bool bPfSituacaoPagar, bool bPfIdentificacao, bool bPfDatasPassadas, DateTime tPfDataInventario, string sPfTipoTransacao, string sPfSituacoes, String sPfCategoriaVeiculo, string sPfModelos = "", bool bPfOrdenar = true, bool bPfSituacaoPagarReferencia = false, bool bPfConsideraDespesas = false, String sPfCategoriaVeiculoDesconsiderar = "", string sPfOutrasMarcas = "", string sPfVeiculos = "", bool bPfRevendaBiMarca = false, String sPfMarca = "", bool bCat42 = false, bool bPfDesconsideraServicos = false, char? dtaInventarioVeiculo = null)
    {

      // The engine label is passed on to CNPUtils.DataPSql, and sPvData is the date literal it
      // returns. That literal is spliced into every date comparison below, so the cutoff is the
      // same in the main join, the cost subqueries, the freight and the adjustments.
      string sDatabase = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
      string sPvData = CNPUtils.DataPSql(tPfDataInventario, sDatabase);


      string sPvSQL = string.Empty;
      string sPvSelectPrincipal;
      string sPvIdentificacao = string.Empty;
      string sPvFunction = string.Empty;
      string sPvConsOrigem = string.Empty;

      // Copied into instance fields before any fragment is built, so they hold this call's values
      // for the whole build.
      bPvConsideraDespesas = bPfConsideraDespesas;
      bPvDesconsideraServicos = bPfDesconsideraServicos;

      string sPvOpPosterior, sPvOpAnterior, sPvCols, sPvCols2, sPvCols3, sPvSelectOrder;
      bool bFechamentoFiscal = false;

      // This sentinel is not a real situation list. It clears the situation filter and marks a
      // fiscal closing run, which drops the store filter on movements in the past-dates shape.
      if (sPfSituacoes == "Motivo06SPEDFiscal") {
        sPfSituacoes = string.Empty;
        bFechamentoFiscal = true;
      }

      // In the past-dates shape the company and store come from the movement header (MC), so a
      // vehicle counts at the store where its last movement happened. In the current shape they
      // come from the vehicle's origin store. sPvCols3 repeats them under the aliases
      // QuebraEmpresa and QuebraRevenda in either case.
      if (bPfDatasPassadas) {
        sPvCols = "MC.EMPRESA, MC.REVENDA, ";
        sPvCols3 = ", MC.EMPRESA QuebraEmpresa, MC.REVENDA QuebraRevenda ";
      } else {
        sPvCols = "VV.EMPRESA, VV.REVENDA_ORIGEM RevendaOrigem, ";
        sPvCols3 = ", VV.EMPRESA QuebraEmpresa, VV.REVENDA_ORIGEM QuebraRevenda ";
      }
      // iPfSelecao only changes the column order of sPvOrdem, which becomes both the leading
      // select list and the sort order. 0 sorts by vehicle, 1 by chassis, 2 by entry date and 3 by
      // situation first. For any other value this switch leaves sPvOrdem with the value it held
      // before the call.
      switch (iPfSelecao) {
      case 0:
        sPvOrdem = sPvCols + "VV.NOVO_USADO NovoUsado, VV.VEICULO, VV.CHASSI, VV.POSICAO_FISCAL PosicaoFiscal, VV.COD_SEGMENTO_NCM CodSegmentoNCM ";
        break;
      case 1:
        sPvOrdem = sPvCols + "VV.NOVO_USADO NovoUsado, VV.CHASSI, VV.VEICULO, VV.POSICAO_FISCAL PosicaoFiscal, VV.COD_SEGMENTO_NCM CodSegmentoNCM ";
        break;
      case 2:
        sPvOrdem = sPvCols + "VV.NOVO_USADO NovoUsado, VV.DTA_ENTRADA DtaEntrada, VV.CHASSI, VV.VEICULO, VV.POSICAO_FISCAL PosicaoFiscal, VV.COD_SEGMENTO_NCM CodSegmentoNCM ";
        break;
      case 3:
        sPvOrdem = sPvCols + "VV.SITUACAO, VV.NOVO_USADO NovoUsado, VV.VEICULO, VV.CHASSI, VV.POSICAO_FISCAL PosicaoFiscal, VV.COD_SEGMENTO_NCM CodSegmentoNCM ";
        break;
      }

      // In the past-dates shape the entry-date sort uses the movement date instead of the
      // vehicle's entry date, because each row stands for a movement.
      if (iPfSelecao == 2 & bPfDatasPassadas)
        sPvOrdem = sPvCols + "VV.NOVO_USADO NovoUsado, MC.DTA_ENTRADA_SAIDA DtaEntradaSaida, VV.CHASSI, VV.VEICULO, VV.POSICAO_FISCAL PosicaoFiscal, VV.COD_SEGMENTO_NCM CodSegmentoNCM ";

      // Turns the select list into an ORDER BY of aliases. Qualifiers are stripped, then any
      // column name that has an alias is removed. For example, selection 0 in the current shape
      // ends as "EMPRESA,  RevendaOrigem,  NovoUsado, VEICULO, CHASSI,  PosicaoFiscal,
      // CodSegmentoNCM ".
      sPvSelectOrder = sPvOrdem.Replace("MC.", string.Empty).Replace("VV.", string.Empty);
      // DTA_ENTRADA_SAIDA must be removed before DTA_ENTRADA. DTA_ENTRADA is its prefix, so the
      // other order would leave a stray "_SAIDA" in the sort list.
      sPvSelectOrder = sPvSelectOrder.Replace("NOVO_USADO", "").Replace("POSICAO_FISCAL", "").Replace("COD_SEGMENTO_NCM", "").Replace("DTA_ENTRADA_SAIDA", "").Replace("DTA_ENTRADA", "").Replace("REVENDA_ORIGEM", "");

      // CEST looked up from the fiscal classification, with a null NCM segment treated as segment
      // 1. CESTItem is the value stored on the vehicle itself.
      sPvCols2 = " , (select PCF.CEST       from PEC_CLASS_FISCAL PCF      where PCF.CLASSIFICACAO    = VV.POSICAO_FISCAL        and PCF.COD_SEGMENTO_NCM = COALESCE(VV.COD_SEGMENTO_NCM, 1)) CEST,  VV.CEST CESTItem ";

      // Both engines format dates as year/month/day text (SQL Server style 111 gives the same
      // layout). A text that starts with the date therefore sorts chronologically, which is what
      // MAX over DADOS relies on to pick the latest movement.
      if (DbContext.IsOracle()) {
        sPvDtaEntr = "TO_CHAR(VV.DTA_ENTRADA,'YYYY/MM/DD')";
        sPvDtaEntrSai = "TO_CHAR(MC.DTA_ENTRADA_SAIDA,'YYYY/MM/DD')";
        // Aggregated form for the grouped past-dates query. DADOS joins the date, the transaction
        // type and the invoice number, and the type is returned on its own as well.
        sPvTipo = "MAX(TO_CHAR(MC.DTA_ENTRADA_SAIDA,'YYYY/MM/DD')||TT.TIPO||MC.NUMERO_NOTA_FISCAL) DADOS, TT.TIPO ";
        // Non-aggregated form for the current shape. The entry invoice is always tagged 'E'.
        sPvTipo1 = "TO_CHAR(VV.DTA_ENTRADA,'YYYY/MM/DD') || 'E' || VV.NUMERO_NOTA_NFENTRADA DADOS, 'E' TIPO ";
      } else {
        sPvDtaEntr = "convert(varchar, VV.DTA_ENTRADA, 111)";
        sPvDtaEntrSai = "convert(varchar, MC.DTA_ENTRADA_SAIDA, 111)";
        // On SQL Server the invoice number is cast to varchar. Without the cast, + with a numeric
        // operand would not concatenate text.
        sPvTipo = "max(convert(varchar, MC.DTA_ENTRADA_SAIDA, 111)+TT.TIPO+cast(MC.NUMERO_NOTA_FISCAL as varchar)) DADOS, TT.TIPO ";
        sPvTipo1 = "convert(varchar, VV.DTA_ENTRADA, 111) + 'E' + cast(VV.NUMERO_NOTA_NFENTRADA as varchar) DADOS, 'E' TIPO";
      }

      // A movement is identified by its original operation when there is one, otherwise by its own
      // operation. Both the outer row (MC) and the last-movement subquery (MC2) use the same rule,
      // so they can be compared.
      sPvOpPosterior = "COALESCE(MC.OPERACAO_ORIGINAL, MC.OPERACAO)";
      sPvOpAnterior = "COALESCE(MC2.OPERACAO_ORIGINAL, MC2.OPERACAO)";
      // Builds the paid/pending column from the vehicle's entry invoice. If the invoice has no
      // financial titles the result is ''. If the sum of its titles is greater than the sum of the
      // payments it is 'Pend.', otherwise 'Pago '. Example: titles of 1000 against payments of 600
      // give 'Pend.'; payments of 1000 give 'Pago '.
      if (bPfSituacaoPagar) {
        // With the reference option, only payments made on or before the inventory date count, so
        // a title paid later shows as pending.
        if (bPfSituacaoPagarReferencia)
          sPvConsOrigem = " FP.DTA_PAGAMENTO <= " + sPvData + " AND ";

        // Every branch is cast to varchar(5), so the CASE has a single result type on both
        // engines.
        sPvFunction = "     case when (Select count(MC.NUMERO_NOTA_FISCAL)" + "                  from FAT_MOVIMENTO_CAPA MC, FIN_TITULO FI" + "                where MC.EMPRESA = VV.EMPRESA_NFENTRADA" + "                   and MC.REVENDA = VV.REVENDA_NFENTRADA" + "                   and MC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "                   and MC.SERIE_NOTA_FISCAL  = VV.SERIE_NOTA_NFENTRADA" + "                    and MC.TIPO_TRANSACAO     = VV.TIPO_TRANSACAO_NFENTRADA" + "                and MC.CONTADOR           = VV.CONTADOR_NFENTRADA" + "                      and FI.EMPRESA  = MC.EMPRESA" + "                             and FI.REVENDA  = MC.REVENDA" + "                             and FI.OPERACAO = MC.OPERACAO) > 0" + "              then" + "                                                         case when coalesce((select sum(FI.VAL_TITULO)" + "                                                 from FIN_TITULO FI, FAT_MOVIMENTO_CAPA MC" + "                                 where MC.EMPRESA = VV.EMPRESA_NFENTRADA" + "                                     and MC.REVENDA = VV.REVENDA_NFENTRADA" + "                                     and MC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "                                    and MC.SERIE_NOTA_FISCAL  = VV.SERIE_NOTA_NFENTRADA" + "                                     and MC.TIPO_TRANSACAO     = VV.TIPO_TRANSACAO_NFENTRADA" + "                                 and MC.CONTADOR           = VV.CONTADOR_NFENTRADA" + "                                       and FI.EMPRESA  = MC.EMPRESA" + "                                              and FI.REVENDA  = MC.REVENDA" + "                                              and FI.OPERACAO = MC.OPERACAO),0) >" + "                            coalesce((select sum(FP.VAL_PAGAMENTO)" + "                                from FIN_TITULO_PAGAMENTO FP, FIN_TITULO FI,  FAT_MOVIMENTO_CAPA MC" + "                                       where  " + sPvConsOrigem + "                                      MC.EMPRESA = VV.EMPRESA_NFENTRADA" + "                                     and MC.REVENDA = VV.REVENDA_NFENTRADA" + "                                     and MC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "                                    and MC.SERIE_NOTA_FISCAL  = VV.SERIE_NOTA_NFENTRADA" + "                                     and MC.TIPO_TRANSACAO     = VV.TIPO_TRANSACAO_NFENTRADA" + "                                 and MC.CONTADOR           = VV.CONTADOR_NFENTRADA" + "                                       and FI.EMPRESA  = FP.EMPRESA" + "                                          and FI.REVENDA  = FP.REVENDA" + "                                          and FI.TITULO   = FP.TITULO" + "                                           and FI.DUPLICATA= FP.DUPLICATA" + "                                        and FI.TIPO     = FP.TIPO" + "                                             and FI.CLIENTE  = FP.CLIENTE" + "                                          and FI.EMPRESA  = MC.EMPRESA" + "                                          and FI.REVENDA  = MC.REVENDA" + "                                          and FI.OPERACAO = MC.OPERACAO) ,0)" + "                   then cast('Pend.' as varchar(5))" + "                           else cast('Pago ' as varchar(5))" + "                      end" + "                                                      else cast('' as varchar(5))" + "                         end   ";
      }

      // The identification comes from OFI_FICHA_SEGUIMENTO by chassis. Without the option an empty
      // literal fills the slot, so the result always has the same columns.
      if (bPfIdentificacao)
        sPvIdentificacao = " ,(select IDENTIFICACAO      from OFI_FICHA_SEGUIMENTO     where CHASSI = VV.CHASSI) IDENTIFICACAO ";
      else
        sPvIdentificacao = ", '' IDENTIFICACAO ";

      // Past-dates shape. It joins each vehicle to its finished movements up to the date and
      // groups the rows. Columns that are not grouped are wrapped in MAX.
      if (bPfDatasPassadas) {
        sPvSQL = $"    SELECT\n" + $"\t                                0 IndicaPropriedade,\n" + $"                                    {sPvOrdem}\n" + $"                                    {sPvCols3}\n" + $"                                    {sPvCols2}\n" + $"                                    {sPvIdentificacao},\n" + $"\t                                CAST(MO.DES_MODELO AS varchar(50)) DesModelo,\n" + $"\t                                VV.FORMULA,\n" + $"\t                                VV.CATEGORIA_VEICULO CategoriaVeiculo,\n" + $"\t                                MO.MODELO, ";

        // The brand column is added only when the instance flag bPbMontaSQLMostraMarca is set. The
        // matching GROUP BY entry is added under the same flag further down.
        if (bPbMontaSQLMostraMarca) {
          sPvSQL += " VF.MARCA, ";
        }

        // sPvFunction is a per-row expression, so it needs MAX to be valid in the grouped query.
        // In the current shape it is used as is.
        if (bPfSituacaoPagar)
          sPvSQL = sPvSQL + " MAX(" + sPvFunction + ") SituacaoPagar, ";
        else
          sPvSQL += " CAST('' AS varchar(1)) SituacaoPagar,";

        // Cleared here. Only the current shape stores its cost fragment in this field.
        sPvSQLValCustoContabilGoupBy = string.Empty;

        // Cost as of the date, counting expenses. If the vehicle's cost equals the movement cost,
        // that cost is used. If the vehicle has a finished consignment ('C') movement, the cost is
        // the sum of normal entries up to the date when such a movement exists after the date
        // (otherwise the vehicle cost), plus freight up to the date. Without any 'C' movement it
        // is the movement cost plus cost-composing expenses up to the date.
        if (bPfConsideraDespesas) {
          // As coded, an expense whose sign is '-' is added and one whose sign is '+' is
          // subtracted. Example: a movement cost of 50000 with a '-' expense of 1200 and a '+'
          // expense of 300 gives 50900. Later adjustments are added and the DesconsideraServicos
          // fragment is subtracted after the CASE.
          sPbSQLValCustoContabil = "       MAX(((CASE WHEN VV.VAL_CUSTO_CONTABIL = MV.VAL_CUSTO" + "            THEN VV.VAL_CUSTO_CONTABIL" + "            ELSE CASE WHEN (SELECT COUNT(V1.VEICULO)" + "                              FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                             WHERE C1.EMPRESA = V1.EMPRESA" + "                               AND C1.REVENDA = V1.REVENDA" + "                               AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                               AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                               AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                               AND C1.CONTADOR = V1.CONTADOR" + "                               AND C1.MODALIDADE = 'C'" + "                               AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                               AND C1.STATUS  = 'F'" + "                               AND V1.VEICULO = VV.VEICULO) > 0" + "                      THEN CASE WHEN (SELECT COUNT(V1.VEICULO)" + "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                                       WHERE C1.EMPRESA = V1.EMPRESA" + "                                         AND C1.REVENDA = V1.REVENDA" + "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                                         AND C1.CONTADOR = V1.CONTADOR" + "                                         AND C1.MODALIDADE = 'C'" + "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                                         AND C1.STATUS  = 'F'" + "                                        AND C1.DTA_ENTRADA_SAIDA > " + sPvData + "                                         AND V1.VEICULO = VV.VEICULO) > 0" + "                                THEN (SELECT SUM(CASE WHEN V1.VAL_CUSTO = 0" + "                                                      THEN V1.VAL_TOTAL" + "                                                      ELSE V1.VAL_CUSTO" + "                                                 END)" + "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                                       WHERE C1.EMPRESA = V1.EMPRESA" + "                                         AND C1.REVENDA = V1.REVENDA" + "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                                         AND C1.CONTADOR = V1.CONTADOR" + "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                                         AND C1.STATUS  = 'F'" + "                                         AND (select TIPO_TRANSACAO from FAT_TIPO_TRANSACAO" + "                                              where TIPO_TRANSACAO = C1.TIPO_TRANSACAO" + "                                              and   SUBTIPO_TRANSACAO = 'N'" + "                                              and   TIPO = 'E') is not null" + "                                        AND C1.DTA_ENTRADA_SAIDA <= " + sPvData + "                                         AND V1.EMPRESA = VV.EMPRESA" + "                                         AND V1.VEICULO = VV.VEICULO)" + "                                ELSE VV.VAL_CUSTO_CONTABIL" + "                           END +" + "                                COALESCE((SELECT SUM(VAL_FRETE) FROM VEI_NOTA_FRETE" + "                                          WHERE  EMPRESA = MV.EMPRESA" + "                                          AND REVENDA    = MV.REVENDA" + "                                          AND VEICULO    = MV.VEICULO" + "                                         AND DTA_ENTRADA_SAIDA <= " + sPvData + "), 0)" + "                      ELSE MV.VAL_CUSTO + COALESCE((SELECT SUM(CASE WHEN DE.SINAL = '-'" + "                                                                THEN DP.VAL_DESPESA_VEICULO" + "                                                                ELSE CASE WHEN DE.SINAL = '+'" + "                                                                       THEN DP.VAL_DESPESA_VEICULO*-1" + "                                                                       ELSE 0" + "                                                                     END" + "                                                              END)" + "                                            FROM VEI_DESPESA_VEICULO DP," + "                                                 VEI_DESPESA DE" + "                                           WHERE DP.EMPRESA = DE.EMPRESA" + "                                             AND DP.DESPESA = DE.DESPESA" + "                                             AND DP.EMPRESA = MV.EMPRESA" + "                                             AND DP.VEICULO = MV.VEICULO" + "                                             AND DP.COMPOE_CUSTO_CONTABIL = 'S'" + "                                            AND DP.DTA_DESPESA_VEICULO <= " + sPvData + "                                            AND EXISTS" + "                                                (SELECT VC.FORMULA" + "                                                   FROM VEI_VEICULO_CUSTEIO VC," + "                                                        VEI_FORMULA_LINHA FL" + "                                                  WHERE VC.EMPRESA = DP.EMPRESA" + "                                                    AND VC.VEICULO = DP.VEICULO" + "                                                    AND FL.INCIDENCIA = 'O'" + "                                                    AND FL.CUSTO_CONTABIL = '+'" + "                                                    AND FL.STATUS = 'A')),0)" + "                  END       END))+ COALESCE(AJST.VAL_AJUSTE_POSTERIOR,0)" + $"                  - ({DesconsideraServicos("VV.EMPRESA", "VV.REVENDA_ORIGEM", "VV.CHASSI")})) ValCustoContabil, ";
        } else {
          // Same as the branch above, except that without a 'C' movement the movement cost alone
          // is used. It falls back to the movement total when the cost is 0, and no expenses are
          // added.
          sPbSQLValCustoContabil = "       MAX(((CASE WHEN (VV.VAL_CUSTO_CONTABIL = MV.VAL_CUSTO)" + "             THEN VV.VAL_CUSTO_CONTABIL" + "            ELSE CASE WHEN (SELECT COUNT(V1.VEICULO)" + "                              FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                             WHERE C1.EMPRESA = V1.EMPRESA" + "                               AND C1.REVENDA = V1.REVENDA" + "                               AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                               AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                               AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                               AND C1.CONTADOR = V1.CONTADOR" + "                               AND C1.MODALIDADE = 'C'" + "                               AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                               AND C1.STATUS  = 'F'" + "                               AND V1.VEICULO = VV.VEICULO) > 0" + "                      THEN CASE WHEN (SELECT COUNT(V1.VEICULO)" + "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                                       WHERE C1.EMPRESA = V1.EMPRESA" + "                                         AND C1.REVENDA = V1.REVENDA" + "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                                         AND C1.CONTADOR = V1.CONTADOR" + "                                         AND C1.MODALIDADE = 'C'" + "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                                         AND C1.STATUS  = 'F'" + "                                        AND C1.DTA_ENTRADA_SAIDA > " + sPvData + "                                         AND V1.VEICULO = VV.VEICULO) > 0" + "                                THEN (SELECT SUM(CASE WHEN V1.VAL_CUSTO = 0" + "                                                      THEN V1.VAL_TOTAL" + "                                                      ELSE V1.VAL_CUSTO" + "                                                 END)" + "                                        FROM FAT_MOVIMENTO_CAPA C1, FAT_MOVIMENTO_VEICULO V1" + "                                       WHERE C1.EMPRESA = V1.EMPRESA" + "                                         AND C1.REVENDA = V1.REVENDA" + "                                         AND C1.NUMERO_NOTA_FISCAL = V1.NUMERO_NOTA_FISCAL" + "                                         AND C1.SERIE_NOTA_FISCAL = V1.SERIE_NOTA_FISCAL" + "                                         AND C1.TIPO_TRANSACAO = V1.TIPO_TRANSACAO" + "                                         AND C1.CONTADOR = V1.CONTADOR" + "                                         AND C1.SERIE_NOTA_FISCAL <> 'EV'" + "                                         AND C1.STATUS  = 'F'" + "                                         AND (select TIPO_TRANSACAO from FAT_TIPO_TRANSACAO" + "                                              where TIPO_TRANSACAO = C1.TIPO_TRANSACAO" + "                                              and   SUBTIPO_TRANSACAO = 'N'" + "                                              and   TIPO = 'E') is not null" + "                                        AND C1.DTA_ENTRADA_SAIDA <= " + sPvData + "                                         AND V1.EMPRESA = VV.EMPRESA" + "                                         AND V1.VEICULO = VV.VEICULO)" + "                                ELSE VV.VAL_CUSTO_CONTABIL" + "                           END +" + "                                COALESCE((SELECT SUM(VAL_FRETE) FROM VEI_NOTA_FRETE" + "                                          WHERE  EMPRESA = MV.EMPRESA" + "                                          AND REVENDA    = MV.REVENDA" + "                                          AND VEICULO    = MV.VEICULO" + "                                         AND DTA_ENTRADA_SAIDA <= " + sPvData + "), 0)" + "                  ELSE CASE" + "                          WHEN MV.VAL_CUSTO = 0 THEN" + "                               MV.VAL_TOTAL" + "                          ELSE" + "                               MV.VAL_CUSTO" + "                        END" + "                  END       END))+ COALESCE(AJST.VAL_AJUSTE_POSTERIOR,0)" + $"                  - ({DesconsideraServicos("VV.EMPRESA", "VV.REVENDA_ORIGEM", "VV.CHASSI")})) ValCustoContabil, ";
        }

        // The entry CFOP is taken from the vehicle's line on its entry invoice. MAX keeps it valid
        // in the grouped query.
        sPbSQLValCustoContabil += "            MAX((SELECT MAX(MV2.CODFISCAL_OPERACAO)" + "               FROM   FAT_MOVIMENTO_VEICULO MV2" + "                      WHERE  MV2.EMPRESA = VV.EMPRESA_NFENTRADA" + "             AND    MV2.REVENDA = VV.REVENDA_NFENTRADA" + "             AND    MV2.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "              AND    MV2.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA" + "               AND    MV2.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA" + "                AND    MV2.CONTADOR = VV.CONTADOR_NFENTRADA" + "                           AND    MV2.VEICULO = VV.VEICULO)) CFOPEntrada,           ";

        // sPbSQLValCustoContabil is an instance field, so the cost fragment built here stays on
        // the object after the call.
        sPvSQL = sPvSQL + sPbSQLValCustoContabil + sPvTipo;
        // The MC join holds the movement rules: the given company, the given stores (dropped for
        // fiscal closing), series other than 'EV', status 'F', modality other than 'C', and a date
        // up to the inventory date. With bCat42 the comparison is strict, so movements on the
        // inventory date itself are left out.
        sPvSQL = sPvSQL + "  FROM VEI_VEICULO VV" + "       JOIN FAT_MOVIMENTO_VEICULO MV ON (VV.EMPRESA = MV.EMPRESA AND VV.VEICULO = MV.VEICULO)" + "       JOIN FAT_MOVIMENTO_CAPA    MC ON ( MV.EMPRESA = MC.EMPRESA AND MV.REVENDA = MC.REVENDA AND MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL" + "                                           AND MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL AND MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO AND MV.CONTADOR = MC.CONTADOR " + $"                                         AND MC.EMPRESA = {iPfEmpresa}" + "                                         " + (!bFechamentoFiscal ? "AND MC.REVENDA in (" + sPfRevendas + ") " : "") + "                                          AND MC.SERIE_NOTA_FISCAL <> 'EV'" + "                                          AND MC.STATUS  = 'F'" + "                                          AND MC.MODALIDADE <> 'C'" + "                                         AND MC.DTA_ENTRADA_SAIDA " + (bCat42 ? " < " : " <= ") + " " + sPvData + "                                      )" + "       JOIN VEI_MODELO         MO ON (VV.EMPRESA = MO.EMPRESA AND VV.MODELO  = MO.MODELO)" + "       JOIN FAT_TIPO_TRANSACAO TT ON (MC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO)" + "       JOIN VEI_FAMILIA        VF ON (VF.EMPRESA = MO.EMPRESA AND VF.FAMILIA = MO.FAMILIA)" + "       LEFT JOIN (SELECT V.VEICULO, SUM(V.VAL_TOTAL*CASE WHEN T.TIPO = 'S' THEN 1 ELSE -1 END) VAL_AJUSTE_POSTERIOR" + "                   FROM FAT_MOVIMENTO_VEICULO V" + "                        JOIN FAT_TIPO_TRANSACAO T ON (V.TIPO_TRANSACAO = T.TIPO_TRANSACAO AND T.SUBTIPO_TRANSACAO = 'A' )" + "                       JOIN FAT_MOVIMENTO_CAPA C ON (V.EMPRESA = C.EMPRESA AND V.REVENDA = C.REVENDA AND V.NUMERO_NOTA_FISCAL = C.NUMERO_NOTA_FISCAL" + "                                                       AND V.SERIE_NOTA_FISCAL = C.SERIE_NOTA_FISCAL AND V.TIPO_TRANSACAO = C.TIPO_TRANSACAO AND V.CONTADOR = C.CONTADOR" + "                                                       AND C.SERIE_NOTA_FISCAL <> 'EV'" + "                                                      AND C.STATUS  = 'F'" + "                                                      AND C.MODALIDADE <> 'C'" + "                                                     AND C.DTA_ENTRADA_SAIDA " + (bCat42 ? " < " : " <= ") + " " + sPvData + "                                                      )" + "                   WHERE 1 = 1" + "                   GROUP BY V.VEICULO" + "                   ) AJST ON (AJST.VEICULO = VV.VEICULO)" + "   WHERE 1 = 1 ";

        // Keeps only the row whose operation equals the highest operation among the vehicle's
        // qualifying movements. Qualifying means finished, not an adjustment (subtype 'A') and
        // dated up to the inventory date. The inner scalar subquery returns null for a movement
        // that does not qualify, and MAX ignores nulls.
        sPvSelectPrincipal = $"  AND {sPvOpPosterior} = (SELECT MAX((SELECT {sPvOpAnterior} FROM FAT_MOVIMENTO_CAPA MC2, FAT_TIPO_TRANSACAO TT2 " + "                                WHERE MV2.EMPRESA = MC2.EMPRESA" + "                                 AND MV2.REVENDA = MC2.REVENDA" + "                                 AND MV2.NUMERO_NOTA_FISCAL = MC2.NUMERO_NOTA_FISCAL" + "                                 AND MV2.SERIE_NOTA_FISCAL = MC2.SERIE_NOTA_FISCAL" + "                                 AND MV2.TIPO_TRANSACAO = MC2.TIPO_TRANSACAO" + "                                 AND MV2.CONTADOR = MC2.CONTADOR " + $"                               AND MC2.EMPRESA = {iPfEmpresa}" + "                               " + (!bFechamentoFiscal ? " AND MC2.REVENDA in (" + sPfRevendas + ") " : "") + "                                AND MC2.SERIE_NOTA_FISCAL <> 'EV'" + "                                AND MC2.STATUS  = 'F'" + "                                AND MC2.MODALIDADE <> 'C'" + "                                AND TT2.TIPO_TRANSACAO = MC2.TIPO_TRANSACAO AND TT2.SUBTIPO_TRANSACAO <> 'A'" + "                                AND MC2.DTA_ENTRADA_SAIDA " + (bCat42 ? " < " : " <= ") + " " + sPvData;

        // The transaction-type filter is appended to both the outer query and the inner MC2
        // subquery, so the last movement is chosen among the same types. This must run before the
        // inner subquery is closed below.
        if (!string.IsNullOrEmpty(sPfTipoTransacao)) {
          sPvSQL = sPvSQL + " AND MC.TIPO_TRANSACAO IN (" + sPfTipoTransacao + ")";
          sPvSelectPrincipal = sPvSelectPrincipal + " AND MC2.TIPO_TRANSACAO IN (" + sPfTipoTransacao + ")";
        }

        // Closes the inner scalar subquery and MAX, then correlates the movement list with the
        // current vehicle. The outer parenthesis is closed when this fragment is appended to the
        // query.
        sPvSelectPrincipal += "))" + "                  FROM FAT_MOVIMENTO_VEICULO MV2" + "                     WHERE  MV2.EMPRESA = VV.EMPRESA" + "                     AND MV2.VEICULO = VV.VEICULO ";
        
        if (!string.IsNullOrEmpty(sPfSituacoes)) {
          sPvSQL = sPvSQL + " AND VV.SITUACAO IN (" + sPfSituacoes + ")";
      }
        if (!string.IsNullOrEmpty(sPfCategoriaVeiculo)) {
          sPvSQL = sPvSQL + " AND VV.CATEGORIA_VEICULO IN (" + sPfCategoriaVeiculo + ")";
      }
        if (!string.IsNullOrEmpty(sPfCategoriaVeiculoDesconsiderar)) {
          sPvSQL = sPvSQL + " AND VV.CATEGORIA_VEICULO NOT IN(" + sPfCategoriaVeiculoDesconsiderar + ")";
      }
        // "N" keeps only vehicles whose family brand equals the brand of the movement's store. Any
        // other non-empty value keeps only the other brands.
        if (!string.IsNullOrEmpty(sPfOutrasMarcas)) {
        if (sPfOutrasMarcas == "N") {
            sPvSQL += " AND VF.MARCA = (select GR2.MARCA" + "                    from GER_REVENDA GR2" + "                   where GR2.EMPRESA = MC.EMPRESA" + "                     and GR2.REVENDA = MC.REVENDA)";
          } else {
          sPvSQL += " AND VF.MARCA <> (select GR2.MARCA" + "                    from GER_REVENDA GR2" + "                   where GR2.EMPRESA = MC.EMPRESA" + "                     and GR2.REVENDA = MC.REVENDA)";
        }
      
        } if (bPfRevendaBiMarca) {
        if (sPfMarca == "CITR") {
          sPvSQL += " AND VF.MARCA = 'CITR'";
          }
        if (sPfMarca == "CITR_OUTROS") {
          sPvSQL += " AND VF.MARCA <> 'PEUG'";
          }
        if (sPfMarca == "PEUG") {
          sPvSQL += " AND VF.MARCA = 'PEUG'";
          }
        if (sPfMarca == "PEUG_OUTROS") {
          sPvSQL += " AND VF.MARCA <> 'CITR'";
        }
      }
        if (!string.IsNullOrEmpty(sPfModelos)) {
          sPvSQL = sPvSQL + " AND VV.MODELO IN (" + sPfModelos + ")";
      }

        // 0 keeps new vehicles ('N') and 1 keeps used ones ('U'). Any other value keeps both.
        switch (iPfTipoVeiculo) {
        case 0:
          sPvSQL += " and VV.NOVO_USADO = 'N'";
          break;
        case 1:
          sPvSQL += " and VV.NOVO_USADO = 'U'";
          break;
      }

        // The vehicle list is turned into an IN predicate by CNPUtils.AjustaInSelect, and that
        // predicate is ANDed to the filters.
        if (!string.IsNullOrEmpty(sPfVeiculos)) {
          sPvSQL = sPvSQL + " AND " + CNPUtils.AjustaInSelect("VV.VEICULO", sPfVeiculos, "in", 900, true);
      }

        // GROUP BY needs the qualified expressions rather than aliases, so only the alias words
        // are stripped from sPvOrdem. DtaEntradaSaida goes before DtaEntrada for the same prefix
        // reason as above.
        String sPvAux = sPvOrdem.Replace("NovoUsado", "").Replace("PosicaoFiscal", "").Replace("CodSegmentoNCM", "").Replace("DtaEntradaSaida", "").Replace("DtaEntrada", "").Replace("RevendaOrigem", "");

        // Appends the last-movement condition with its closing parenthesis, then groups by every
        // select column that is not wrapped in MAX.
        sPvSQL += $"{sPvSelectPrincipal})" +
                  $" AND 1 = 1" +
		              $" GROUP BY {sPvAux}, MO.DES_MODELO, VV.EMPRESA, VV.FORMULA, TT.TIPO,  VV.CEST, VV.CATEGORIA_VEICULO, MO.MODELO ";
      if (bPbMontaSQLMostraMarca) {
        sPvSQL += " , VF.MARCA ";
      }

      // Sorts by the aliases worked out at the start, then by CEST.
      if (bPfOrdenar)
        sPvSQL = sPvSQL + " ORDER BY " + sPvSelectOrder + " ,  CEST";

	} else {
        // Current shape: one row per vehicle, read from the vehicle, model and family tables, with
        // no movement join and no grouping.
        sPvSQL = sPvSQL + "SELECT 0 IndicaPropriedade," + sPvOrdem + sPvCols3 + " , COALESCE((select CEST from PEC_CLASS_FISCAL" + "                                    where VV.POSICAO_FISCAL = CLASSIFICACAO" + $"                               and COD_SEGMENTO_NCM = COALESCE(VV.COD_SEGMENTO_NCM, 1)), Null) CEST,  VV.CEST CESTItem {sPvIdentificacao}" + "     ,   cast(MO.DES_MODELO as varchar (50)) DesModelo,  VV.FORMULA, VV.CATEGORIA_VEICULO CategoriaVeiculo,  MO.MODELO, ";
        if (bPbMontaSQLMostraMarca) {
          sPvSQL += " VF.MARCA, ";
        }
        // Cost is the vehicle's stored accounting cost minus the DesconsideraServicos fragment.
        // The entry CFOP needs no MAX because nothing is grouped.
        sPbSQLValCustoContabil = " (VV.VAL_CUSTO_CONTABIL - " + DesconsideraServicos("VV.EMPRESA", "VV.REVENDA_ORIGEM", "VV.CHASSI") + ") ValCustoContabil, " + "            (SELECT MV2.CODFISCAL_OPERACAO" + "                    FROM   FAT_MOVIMENTO_VEICULO MV2" + "                      WHERE  MV2.EMPRESA = VV.EMPRESA_NFENTRADA" + "             AND    MV2.REVENDA = VV.REVENDA_NFENTRADA" + "             AND    MV2.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "              AND    MV2.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA" + "               AND    MV2.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA" + "                AND    MV2.CONTADOR = VV.CONTADOR_NFENTRADA" + "                           AND    MV2.VEICULO = VV.VEICULO) CFOPEntrada,            ";

        // The cost fragment is also kept in the group-by field on the object.
        sPvSQLValCustoContabilGoupBy = sPbSQLValCustoContabil;
        sPvSQL = sPvSQL + sPbSQLValCustoContabil;

        // sPvFunction is empty unless the paid/pending option was set, in which case an empty
        // placeholder column is used instead.
        if (string.IsNullOrEmpty(sPvFunction))
          sPvSQL += " cast('' as varchar(1))  SituacaoPagar, ";
        else
          sPvSQL = sPvSQL + sPvFunction + " SituacaoPagar, ";

        // DADOS uses the vehicle's entry invoice when that invoice exists as a movement header.
        // Otherwise it falls back to the latest finished transfer entry (type 'E', subtype 'T') of
        // the vehicle at its origin store. Either way it is tagged 'E'.
        sPvDados = "  (CASE WHEN (Select COUNT(NUMERO_NOTA_FISCAL) from FAT_MOVIMENTO_CAPA" + "              where EMPRESA = VV.EMPRESA_NFENTRADA" + "                and REVENDA = VV.REVENDA_NFENTRADA" + "                and NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA" + "                and SERIE_NOTA_FISCAL  = VV.SERIE_NOTA_NFENTRADA" + "                and TIPO_TRANSACAO     = VV.TIPO_TRANSACAO_NFENTRADA" + "                and CONTADOR           = VV.CONTADOR_NFENTRADA) > 0";

        // The concatenation operator differs between engines: + with explicit casts on SQL Server,
        // || on Oracle.
        if (DbContext.IsSqlServer())
          sPvDados = sPvDados + "       THEN " + sPvDtaEntr + " +'E'+cast(VV.NUMERO_NOTA_NFENTRADA as varchar)" + "       ELSE (Select MAX(" + sPvDtaEntrSai + " +'E'+cast(MC.NUMERO_NOTA_FISCAL as varchar))";
        else
          sPvDados = sPvDados + "       THEN " + sPvDtaEntr + " ||'E'||VV.NUMERO_NOTA_NFENTRADA" + "       ELSE (Select MAX(" + sPvDtaEntrSai + " ||'E'||MC.NUMERO_NOTA_FISCAL)";

        sPvDados += "               from FAT_MOVIMENTO_VEICULO MV, FAT_MOVIMENTO_CAPA MC, FAT_TIPO_TRANSACAO TT" + "              where MV.EMPRESA = VV.EMPRESA" + "                and MV.REVENDA = VV.REVENDA_ORIGEM" + "                and MV.VEICULO = VV.VEICULO" + "                and MC.EMPRESA = MV.EMPRESA" + "                and MC.REVENDA = MV.REVENDA" + "                and MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL" + "                and MC.SERIE_NOTA_FISCAL  = MV.SERIE_NOTA_FISCAL" + "                and MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO" + "                and MC.CONTADOR       = MV.CONTADOR" + "                and MC.STATUS = 'F'" + "                and TT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO" + "                and TT.TIPO = 'E'" + "                and TT.SUBTIPO_TRANSACAO = 'T')  END) DADOS,";

        // This store filter is always applied here, even in a fiscal closing run.
        sPvSQL = sPvSQL + sPvDados + sPvTipo1 + "  FROM VEI_VEICULO VV," + "       VEI_MODELO MO," + "       VEI_FAMILIA VF" + " WHERE VV.EMPRESA = MO.EMPRESA" + "   AND VV.MODELO  = MO.MODELO" + "   AND VF.EMPRESA = MO.EMPRESA" + "   AND VF.FAMILIA  = MO.FAMILIA" + "  AND VV.EMPRESA = " + iPfEmpresa.ToString() + "   AND VV.REVENDA_ORIGEM in (" + sPfRevendas + ") ";
        
        if (!string.IsNullOrEmpty(sPfSituacoes)) {
          sPvSQL = sPvSQL + " AND VV.SITUACAO IN (" + sPfSituacoes + ")";
      }
        if (!string.IsNullOrEmpty(sPfCategoriaVeiculo)) {
          sPvSQL = sPvSQL + " AND VV.CATEGORIA_VEICULO IN (" + sPfCategoriaVeiculo + ")";
      }
        if (!string.IsNullOrEmpty(sPfCategoriaVeiculoDesconsiderar)) {
          sPvSQL = sPvSQL + " AND VV.CATEGORIA_VEICULO NOT IN(" + sPfCategoriaVeiculoDesconsiderar + ")";
      }
        if (!string.IsNullOrEmpty(sPfOutrasMarcas)) {
          if (sPfOutrasMarcas == "N") {
          // The brand rule matches the past-dates shape, but compares against the brand of the
          // vehicle's origin store, because there is no movement header in this query.
          sPvSQL = sPvSQL + " AND VF.MARCA = (select GR2.MARCA" + "                    from GER_REVENDA GR2" + "                   where GR2.EMPRESA =  " + iPfEmpresa.ToString() + "                    and GR2.REVENDA = VV.REVENDA_ORIGEM) ";
        } else
          sPvSQL = sPvSQL + " AND VF.MARCA <> (select GR2.MARCA" + "                    from GER_REVENDA GR2" + "                   where GR2.EMPRESA =  " + iPfEmpresa.ToString() + "                    and GR2.REVENDA = VV.REVENDA_ORIGEM) ";
      }

        // Same two-brand selection as in the past-dates shape.
        if (bPfRevendaBiMarca) {
          if (sPfMarca == "CITR")
            sPvSQL += " AND VF.MARCA = 'CITR'";
          if (sPfMarca == "CITR_OUTROS")
            sPvSQL += " AND VF.MARCA <> 'PEUG'";
          if (sPfMarca == "PEUG")
            sPvSQL += " AND VF.MARCA = 'PEUG'";
          if (sPfMarca == "PEUG_OUTROS")
            sPvSQL += " AND VF.MARCA <> 'CITR'";
      }
        if (!string.IsNullOrEmpty(sPfModelos)) {
          sPvSQL = sPvSQL + " AND VV.MODELO IN (" + sPfModelos + ")";
      }

        // Same new/used mapping as in the past-dates shape.
        switch (iPfTipoVeiculo) {
        case 0:
          sPvSQL += " and VV.NOVO_USADO = 'N'";
          break;
        case 1:
          sPvSQL += " and VV.NOVO_USADO = 'U'";
          break;
      }

        if (!string.IsNullOrEmpty(sPfVeiculos)) {
          sPvSQL = sPvSQL + "   and " + CNPUtils.AjustaInSelect("VV.VEICULO", sPfVeiculos, "in", 900, true);
      }

        // Same alias sort as the past-dates shape. There is no GROUP BY here because each vehicle
        // gives one row.
        if (bPfOrdenar)
          sPvSQL = sPvSQL + " order by " + sPvSelectOrder + " ,  CEST";
      }

      // Only the text is returned. The fragments stored in instance fields along the way stay on
      // the object until the next call.
      return sPvSQL;
    }
  }
}
