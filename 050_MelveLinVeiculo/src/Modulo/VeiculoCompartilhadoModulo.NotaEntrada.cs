/*
 * Works out entry-invoice cost amounts for the module's current vehicle (this.Veiculo), writes
 * trade-in appraisal differences as vehicle expenses, and passes F&I System calls on to
 * FibBrasilService. BuscaValorNotaEntrada picks one amount by the pfIncidencia code. It combines
 * rows summed from FAT_MOVIMENTO_VEICULO and FAT_MOVIMENTO_CAPA (read through Conexao) with the
 * header from LerMovimentoCapa and the item record from LerMovimentoVeiculo. this.Veiculo must be
 * set before that method is called, because the query, the early rules and the error text all read
 * it. GravaDiferencaAvaliacaoSaida reads and inserts through DbContext, inside the caller's
 * transaction when one is given.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Service;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        #region Nota Entrada
        /// <summary>
        /// Returns one cost figure for the current vehicle, chosen by pfIncidencia. Any incidence
        /// code that no case below handles returns 0. pfDataProcessamento is only consulted for the
        /// 'F', '3' and '\\' codes.
        /// </summary>
        public decimal BuscaValorNotaEntrada(int pfEmpresa, int pfRevenda, char pfIncidencia, DateTime? pfDataProcessamento = null)
        {
            try
            {
                // Starts at 0, so if no branch assigns it the method returns 0.
                decimal vrCusto = 0;

                // For 'C' with TipoVenda 'F' or 'D', the purchase value is returned as is. No
                // query is run and no invoice is read.
                if (pfIncidencia == 'C' && (this.Veiculo.TipoVenda == 'F' || this.Veiculo.TipoVenda == 'D'))
                {
                    vrCusto = this.Veiculo.ValCompra;
                }
                else
                {
                    // Each accumulator totals its column over every row returned by the query
                    // below.
                    decimal vrSomaFrete = 0;
                    decimal vrTotNota = 0;
                    decimal vrDesconto = 0;
                    decimal vrPis = 0;
                    decimal vrCofins = 0;
                    decimal vrPisSubtributaria = 0;
                    decimal vrCofinsSubtributaria = 0;
                    decimal vrIpi = 0;
                    decimal vrIcmsDebitado = 0;
                    decimal vrIcmsRetido = 0;

                    string cmd = "";

                    if (pfIncidencia == 'C')
                    {
                        // Sets a fallback for 'C': if LerMovimentoCapa returns null, the switch
                        // below never overwrites it and ValCompra is returned.
                        vrCusto = this.Veiculo.ValCompra;
                    }

                    // When no entry branch is recorded, branch 1 is used. This value only decides
                    // whether the second SELECT is appended.
                    int revendaNfEntrada = this.Veiculo.RevendaNFEntrada ?? 1;

                    // For these codes, a freight note included after the processing date counts as
                    // nothing yet. If pfDataProcessamento is null, the lifted comparison yields
                    // false, so the method does not return here.
                    if (pfIncidencia == 'F' || pfIncidencia == '3' || pfIncidencia == '\\')
                    {
                        var dtInclusao = BuscaDataNfFrete(pfEmpresa, this.Veiculo.Veiculo);

                        if (dtInclusao > pfDataProcessamento)
                        {
                            return 0;
                        }
                    }

                    // Doubling the single quotes keeps the chassis text a valid SQL literal. A
                    // null vehicle becomes an empty literal that matches no rows of real vehicles.
                    string veiculoSql = (this.Veiculo.Veiculo ?? "").Replace("'", "''");

                    // Joins each item row to its invoice header on the full key (company, branch,
                    // number, series, transaction type, counter). Only purchase-modality headers
                    // with status 'F' or 'A' for the requested branch are kept.
                    cmd = $@"select MC.VAL_FRETE_PF,
                                     MC.TOT_NOTA_FISCAL,
                                     MC.VALDESCONTO,
                                     MV.VAL_PIS_SUBTRIBUTARIA,
                                     MV.VAL_COFINS_SUBTRIBUTARIA,
                                     MV.VAL_PIS,
                                     MV.VAL_COFINS,
                                     MV.VAL_ICMS,
                                     MV.VAL_ICMS_RETIDO,
                                     MV.VAL_IPI,
                                     MV.VAL_MAJORACAO_COFINS
                               from FAT_MOVIMENTO_VEICULO MV,
                                    FAT_MOVIMENTO_CAPA MC
                              where MV.VEICULO = '{veiculoSql}'
                                and MC.EMPRESA = {pfEmpresa}
                                and MC.REVENDA = {pfRevenda}
                                and MC.MODALIDADE = 'C'
                                and MC.STATUS IN ('F', 'A')
                                and MC.EMPRESA = MV.EMPRESA
                                and MC.REVENDA = MV.REVENDA
                                and MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL
                                and MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL
                                and MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO
                                and MC.CONTADOR = MV.CONTADOR ";

                    // Also reads the entry branch's invoices when they differ from pfRevenda, but
                    // only with status 'F'. Because UNION removes duplicate result rows, two rows
                    // with identical values collapse into one and are summed once.
                    if (revendaNfEntrada != pfRevenda)
                    {
                        cmd += $@" union 
                                     select MC.VAL_FRETE_PF,
                                            MC.TOT_NOTA_FISCAL,
                                            MC.VALDESCONTO,
                                            MV.VAL_PIS_SUBTRIBUTARIA,
                                            MV.VAL_COFINS_SUBTRIBUTARIA,
                                            MV.VAL_PIS,
                                            MV.VAL_COFINS,
                                            MV.VAL_ICMS,
                                            MV.VAL_ICMS_RETIDO,
                                            MV.VAL_IPI,
                                            MV.VAL_MAJORACAO_COFINS
                                       from FAT_MOVIMENTO_VEICULO MV,
                                            FAT_MOVIMENTO_CAPA MC
                                      where MV.VEICULO = '{veiculoSql}'
                                        and MC.EMPRESA = {pfEmpresa}
                                        and MC.REVENDA = {revendaNfEntrada}
                                        and MC.MODALIDADE = 'C'
                                        and MC.STATUS = 'F'
                                        and MC.EMPRESA = MV.EMPRESA
                                        and MC.REVENDA = MV.REVENDA
                                        and MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL
                                        and MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL
                                        and MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO
                                        and MC.CONTADOR = MV.CONTADOR ";
                    }

                    var ds = Conexao.GetInstance().GetData(cmd);

                    // DBNull.ToString() is an empty string, so the IsNullOrEmpty checks below skip
                    // null columns instead of converting them.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                        {
                            if (!string.IsNullOrEmpty(dr["VAL_FRETE_PF"].ToString()))
                            {
                                vrSomaFrete += dr["VAL_FRETE_PF"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["TOT_NOTA_FISCAL"].ToString()))
                            {
                                vrTotNota += dr["TOT_NOTA_FISCAL"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VALDESCONTO"].ToString()))
                            {
                                vrDesconto += dr["VALDESCONTO"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_PIS"].ToString()))
                            {
                                vrPis += dr["VAL_PIS"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_COFINS"].ToString()))
                            {
                                vrCofins += dr["VAL_COFINS"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_PIS_SUBTRIBUTARIA"].ToString()))
                            {
                                vrPisSubtributaria += dr["VAL_PIS_SUBTRIBUTARIA"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_COFINS_SUBTRIBUTARIA"].ToString()))
                            {
                                vrCofinsSubtributaria += dr["VAL_COFINS_SUBTRIBUTARIA"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_IPI"].ToString()))
                            {
                                vrIpi += dr["VAL_IPI"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_ICMS"].ToString()))
                            {
                                vrIcmsDebitado += dr["VAL_ICMS"].ToString().ToDecimal();
                            }

                            if (!string.IsNullOrEmpty(dr["VAL_ICMS_RETIDO"].ToString()))
                            {
                                vrIcmsRetido += dr["VAL_ICMS_RETIDO"].ToString().ToDecimal();
                            }
                        }
                    }

                    // May be null. The branches below test for that before reading the header.
                    var dadosNota = LerMovimentoCapa();

                    // These five codes read the invoice header; every other code reads the item
                    // record in the default branch.
                    switch (pfIncidencia)
                    {
                        case 'C':
                        case 'F':
                        case '(':
                        case ')':
                        case '[':
                            if (dadosNota != null)
                            {
                                switch (pfIncidencia)
                                {
                                    case 'F':
                                        // Header freight plus the freight summed from the query
                                        // rows.
                                        vrCusto = (dadosNota.ValFretePf ?? 0) + vrSomaFrete;
                                        break;
                                    case 'C':
                                        // Example: a header total of 120000 with a discount of
                                        // 2000, plus query sums of 0 and 0, gives 118000.
                                        vrCusto = ((dadosNota.TotNotaFiscal ?? 0) + vrTotNota) - ((dadosNota.ValDesconto ?? 0) + vrDesconto);
                                        break;
                                    case '(':
                                        vrCusto = dadosNota.ValFundoReserva ?? 0;
                                        break;
                                    case ')':
                                        vrCusto = dadosNota.ValDescIncondicional ?? 0;
                                        break;
                                    case '[':
                                        vrCusto = dadosNota.ValDesconto ?? 0;
                                        break;
                                }

                                // When a purchase invoice holds more than one unit, the whole-note
                                // cost is replaced by this vehicle's share. The share is taken
                                // from its item record rather than divided evenly.
                                if ((dadosNota.TotQuantidades ?? 0) > 1 && pfIncidencia == 'C')
                                {
                                    var mov = LerMovimentoVeiculo();

                                    // The break leaves the outer switch and keeps the whole-note
                                    // value. The zero check also keeps the division by vrCusto
                                    // below from failing.
                                    if (mov == null || CNPUtils.CompareValue(vrCusto, 0, 0.001) == 0)
                                        break;

                                    // With the header flag 'S', PIS and COFINS substitution
                                    // amounts count toward the item value. Otherwise they are left
                                    // out.
                                    if ((dadosNota.SomaPisCofins ?? ' ') == 'S')
                                    {
                                        // Multiplying by (item sum / vrCusto × 100) / 100 cancels
                                        // vrCusto up to decimal rounding. Example: a note of
                                        // 100000 and an item sum of 40000 give 100000 × 40 / 100 =
                                        // 40000.
                                        vrCusto = vrCusto * ((mov.ValTotal + (mov.ValOpcionais ?? 0) + (mov.ValIpi ?? 0) + (mov.ValFrete ?? 0) + (mov.ValSeguro ?? 0)
                                                + (mov.ValPisSubTributaria ?? 0) + (mov.ValCofinsSubTributaria ?? 0) + (mov.ValIcmsRetido ?? 0) - (mov.ValDesconto ?? 0)) / vrCusto * 100) / 100;
                                    }
                                    else
                                    {
                                        vrCusto = vrCusto * ((mov.ValTotal + (mov.ValOpcionais ?? 0) + (mov.ValIpi ?? 0) + (mov.ValFrete ?? 0) + (mov.ValSeguro ?? 0) + (mov.ValIcmsRetido ?? 0) - (mov.ValDesconto ?? 0)) / vrCusto * 100) / 100;
                                    }
                                }
                                else if ((dadosNota.TotQuantidades ?? 0) > 0 && vrCusto > 0)
                                {
                                    // Spreads the amount evenly over the units. Example: freight
                                    // of 300 on a three-unit note gives 100. A 'C' note with
                                    // exactly one unit is divided by 1.
                                    vrCusto = vrCusto / dadosNota.TotQuantidades.Value;
                                }
                            }
                            break;
                        default:

                            // Defaults to a blank when there is no header or the flag is null, so
                            // the '!' case yields 0.
                            var incidenciaDesonerada = dadosNota == null ? ' ' : (dadosNota.IcmsdesoneradoDescontadonota ?? ' ');

                            // If there is no item record, vrCusto stays 0 for every code in this
                            // branch.
                            var registroFiscal = LerMovimentoVeiculo();
                            if (registroFiscal != null)
                            {
                                switch (pfIncidencia)
                                {
                                    case 'S':
                                        // Item record values plus the sums from the query rows.
                                        // Cases 'S', '9', 'A', '1' and '2' combine the two sources
                                        // in this way. The later cases read the item record alone.
                                        vrCusto = (registroFiscal.ValPisSubTributaria ?? 0) + vrPisSubtributaria + (registroFiscal.ValCofinsSubTributaria ?? 0) + vrCofinsSubtributaria;
                                        break;
                                    case '9':
                                        vrCusto = (registroFiscal.ValPis ?? 0) + vrPis + (registroFiscal.ValCofins ?? 0) + vrCofins;
                                        break;
                                    case 'A':
                                        vrCusto = (registroFiscal.ValIpi ?? 0) + vrIpi;
                                        break;
                                    case '1':
                                        vrCusto = (registroFiscal.ValIcms ?? 0) + vrIcmsDebitado;
                                        break;
                                    case '2':
                                        vrCusto = (registroFiscal.ValIcmsRetido ?? 0) + vrIcmsRetido;
                                        break;
                                    case 'k':
                                        vrCusto = (registroFiscal.ValFcp ?? 0);
                                        break;
                                    case '3':
                                        vrCusto = (registroFiscal.ValIcmsFreteSeguro ?? 0) + (registroFiscal.ValIcmsFretePf ?? 0);
                                        break;
                                    case 'W':
                                        vrCusto = (registroFiscal.ValDespAduaneira ?? 0);
                                        break;
                                    case '&':
                                        vrCusto = (registroFiscal.ValServicoComander ?? 0);
                                        break;
                                    case '?':
                                        vrCusto = (registroFiscal.ValMajoracaoCofins ?? 0);
                                        break;
                                    case '!':
                                        // The desonerated ICMS counts only when the header marks
                                        // it as deducted on the note ('S').
                                        vrCusto = incidenciaDesonerada == 'S' ? (registroFiscal.IcmsDesonerado ?? 0) : 0;
                                        break;
                                    case '\\':
                                        // Same codes as the date check above: '\\' is also skipped
                                        // when the freight note is newer than the processing date.
                                        vrCusto = (registroFiscal.ValPisFretePf ?? 0) + (registroFiscal.ValCofinsFretePf ?? 0);
                                        break;
                                }
                            }
                            break;
                    }
                }

                return vrCusto;
            }
            catch (Exception ex)
            {
                // Every failure, including one from the data layer, is rethrown as a
                // BeltaroException. The vehicle and the original message are included only as
                // text.
                throw new BeltaroException("Falha ao buscar valor NF entrada do veículo " + this.Veiculo.Veiculo + ". " + ex.Message, null, null, "");
            }
        }

        #endregion


        /// <summary>
        /// On the approval of a proposal (the exit of the sale), the gap between what the
        /// negotiation pays for each trade-in (VEI_PAGAMENTO tied to an appraisal) and the
        /// appraisal value is written as an expense of the trade-in vehicle (VEI_DESPESA_VEICULO)
        /// under the expense code of the parameter DIF_AVALIACAO_SAIDA, dated data and documented
        /// by the proposal. Trade-ins paid at their appraisal value write nothing.
        /// </summary>
        public void GravaDiferencaAvaliacaoSaida(DateTime data, int empresa, int revenda, int proposta, int negociacao, int despesa, IDbTransaction transaction = null)
        {
            // The difference is payment minus appraisal, so it is signed. Example: paid 50000 on
            // an appraisal of 48000 gives 2000, and paid 45000 gives -3000. The vehicle is found
            // by matching the appraisal's chassis within the same company.
            string sql = @"SELECT PG.EMPRESA Empresa,
                                  PG.REVENDA Revenda,
                                  PG.NEGOCIACAO Negociacao,
                                  PG.PROPOSTA Proposta,
                                  PG.IDENTIFICACAO Identificacao,
                                  VV.VEICULO Veiculo,
                                  PG.VAL_PAGAMENTO ValPagamento,
                                  PA.VAL_AVALIACAO ValAvaliacao,
                                  PG.VAL_PAGAMENTO - PA.VAL_AVALIACAO Diferenca
                             FROM VEI_PAGAMENTO PG
                            INNER JOIN VEI_AVALIACAO PA ON (PA.EMPRESA = PG.EMPRESA AND
                                                           PA.AVALIACAO = PG.AVALIACAO)
                            INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = PA.EMPRESA AND
                                                         VV.CHASSI = PA.CHASSI)
                            WHERE PG.EMPRESA = :empresa
                              AND PG.REVENDA = :revenda
                              AND PG.PROPOSTA = :proposta
                              AND PG.NEGOCIACAO = :negociacao
                              AND PG.VAL_PAGAMENTO <> PA.VAL_AVALIACAO";

            // Passing the transaction makes the read see rows the caller has written but not yet
            // committed.
            var diferencas = DbContext.ObterLista<DiferencaAvaliacaoModel>(sql, new { empresa, revenda, proposta, negociacao }, transaction);

            // CONTADOR is always 0, TIPO is always 'PR' and COMPOE_CUSTO_CONTABIL is always 'S'.
            // Only company, vehicle, document, expense code, date and amount vary per row.
            string insert = @"INSERT INTO VEI_DESPESA_VEICULO
                                     (EMPRESA, VEICULO, DOCUMENTO, CONTADOR, DESPESA, TIPO, DTA_DESPESA_VEICULO,
                                      VAL_DESPESA_VEICULO, COMPOE_CUSTO_CONTABIL)
                              VALUES (:Empresa, :Veiculo, :Documento, 0, :Despesa, 'PR', :Data,
                                      :Valor, 'S')";

            // One expense row per trade-in found. Running this twice for the same proposal inserts
            // the rows again, since nothing here checks for earlier ones.
            foreach (var diferenca in diferencas)
            {
                // The document column takes the proposal number. Each row runs in the same
                // optional transaction, so a rollback by the caller discards them all together.
                DbContext.Execute(insert, new
                {
                    diferenca.Empresa,
                    diferenca.Veiculo,
                    Documento = proposta,
                    Despesa = despesa,
                    Data = data,
                    Valor = diferenca.Diferenca
                }, transaction);
            }
        }

        /// <summary>
        /// Whether the F&amp;I System (F&amp;I Brasil) of the branch answers: "OK", or the error text.
        /// </summary>
        public string StatusFib(RequestBaseModel request)
        {
            // A new FibBrasilService is created on each call. Only the company and branch of the
            // request are passed on.
            return new FibBrasilService().StatusServico(request.Empresa, request.Revenda);
        }

        /// <summary>
        /// Opens the proposal's sale in the F&amp;I System: "OK", or the error text.
        /// </summary>
        public string IniciaVendaFib(RequestVendaFibModel request)
        {
            // The proposal, vehicle and value go to the service unchanged, and its answer string
            // is returned as is.
            return new FibBrasilService().IniciarVenda(request.Empresa, request.Revenda, request.Proposta, request.Veiculo, request.Valor);
        }
    }
}
