/*
 * Builds a warranty-claim report from the claim, claim-return, service-order and invoice tables.
 * It returns one summary line per claim with the sent, settled and advance amounts for parts and
 * labor. ConsultaRENNOTIASolicitacaoGarantia validates the request, then has BuscarInformacoesSG
 * build a SQL filter and fetch the detail rows, and folds each row into a growing result list.
 * Whenever company, dealership, service order or invoice changes between consecutive rows,
 * IncluiSGZerada runs for the group just left. It reuses the same filter text to add a line
 * numbered 0 holding invoice amounts not tied to any claim. The status list at the end is a fixed
 * lookup, separate from the query.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// DbContext, used by both queries, is not declared in this class and comes from BaseModulo.
    /// </summary>
    public class RENNOTIASolicitacaoGarantiaModulo : BaseModulo
    {
        /// <summary>
        /// Throws BeltaroException with status 412 when the filters are invalid or the query
        /// returns no rows. The result list is both the output and a lookup table: every row
        /// searches it for the line it belongs to. Lines appear in the order they were first
        /// created.
        /// </summary>
        public List<SGZeradaModel> ConsultaRENNOTIASolicitacaoGarantia(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
        {
            // A notaFiscalAnterior of 0 doubles as the "no group yet" marker. The first row fills
            // these fields instead of triggering IncluiSGZerada, and the flush after the loop runs
            // only when it is non-zero.
            int empresaAnterior = 0, revendaAnterior = 0, notaFiscalAnterior = 0, numOsAnterior = 0;
            // Holds the report date of the current group, so its line numbered 0 is dated like the
            // claim rows it follows.
            DateTime? dataAnterior = DateTime.MinValue, auxData;

            var result = new List<SGZeradaModel>();

            // Rejects a request with no date type or with an incomplete or reversed period before
            // any query is built.
            VerificaFiltrosConsultaRENNOTIASolicitacaoGarantia(request);

            string auxFiltro;
            // auxFiltro receives the WHERE fragment without the ORDER BY, so IncluiSGZerada can
            // apply the same restrictions.
            List<InformacoesSGModel> listaInformacoes = BuscarInformacoesSG(request, out auxFiltro);

            if (!listaInformacoes.Any())
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", statusCode: 412);

            foreach (var item in listaInformacoes)
            {
                // Working copies: the claim value and the reconsideration date may be cleared
                // below for this row alone, without altering item.
                decimal? vlrMobraSg = item.VlrSg;
                DateTime? dataReconsideracao = item.DtaPrevLiber;

                // For "all" or "paid" requests, a row with Status 'F' but no DtaPrevLiber is
                // dropped entirely. It adds no amounts and does not move the group tracking.
                if (request.Status == (int)enumSolicitacaoGarantiaStatus.Todas || request.Status == (int)enumSolicitacaoGarantiaStatus.Paga)
                    if (item.Status == 'F' && item.DtaPrevLiber == null)
                        continue;

                // For "pending" requests only 'F' rows pass. If such a row settles after
                // DataFinal, it still counts toward the sent amounts, but its settled value and
                // reconsideration date are cleared.
                if (request.Status == (int)enumSolicitacaoGarantiaStatus.Pendente)
                {
                    if (item.Status != 'F')
                        continue;

                    if (item.DtaBaixa > request.DataFinal)
                    {
                        vlrMobraSg = 0;
                        dataReconsideracao = null;
                    }
                }

                // Whatever status was requested, a row not in status 'F' never contributes a
                // settled value or a reconsideration mark; only its sent amount counts.
                if (item.Status != 'F')
                {
                    vlrMobraSg = 0;
                    dataReconsideracao = null;
                }

                // Reset on every row. If TipoData matches none of the three date types, auxData
                // stays null and the line gets a null DataGeral.
                auxData = null;

                if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataEntradaSaida)
                    auxData = item.DtaEntradaSaida;
                else if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataEnvio)
                    auxData = item.DtaEnvio;
                else if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataPrevisaoLiberacao)
                    auxData = item.DtaPrevLiber;

                // Group tracking compares each row only with the one before it, so rows of one
                // group must arrive together, which depends on the ORDER BY in
                // BuscarInformacoesSG. Example: rows (OS 10, invoice 500), (OS 10, invoice 500),
                // (OS 11, invoice 501). The third row flushes OS 10 / invoice 500 before it is
                // aggregated.
                if (notaFiscalAnterior == 0)
                {
                    empresaAnterior = item.Empresa;
                    revendaAnterior = item.Revenda;
                    numOsAnterior = item.NroOs;
                    notaFiscalAnterior = item.NumeroNotaFiscal.Value;
                    dataAnterior = auxData;
                }
                else
                {
                    if (!(empresaAnterior == item.Empresa && revendaAnterior == item.Revenda && numOsAnterior == item.NroOs && notaFiscalAnterior == item.NumeroNotaFiscal.Value))
                    {
                        // The previous group is flushed before this row is aggregated. Its line
                        // numbered 0 therefore lands ahead of this row's claim line when that line
                        // is new.
                        IncluiSGZerada(result, empresaAnterior, revendaAnterior, notaFiscalAnterior, numOsAnterior, dataAnterior, auxFiltro);

                        empresaAnterior = item.Empresa;
                        revendaAnterior = item.Revenda;
                        numOsAnterior = item.NroOs;
                        notaFiscalAnterior = item.NumeroNotaFiscal.Value;
                        dataAnterior = auxData;
                    }
                }

                // Lines are keyed by company, dealership, report date, claim number and service
                // order. The invoice number is not in the key, so rows of one claim on different
                // invoices merge, and the line keeps the last non-null invoice number.
                var auxSG = result.Find(r => r.Empresa == item.Empresa && r.Revenda == item.Revenda && r.DataGeral == auxData && r.NumeroSG == item.NumeroSg && r.NumeroOS == item.NroOs);

                if (auxSG != null)
                {
                    if (item.NumeroNotaFiscal != null)
                        auxSG.NumeroNotaFiscal = item.NumeroNotaFiscal;

                    if (item.TipoRegistro == 2) // MÃO DE OBRA
                    {
                        // Only a status code whose first character is not a digit counts as
                        // settled or advanced. An empty code, or one starting with a digit, adds
                        // only to the sent amount.
                        if (!string.IsNullOrEmpty(item.StatusItem) && !FENLEMEXUtils.IsNumber(item.StatusItem.Substring(0, 1)))
                        {
                            // A labor code starting with "TG" is an advance worth the AD
                            // additional cost plus the claim value. Any other such code adds only
                            // the claim value to the settled labor.
                            if (item.StatusItem.StartsWith("TG"))
                                auxSG.Adiantamento += ((decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0));
                            else
                                auxSG.ValorMobraBaixa += (vlrMobraSg ?? 0);
                        }
                        // The sent labor amount accumulates the invoice service value for this
                        // code, whatever the item status.
                        auxSG.ValorMobraRemessa += (item.VlrServico ?? 0);
                    }
                    else // PEÇAS ou OUTROS
                    {
                        if (!string.IsNullOrEmpty(item.StatusItem) && !FENLEMEXUtils.IsNumber(item.StatusItem.Substring(0, 1)))
                        {
                            // For parts, codes starting with "AC" or "AG" are advances. Otherwise
                            // the settled amount is both additional costs plus the claim value.
                            // Example: VlrCustoAdic 10, VlrCustoAdicAd 5 and vlrMobraSg 100 add
                            // 115 to ValorPecasBaixa.
                            if (item.StatusItem.StartsWith("AC") || item.StatusItem.StartsWith("AG"))
                                auxSG.Adiantamento += ((decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0));
                            else
                                auxSG.ValorPecasBaixa += ((decimal)(item.VlrCustoAdic ?? 0) + (decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0));
                        }
                        // Sent parts are the invoice item's net value plus both additional costs.
                        // Example: VlrItem 200 with costs 10 and 5 adds 215.
                        auxSG.ValorPecasRemessa += (item.VlrItem ?? 0) + (decimal)(item.VlrCustoAdic ?? 0) + (decimal)(item.VlrCustoAdicAd ?? 0);
                    }

                    // Once a row of the claim carries a real reconsideration date, the mark stays
                    // set for later rows.
                    if (dataReconsideracao != null && dataReconsideracao != DateTime.MinValue)
                        auxSG.Reconsideracao = "*";

                    // Both totals are recomputed from the running parts and labor figures after
                    // every row, so they always match the current sums.
                    auxSG.ValorTotalRemessa = auxSG.ValorPecasRemessa + auxSG.ValorMobraRemessa;
                    auxSG.ValorTotalBaixa = auxSG.ValorPecasBaixa + auxSG.ValorMobraBaixa;

                    // The parts difference is worked out when something was settled, when the line
                    // has a settlement date, or when there is no positive advance. Example: sent
                    // 215, settled 115 sets ValorPecasMenor to 100; sent 80, settled 100 sets
                    // ValorPecasMaior to 20. Each row writes only one field of the pair.
                    if (auxSG.ValorPecasBaixa > 0 || auxSG.DataBaixa > DateTime.MinValue || auxSG.Adiantamento <= 0)
                    {
                        if (auxSG.ValorPecasRemessa < auxSG.ValorPecasBaixa)
                            auxSG.ValorPecasMaior = auxSG.ValorPecasBaixa - auxSG.ValorPecasRemessa;
                        else
                            auxSG.ValorPecasMenor = auxSG.ValorPecasRemessa - auxSG.ValorPecasBaixa;
                    }

                    // Same rule for labor, comparing the sent and settled labor amounts.
                    if (auxSG.ValorMobraBaixa > 0 || auxSG.DataBaixa > DateTime.MinValue || auxSG.Adiantamento <= 0)
                    {
                        if (auxSG.ValorMobraRemessa < auxSG.ValorMobraBaixa)
                            auxSG.ValorMobraMaior = auxSG.ValorMobraBaixa - auxSG.ValorMobraRemessa;
                        else
                            auxSG.ValorMobraMenor = auxSG.ValorMobraRemessa - auxSG.ValorMobraBaixa;
                    }
                }
                else
                {
                    // NumeroSg.Value has a value because the query requires MSV.NUMERO_SG IS NOT
                    // NULL. DataRemessa comes from the DtaEnvio of the first row of the line.
                    SGZeradaModel model = new SGZeradaModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        DataGeral = auxData,
                        NumeroSG = item.NumeroSg.Value,
                        NumeroOS = item.NroOs,
                        NumeroNotaFiscal = item.NumeroNotaFiscal,
                        DataRemessa = item.DtaEnvio,
                        Adiantamento = 0,
                        ValorPecasRemessa = 0,
                        ValorMobraRemessa = 0,
                        ValorPecasBaixa = 0,
                        ValorMobraBaixa = 0,
                        ValorPecasMaior = 0,
                        ValorPecasMenor = 0,
                        ValorMobraMaior = 0,
                        ValorMobraMenor = 0,
                    };

                    // DataBaixa is assigned only here, from the first row of the claim; later rows
                    // never change it, yet it feeds the difference conditions above.
                    if (dataReconsideracao != null && dataReconsideracao != DateTime.MinValue)
                        model.DataBaixa = dataReconsideracao;

                    // Same classification as in the branch above, but assigning instead of adding.
                    // The difference fields are not worked out here and stay zero until another
                    // row joins this line.
                    if (item.TipoRegistro == 2) // MÃO DE OBRA
                    {
                        if (!string.IsNullOrEmpty(item.StatusItem) && !FENLEMEXUtils.IsNumber(item.StatusItem.Substring(0, 1)))
                        {
                            if (item.StatusItem.StartsWith("TG"))
                                model.Adiantamento = (decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0);
                            else
                                model.ValorMobraBaixa = (vlrMobraSg ?? 0);
                        }
                        model.ValorMobraRemessa = (item.VlrServico ?? 0);
                    }
                    else // PEÇAS ou OUTROS
                    {
                        if (!string.IsNullOrEmpty(item.StatusItem) && !FENLEMEXUtils.IsNumber(item.StatusItem.Substring(0, 1)))
                        {
                            if (item.StatusItem.StartsWith("AC") || item.StatusItem.StartsWith("AG"))
                                model.Adiantamento = (decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0);
                            else
                                model.ValorPecasBaixa = (decimal)(item.VlrCustoAdic ?? 0) + (decimal)(item.VlrCustoAdicAd ?? 0) + (vlrMobraSg ?? 0);
                        }
                        model.ValorPecasRemessa = (item.VlrItem ?? 0) + (decimal)(item.VlrCustoAdic ?? 0) + (decimal)(item.VlrCustoAdicAd ?? 0);
                    }
                    if (dataReconsideracao != null && dataReconsideracao != DateTime.MinValue)
                        model.Reconsideracao = "*";

                    model.ValorTotalRemessa = model.ValorPecasRemessa + model.ValorMobraRemessa;
                    model.ValorTotalBaixa = model.ValorPecasBaixa + model.ValorMobraBaixa;
                    result.Add(model);
                }
            }
            // The last group has no following row to trigger its flush, so it is handled here. If
            // every row was skipped above, nothing runs and an empty list is returned without an
            // exception.
            if (notaFiscalAnterior != 0)
                IncluiSGZerada(result, empresaAnterior, revendaAnterior, notaFiscalAnterior, numOsAnterior, dataAnterior, auxFiltro);
            return result;
        }

        /// <summary>
        /// Adds to, or creates, the line numbered 0 for one invoice and service order. It holds the
        /// invoice totals of items and services whose codes are not claimed. filtro is pasted into
        /// both NOT IN subqueries, so the excluded codes come only from claims under the same date,
        /// status and dealership limits as the main query.
        /// </summary>
        private void IncluiSGZerada(List<SGZeradaModel> result, int empresa, int revenda, int notaFiscal, int numOs, DateTime? data, string filtro)
        {
            // TotalPecas sums the invoice items whose stock code is not a parts claim code
            // (TIPO_REGISTRO 3). TotalMobra does the same for services against labor claim codes
            // (TIPO_REGISTRO 2). The subqueries redeclare MSV, MSR, OFM and FMC so that the
            // aliases in filtro resolve inside them. They link to the outer invoice only by
            // invoice number. The outer test on OFM.NRO_OS keeps only invoice headers that have a
            // matching service order.
            string sql = $@" select FMC.EMPRESA Empresa,
                        FMC.REVENDA Revenda,
                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                        OFM.NRO_OS NroOs,
                        (select sum(coalesce(FMI.VAL_TOTAL_REAL_ITEM,0))
                           from FAT_MOVIMENTO_ITEM FMI
                          where FMI.EMPRESA = FMC.EMPRESA
                            and FMI.REVENDA = FMC.REVENDA
                            and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                            and FMI.ITEM_ESTOQUE not in
                                      (select MSV.COD_REL_PC_SERV
                                         from RENNOTIA_SG_V2500        MSV,
                                              RENNOTIA_SG_RET_V2500    MSR,
                                              OFI_FICHA_MOVIMENTO OFM,
                                              FAT_MOVIMENTO_CAPA  FMC
                                        where MSR.EMPRESA = MSV.EMPRESA
                                          and MSR.REVENDA = MSV.REVENDA
                                          and MSR.NUMERO_SG = MSV.NUMERO_SG
                                          and MSR.NRO_OS = MSV.NRO_OS
                                          and MSV.NUMERO_SG IS NOT NULL
                                          and MSV.TIPO_REGISTRO = 3
                                          and OFM.EMPRESA = MSV.EMPRESA
                                          and OFM.REVENDA = MSV.REVENDA
                                          and OFM.NRO_OS = MSV.NRO_OS
                                          and FMC.EMPRESA = OFM.EMPRESA
                                          and FMC.REVENDA = OFM.REVENDA
                                          and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                          and FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                          and FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                          and FMC.CONTADOR = OFM.CONTADOR
                  {filtro} 
                                          and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL)) TotalPecas,
                        (select sum(coalesce(FMS.VAL_REAL_TOTAL,0))
                           from FAT_MOVIMENTO_SERVICO FMS
                          where FMS.EMPRESA = FMC.EMPRESA
                            and FMS.REVENDA = FMC.REVENDA
                            and FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                            and FMS.SERVICO not in
                                      (select MSV.COD_REL_PC_SERV
                                         from RENNOTIA_SG_V2500        MSV,
                                              RENNOTIA_SG_RET_V2500    MSR,
                                              OFI_FICHA_MOVIMENTO OFM,
                                              FAT_MOVIMENTO_CAPA  FMC
                                        where MSR.EMPRESA = MSV.EMPRESA
                                          and MSR.REVENDA = MSV.REVENDA
                                          and MSR.NUMERO_SG = MSV.NUMERO_SG
                                          and MSR.NRO_OS = MSV.NRO_OS
                                          and MSV.NUMERO_SG IS NOT NULL
                                          and MSV.TIPO_REGISTRO = 2
                                          and OFM.EMPRESA = MSV.EMPRESA
                                          and OFM.REVENDA = MSV.REVENDA
                                          and OFM.NRO_OS = MSV.NRO_OS
                                          and FMC.EMPRESA = OFM.EMPRESA
                                          and FMC.REVENDA = OFM.REVENDA
                                          and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                          and FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                          and FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                          and FMC.CONTADOR = OFM.CONTADOR
                  {filtro} 
                                          and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL)) TotalMobra
                   from FAT_MOVIMENTO_CAPA FMC
                        left outer join OFI_FICHA_MOVIMENTO OFM
                                     on FMC.EMPRESA = OFM.EMPRESA
                                    and FMC.REVENDA = OFM.REVENDA
                                    and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                    and FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                    and FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                    and FMC.CONTADOR = OFM.CONTADOR
                  where FMC.EMPRESA = :empresa
                    and FMC.REVENDA = :revenda
                    and FMC.NUMERO_NOTA_FISCAL = :notaFiscal
                    and OFM.NRO_OS = :numOs
                  group by FMC.EMPRESA, FMC.REVENDA, FMC.NUMERO_NOTA_FISCAL, OFM.NRO_OS";

            // Runs the grouped query with the four key values bound as parameters and maps its
            // single row; infoSg is null when nothing matched.
            IncluiSGZeradaModel infoSg = DbContext.Obter<IncluiSGZeradaModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                notaFiscal = notaFiscal,
                numOs = numOs
            });

            // Nothing is added when the query found no invoice, or when neither total is positive.
            if (infoSg != null)
                if (infoSg.TotalPecas > 0 || infoSg.TotalMobra > 0)
                {
                    // Claim number 0 marks the uncovered-amount line. If one already exists for
                    // this company, dealership, date and service order, the totals are added to
                    // it. Its overall sent total is recomputed here.
                    var auxSG = result.Find(r => r.Empresa == infoSg.Empresa && r.Revenda == infoSg.Revenda && r.DataGeral == data && r.NumeroSG == 0 && r.NumeroOS == infoSg.NroOs);
                    if (auxSG != null)
                    {
                        auxSG.ValorMobraRemessa += infoSg.TotalMobra;
                        auxSG.ValorPecasRemessa += infoSg.TotalPecas;
                        auxSG.ValorTotalRemessa = auxSG.ValorPecasRemessa + auxSG.ValorMobraRemessa;
                        return;
                    }
                    else
                    {
                        // A new line has no claim, advance or settlement. Both of its dates take
                        // the group date, or DateTime.MinValue when the group had none.
                        result.Add(new SGZeradaModel()
                        {
                            Empresa = infoSg.Empresa,
                            Revenda = infoSg.Revenda,
                            NumeroNotaFiscal = infoSg.NumeroNotaFiscal,
                            DataGeral = data ?? DateTime.MinValue,
                            DataRemessa = data ?? DateTime.MinValue,
                            NumeroOS = infoSg.NroOs,
                            Adiantamento = 0,
                            NumeroSG = 0,
                            ValorPecasRemessa = infoSg.TotalPecas,
                            ValorMobraRemessa = infoSg.TotalMobra,
                            ValorPecasBaixa = 0,
                            ValorMobraBaixa = 0,
                            ValorTotalRemessa = (infoSg.TotalPecas + infoSg.TotalMobra),
                            ValorTotalBaixa = 0,
                            ValorPecasMaior = 0,
                            ValorPecasMenor = 0,
                            ValorMobraMaior = 0,
                            ValorMobraMenor = 0
                        });
                    }
                }
        }

        /// <summary>
        /// The checks run in order, so the first failing one picks the message. Example:
        /// DataInicial set and DataFinal null skips the second check and fails the third. Equal
        /// dates pass.
        /// </summary>
        private static void VerificaFiltrosConsultaRENNOTIASolicitacaoGarantia(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
        {
            if (request.TipoData == null)
                throw new BeltaroException("Selecionar um Tipo de Data para a Consulta / Emissão do Relatório.", statusCode: 412);

            if (request.DataInicial == null && request.DataFinal == null)
                throw new BeltaroException("Período de Datas inválido.", statusCode: 412);

            if ((request.DataInicial == null || request.DataFinal == null) || (request.DataInicial > request.DataFinal))
                throw new BeltaroException("Data final inferior a data inicial informada.", statusCode: 412);
        }

        private List<InformacoesSGModel> BuscarInformacoesSG(ConsultaRENNOTIASolicitacaoGarantiaRequest request, out string auxFiltro)
        {
            // The database dialect is passed to DataPSql and DataHoraPSql so they render date
            // literals in matching syntax. DataEnvio uses the date-and-time form; the other two
            // types use date only.
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            string filtro = string.Empty;

            // Exactly one date column is bounded, inclusively, through BETWEEN. A TipoData
            // matching none of the types adds no date limit.
            if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataEntradaSaida)
                filtro += " and FMC.DTA_ENTRADA_SAIDA BETWEEN " + request.DataInicial.DataPSql(banco) + " and " + request.DataFinal.DataPSql(banco);
            else if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataEnvio)
                filtro += " and MSR.DTA_ENVIO BETWEEN " + request.DataInicial.DataHoraPSql(banco) + " and " + request.DataFinal.DataHoraPSql(banco);
            else if (request.TipoData == (int)enumTipoDataSolicitacaoGarantiaRelatorio.DataPrevisaoLiberacao)
                filtro += " and MSV.DTA_BAIXA BETWEEN " + request.DataInicial.DataPSql(banco) + " and " + request.DataFinal.DataPSql(banco);

            // Each status maps to one MSV.STATUS letter. "Todas" or any other value adds no
            // clause, leaving the status filtering to the caller.
            if (request.Status == (int)enumSolicitacaoGarantiaStatus.Aberta)
                filtro += " and MSV.STATUS = 'A' ";
            else if (request.Status == (int)enumSolicitacaoGarantiaStatus.Enviada)
                filtro += " and MSV.STATUS = 'E' ";
            else if (request.Status == (int)enumSolicitacaoGarantiaStatus.AguardandoPeca)
                filtro += " and MSV.STATUS = 'C' ";
            else if (request.Status == (int)enumSolicitacaoGarantiaStatus.Paga)
                filtro += " and MSV.STATUS = 'F' ";
            else if (request.Status == (int)enumSolicitacaoGarantiaStatus.Pendente)
                filtro += " and MSV.STATUS = 'P' ";

            SqlEmpresaRevendaResult resultSqlEmpresaRevenda = null;
            // The dealership selection is optional. The helper returns a condition over
            // MSV.EMPRESA and MSV.REVENDA plus a parameter object, which is bound when the query
            // runs at the end.
            if (!string.IsNullOrEmpty(request.RevendasSelecionadas))
            {
                resultSqlEmpresaRevenda = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(request.RevendasSelecionadas, "MSV.EMPRESA", "MSV.REVENDA");
                filtro += $" and ( {resultSqlEmpresaRevenda.Command} ) ";
            }

            // Captured before the ORDER BY is appended, because IncluiSGZerada pastes this text
            // into the middle of a WHERE clause that continues with further "and" conditions.
            auxFiltro = filtro;

            // Sorts by company, dealership, chosen date, claim and service order. The caller's
            // group tracking compares each row with the previous one, so this order decides how
            // rows are grouped. An unknown TipoData leaves the rows unordered.
            switch ((enumTipoDataSolicitacaoGarantiaRelatorio?)request.TipoData)
            {
                case enumTipoDataSolicitacaoGarantiaRelatorio.DataEntradaSaida:
                    filtro += " order by MSV.EMPRESA, MSV.REVENDA, FMC.DTA_ENTRADA_SAIDA, MSV.NUMERO_SG, MSV.NRO_OS";
                    break;
                case enumTipoDataSolicitacaoGarantiaRelatorio.DataEnvio:
                    filtro += " order by MSV.EMPRESA, MSV.REVENDA, MSR.DTA_ENVIO, MSV.NUMERO_SG, MSV.NRO_OS";
                    break;
                case enumTipoDataSolicitacaoGarantiaRelatorio.DataPrevisaoLiberacao:
                    filtro += " order by MSV.EMPRESA, MSV.REVENDA, MSR.DTA_PREV_LIBER, MSV.NUMERO_SG, MSV.NRO_OS";
                    break;
            }

            // Joins claim rows to their return rows by company, dealership, service order and
            // claim number, then goes through the service order to its invoice header. VlrItem and
            // VlrServico give the net invoice value (total minus discount) for the claim row's
            // code. Each is empty for the other record type because of the TIPO_REGISTRO test. The
            // aliases NumeroSg, NroOs and Status each appear twice, once from MSV and once from
            // MSR.
            var sql = $@" select 
                         MSV.Empresa as Empresa,
                         MSV.REVENDA as Revenda,
                         MSV.NRO_OS NroOs,
						 MSV.TIPO_REGISTRO TipoRegistro,
						 MSV.COD_REL_PC_SERV CodRelPcServ,
						 MSV.CONTADOR Contador,
						 MSV.DTA_REMESSA DtaRemessa,
						 MSV.NUMERO_SG NumeroSg,
						 MSV.STATUS Status,
						 MSV.VLR_SG VlrSg,
						 MSV.DTA_BAIXA DtaBaixa,
						 MSV.NAO_ENVIADO NaoEnviado,
						 MSV.STATUS_ITEM StatusItem,
                         MSR.NUMERO_SG NumeroSg,
						 MSR.NRO_OS NroOs,
						 MSR.STATUS Status,
						 MSR.DTA_ENVIO DtaEnvio,
						 MSR.DTA_RECEB DtaReceb,
						 MSR.DTA_RECONSI_ENVIO DtaReconsiEnvio,
						 MSR.DTA_RECEB_RECOENV DtaRecebRecoenv,
						 MSR.DTA_PREV_LIBER DtaPrevLiber,
						 MSR.VLR_MAX VlrMax,
						 MSR.VLR_TOT VlrTot,
						 MSR.MOTIVO_RECUSA MotivoRecusa,
						 MSR.VLR_LIBERADO VlrLiberado,
						 MSR.VLR_RECUSADO VlrRecusado,
						 MSR.DTA_ABERTURA DtaAbertura,
						 MSR.VLR_CUSTO_ADIC VlrCustoAdic,
						 MSR.VLR_CUSTO_ADIC_AD VlrCustoAdicAd,
                         FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                         FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                        (select sum(coalesce(VAL_TOTAL_NOTA_ITEM,0) - COALESCE(VAL_DESCONTO,0))
                           from FAT_MOVIMENTO_ITEM
                          where EMPRESA            = FMC.EMPRESA
                            and REVENDA            = FMC.REVENDA
                            and NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                            and SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                            and TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                            and CONTADOR           = FMC.CONTADOR
                            and ITEM_ESTOQUE       = MSV.COD_REL_PC_SERV
                            and MSV.TIPO_REGISTRO  = 3) VlrItem,
                        (select sum(coalesce(VAL_NOTA_TOTAL,0) - COALESCE(VAL_DESCONTO,0))
                           from FAT_MOVIMENTO_SERVICO
                          where EMPRESA            = FMC.EMPRESA
                            and REVENDA            = FMC.REVENDA
                            and NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                            and SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL
                            and TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO
                            and CONTADOR           = FMC.CONTADOR
                            and SERVICO            = MSV.COD_REL_PC_SERV
                            and MSV.TIPO_REGISTRO  = 2) VlrServico
                    from RENNOTIA_SG_V2500 MSV,
                         RENNOTIA_SG_RET_V2500 MSR,
                         OFI_FICHA_MOVIMENTO OFM,
                         FAT_MOVIMENTO_CAPA FMC
                   where MSR.EMPRESA = MSV.EMPRESA
                     and MSR.REVENDA = MSV.REVENDA
                     and MSR.NRO_OS  = MSV.NRO_OS
                     and MSR.NUMERO_SG = MSV.NUMERO_SG
                     and MSV.NUMERO_SG IS NOT NULL
                     and OFM.EMPRESA            = MSV.EMPRESA
                     and OFM.REVENDA            = MSV.REVENDA
                     and OFM.NRO_OS             = MSV.NRO_OS
                     and FMC.EMPRESA            = OFM.EMPRESA
                     and FMC.REVENDA            = OFM.REVENDA
                     and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                     and FMC.SERIE_NOTA_FISCAL  = OFM.SERIE_NOTA_FISCAL
                     and FMC.TIPO_TRANSACAO     = OFM.TIPO_TRANSACAO
                     and FMC.CONTADOR           = OFM.CONTADOR
                     {filtro}";

            // Null when no dealership was selected; the query then runs without a parameter
            // object.
            dynamic revendasPorParametro = resultSqlEmpresaRevenda?.Parameter;
            return DbContext.ObterLista<InformacoesSGModel>(sql, revendasPorParametro);
        }
        /// <summary>
        /// Returns six fixed status options, Ids 0 to 5, as a new list on each call, independent of
        /// any query.
        /// </summary>
        public static List<ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel> RetornaListaFixaParaStatusConsultaSolicitacaoGarantiaRENNOTIA()
        {
            return new List<ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel>
            {
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 0, Descricao = "Todas"},
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 1, Descricao = "Aberta para Envio" },
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 2, Descricao = "Enviada" },
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 3, Descricao = "Aguardando Peças para Conferência" },
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 4, Descricao = "Pagas" },
                new ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel{ Id = 5, Descricao = "Pendentes" },
            };
        }
    }
}
