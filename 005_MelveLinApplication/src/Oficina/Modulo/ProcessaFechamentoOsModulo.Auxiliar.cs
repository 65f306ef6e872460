/*
 * Closes out a service order's tax figures and writes them to the order's rows inside the shared
 * DbTransaction. INSS withheld is computed per service line, and any gap against TotInssRetido is
 * moved onto one line so the stored rows add up to that total. ICMS withheld and FCP values are
 * computed per part and stored, while running totals collect in the Pv* fields. The
 * FAT_DADO_ADICIONAL row for the contact and origin is rebuilt to hold the final-consumer flag and
 * presence indicator, which feed back into the ICMS calculation through PvIndicadorPresenca.
 * Smaller helpers read the invoice client, the transaction type and a municipality code from a
 * CEP.
 */
#region | Using |

using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

#endregion

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Computes and stores BASE_INSS and VAL_INSS_RETIDO for every service of the current
        /// TipoServicoOs, then reconciles the rounded sum against TotInssRetido. Returns the sum of
        /// ValInssRetido over all ServicosOs, including services of other types, which keep
        /// whatever value they already held.
        /// </summary>
        public decimal GravaValorINSSRetido()
        {
            // Holds the NroLancamento of the last service that qualified for withholding; it is
            // the line that absorbs any rounding difference later.
            decimal nro_solicitacao;
            // Running sum of the rounded per-service amounts, compared with TotInssRetido after
            // the loop.
            decimal vTotINSSRetido = 0;
            nro_solicitacao = 0;

            foreach (FechaOsServicosOsModel oServicoOs in this.ServicosOs)
            {
                // Only services matching the order's current service type are recalculated and
                // written; the rest are left untouched.
                if (this.TipoServicoOs == oServicoOs.TipoServicoOs)
                {
                    var TributaPCC = TributaPCCServico(this.Empresa, this.Revenda, oServicoOs.TipoServico, this.Contato, this.NroOs, oServicoOs.Servico);

                    // The decision combines the client's person type, the service and client
                    // withholding flags, the PCC result above, and whether the work was done
                    // outside the dealer ('S').
                    if (VerificaSeCalculaINSSRetido(Parametros.Cliente.Fisjur, oServicoOs.ReterInss, Parametros.Cliente.ReterInss, TributaPCC,
                        Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S'))
                    {
                        // Base is unit value times quantity, rounded via
                        // RoundToFENLEMEXDecimal(-2); for example 100.00 × 3 gives 300.00.
                        decimal vVlrBaseINSS = (oServicoOs.ValServico * oServicoOs.Quantidade).RoundToFENLEMEXDecimal(-2);

                        oServicoOs.BaseInss = vVlrBaseINSS;
                        // With PctInss 11 a 300.00 base withholds 33.00; when PctInss is null the
                        // rate falls back to 1, giving 3.00.
                        oServicoOs.ValInssRetido = (vVlrBaseINSS * (Parametros.Revenda.PctInss ?? 1)
                            / 100).RoundToFENLEMEXDecimal(-2); //REtorna 2 pois tem q gravar exatamente oq ta na OS, ara nao dar diferenca nos totalizadores do SUM(val_inss)
                        vTotINSSRetido += oServicoOs.ValInssRetido;
                        nro_solicitacao = (decimal)oServicoOs.NroLancamento;
                    }
                    else
                    {
                        // Zeroing here clears values left from an earlier run, so a service that
                        // no longer qualifies is written back as 0.
                        oServicoOs.BaseInss = 0;
                        oServicoOs.ValInssRetido = 0;
                    }

                    string SQLServicoINSS = @"UPDATE OFI_SERVICO_OS
                                   SET BASE_INSS = :BaseInss,
                                       VAL_INSS_RETIDO = :ValInssRetido
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND SERVICO = :Servico";

                    // Every matching service is written, qualifying or not, keyed by company,
                    // dealer, order, entry number and service.
                    this.DbContext.Execute(SQLServicoINSS, oServicoOs, DbTransaction);
                }
            }

            // Runs only when CompareValue, given the tolerance 0.005, reports a difference between
            // the expected total and the sum of rounded lines.
            if (TotInssRetido.CompareValue(vTotINSSRetido, 0.005) != 0)
            {
                // Searches all ServicosOs, not only the current type; if no service qualified,
                // nro_solicitacao is still 0 and only a line numbered 0 would match.
                FechaOsServicosOsModel vListServicoOS = ServicosOs.Where(s => s.NroLancamento == nro_solicitacao).FirstOrDefault();

                if (vListServicoOS != null)
                {
                    // Both branches add the signed gap to one line: with TotInssRetido 33.01 and
                    // lines summing 33.00, that line gains 0.01; with 32.99 it loses 0.01.
                    if (this.TotInssRetido > vTotINSSRetido)
                    {
                        vListServicoOS.ValInssRetido += (TotInssRetido - vTotINSSRetido);
                    }
                    else
                    {
                        vListServicoOS.ValInssRetido -= (vTotINSSRetido - TotInssRetido);
                    }

                    string SQLServicoINSS = @"UPDATE OFI_SERVICO_OS
                                   SET BASE_INSS = :BaseInss,
                                       VAL_INSS_RETIDO = :ValInssRetido
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND SERVICO = :Servico";

                    // Only the withheld value changed; BaseInss is written back as it already was
                    // on that line.
                    this.DbContext.Execute(SQLServicoINSS, vListServicoOS, DbTransaction);
                }
            }

            return ServicosOs.Sum(x => x.ValInssRetido);
        }

        /// <summary>
        /// Recalculates ICMS withheld, FCP and FCP-ST for each part row to update, writes them to
        /// OFI_PECA_OS, and adds to the Pv* order totals. The returned model sums the per-part
        /// values; with no parts it is a fresh, default-constructed model.
        /// </summary>
        private ValoresIcmsRetidoOficinaModel CalculaEGravaICMSRetido(decimal PerDesconto = 0)
        {
            // Sign factor used to turn a positive withheld value negative on return lines.
            var csv = -1;
            var retorno = new ValoresIcmsRetidoOficinaModel();

            // A null part list is treated as empty, so the loop and the updates are skipped.
            var listaParaUpdate = ObterPecasOsParaUpdate() ?? new List<FechaOsPecasOsParaUpdateModel>();
            foreach (var OPeca in listaParaUpdate)
            {

                // This branch uses the part's own discount percentage; otherwise the discount
                // passed to the calculation comes from the PerDesconto argument.
                if (OPeca.ValIcmsComoDesconto > 0)
                {
                    // Cleared first so a part with no percentage of its own ends with no discount.
                    OPeca.ValDesconto = decimal.Zero;

                    if (OPeca.PerDesconto > decimal.Zero)
                    {
                        // Discount covers the whole line: quantity 4 (or -4) at 25.00 with 10%
                        // gives 10.00; the absolute value keeps it positive on returns.
                        OPeca.ValDesconto = Math.Round(Math.Abs(OPeca.Quantidade) * OPeca.ValUnitario * (OPeca.PerDesconto / 100), 2);
                    }
                }
                else
                {
                    // Discount here is per unit and ignores quantity: 25.00 at PerDesconto 10
                    // gives 2.50.
                    OPeca.ValDesconto = Math.Round(OPeca.ValUnitario * (PerDesconto / 100), 2);
                }

                // The external calculation takes doubles, so every decimal is converted; it also
                // gets the dealer UF, the NF transaction and client, the client's IPI-in-ST-base
                // flag (default 'N') and the presence indicator set by
                // AlteraIndicPresençaConformeUF.
                ValoresIcmsRetidoOficinaModel ValorIcmsRetido = MelveLin.Geral.FuncoesGerais.CalculaIcmsRetido(
                                                            this.Empresa, this.Revenda, this.Parametros.Revenda.Uf,
                                                            OPeca.ItemEstoque, this.Contato, Convert.ToDouble(OPeca.Quantidade),
                                                            Convert.ToDouble(OPeca.ValDesconto), Convert.ToDouble(OPeca.ValUnitario), Convert.ToDouble(OPeca.ValFrete), Convert.ToDouble(OPeca.ValSeguro),
                                                            Convert.ToDouble(OPeca.ValEmbalagem), Convert.ToDouble(OPeca.ValEncargosFinanceiros), Convert.ToDouble(OPeca.ValIpi ?? 0),
                                                            this.TransacaoNF, this.ClienteNf, this.Parametros.Cliente.SomaIpiBaseIcmsCalcSt.GetValueOrDefault('N').ToString(), this.PvIndicadorPresenca);

                OPeca.ValorIcmsRetido = (decimal)ValorIcmsRetido.ValorIcmsRetido;

                // On a negative quantity with positive base and value, both are negated: value
                // 15.30 and base 120.00 are stored as -15.30 and -120.00.
                if (OPeca.Quantidade < 0)
                {
                    if (ValorIcmsRetido.BaseIcmsRetido > 0)
                    {
                        if (OPeca.ValorIcmsRetido > 0)
                        {
                            OPeca.ValorIcmsRetido = OPeca.ValorIcmsRetido * csv;
                            ValorIcmsRetido.BaseIcmsRetido = ValorIcmsRetido.BaseIcmsRetido * -1;
                        }
                    }
                }

                OPeca.BaseIcmsRetido = (decimal)ValorIcmsRetido.BaseIcmsRetido;

                // An 'N' flag is stored as null; any other value is copied as it is.
                if (ValorIcmsRetido.SomaIcmsRetido == 'N')
                {
                    OPeca.SomaIcmsRetido = null;
                }
                else
                {
                    OPeca.SomaIcmsRetido = ValorIcmsRetido.SomaIcmsRetido;
                }

                OPeca.CalcIcmsRetidoSemSomarNf = ValorIcmsRetido.CalcIcmsRetidoSemSomarNf;

                // FCP fields are filled only when an FCP amount exists, and they reuse the
                // ICMS-withheld base as the FCP base; otherwise all three are zeroed so stale
                // values are overwritten.
                if (ValorIcmsRetido.ValFcp > 0)
                {
                    OPeca.ValBcFcp = (decimal)ValorIcmsRetido.BaseIcmsRetido;
                    OPeca.AliqIcmsCombPobre = (decimal)ValorIcmsRetido.PctFcp;
                    OPeca.ValIcmsCombPobreza = (decimal)ValorIcmsRetido.ValFcp;
                }
                else
                {
                    OPeca.ValBcFcp = 0;
                    OPeca.AliqIcmsCombPobre = 0;
                    OPeca.ValIcmsCombPobreza = 0;
                }

                // FCP-ST fields follow the same rule, filled only when an FCP-ST amount is present
                // and zeroed otherwise.
                if (ValorIcmsRetido.VlrFcpSt > 0)
                {
                    OPeca.ValBcFcpSt = (decimal)ValorIcmsRetido.BaseFcpSt;
                    OPeca.AliqFcpSt = (decimal)ValorIcmsRetido.AliqFcpSt;
                    OPeca.ValFcpSt = (decimal)ValorIcmsRetido.VlrFcpSt;
                }
                else
                {
                    OPeca.ValBcFcpSt = 0;
                    OPeca.AliqFcpSt = 0;
                    OPeca.ValFcpSt = 0;
                }

                // Order totals take only parts flagged to add ICMS withheld to the NF; the two
                // flags are checked in order, so a part with 'S' in both counts only in the first
                // totals.
                if (ValorIcmsRetido.SomaIcmsRetido == 'S')
                {
                    PvTotICMSRetido = PvTotICMSRetido + (decimal)ValorIcmsRetido.ValorIcmsRetido;
                    PvTotBaseICMSRetido = PvTotBaseICMSRetido + (decimal)ValorIcmsRetido.BaseIcmsRetido;
                    PvBaseFCPST += (decimal)ValorIcmsRetido.BaseFcpSt;
                    PvVlrFCPST += (decimal)ValorIcmsRetido.VlrFcpSt;
                    // PvFCPST always mirrors the accumulated FCP-ST value.
                    PvFCPST = PvVlrFCPST;
                }
                else if (ValorIcmsRetido.CalcIcmsRetidoSemSomarNf == 'S')
                {
                    PvTotICMSRetidoNaoSoma = PvTotICMSRetidoNaoSoma + (decimal)ValorIcmsRetido.ValorIcmsRetido;
                }

                var SQLPecasOS = @"UPDATE OFI_PECA_OS SET VALOR_ICMS_RETIDO = :ValorIcmsRetido,
                                                       BASE_ICMS_RETIDO = :BaseIcmsRetido,
                                                       SOMA_ICMS_RETIDO = :SomaIcmsRetido,
                                                       CALC_ICMS_RETIDO_SEM_SOMARNF = :CalcIcmsRetidoSemSomarNf,
                                                       VAL_BC_FCP = :ValBcFcp,
                                                       ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre,
                                                       VAL_ICMS_COMB_POBREZA = :ValIcmsCombPobreza,
                                                       VAL_BCFCP_ST = :ValBcFcpSt,
                                                       ALIQ_FCP_ST = :AliqFcpSt,
                                                       VAL_FCP_ST = :ValFcpSt
                                          WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda
                                            AND NRO_OS = :NroOs
                                            AND NRO_LANCAMENTO = :NroLancamento";

                // Each part row is updated by its entry number, with the parameters bound from the
                // part model.
                this.DbContext.Execute(SQLPecasOS, OPeca, DbTransaction);

                retorno.ValorIcmsRetido = retorno.ValorIcmsRetido + (double)OPeca.ValorIcmsRetido;
                retorno.BaseIcmsRetido = retorno.BaseIcmsRetido + (double)OPeca.BaseIcmsRetido;
                // These two flags are overwritten on each pass, so the returned model carries the
                // last part's flags, with null read as 'N'.
                retorno.SomaIcmsRetido = OPeca.SomaIcmsRetido.GetValueOrDefault('N');
                retorno.CalcIcmsRetidoSemSomarNf = OPeca.CalcIcmsRetidoSemSomarNf.GetValueOrDefault('N');
                // Rates are summed across parts just like amounts, so two parts at 2% each return
                // 4.
                retorno.PctFcp = retorno.PctFcp + (double)OPeca.AliqIcmsCombPobre.GetValueOrDefault();
                retorno.ValFcp = retorno.ValFcp + (double)OPeca.ValIcmsCombPobreza.GetValueOrDefault();
                retorno.BaseFcpSt = retorno.BaseFcpSt + (double)OPeca.ValBcFcpSt.GetValueOrDefault();
                retorno.AliqFcpSt = retorno.AliqFcpSt + (double)OPeca.AliqFcpSt.GetValueOrDefault();
                retorno.VlrFcpSt = retorno.VlrFcpSt + (double)OPeca.ValFcpSt.GetValueOrDefault();
            }

            return retorno;
        }

        /// <summary>
        /// Rebuilds the contact's FAT_DADO_ADICIONAL row for this service-order origin, setting
        /// PvConsumidorFinal, PvUFCliente and PvIndicadorPresenca along the way. Returns true once
        /// the insert or update succeeds, then stores the final-consumer flag through
        /// SetaConsumidorFinal. Database errors are rethrown as BeltaroException with the SQL text.
        /// </summary>
        private bool AlteraIndicPresençaConformeUF()
        {
            string sqlStatement;
            bool resultado = false;

            // A blank type becomes "P", so the string always has a first character for the index
            // check below.
            string auxTipoServicoOs = string.IsNullOrWhiteSpace(this.TipoServicoOsString) ? "P" : this.TipoServicoOsString;

            // Rows with origin 'P' are always deleted first, so when the origin is "P" the next
            // select finds nothing and the client branch is taken.
            sqlStatement = @"DELETE FAT_DADO_ADICIONAL 
                                    where EMPRESA = :Empresa
                                      and REVENDA = :Revenda
                                      and CONTATO in ( :Contato )
                                      and ORIGEM = 'P' ";

            DbContext.Execute(sqlStatement, new { Empresa, Revenda, Contato }, DbTransaction);

            sqlStatement = @"select CONSUMIDOR_FINAL 
                              from FAT_DADO_ADICIONAL 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO in ( :Contato )
                               and ORIGEM = :AuxTipoServicoOs ";

            object parametrosConsumidorFinal;

            // The client's category is used when no final-consumer value is stored for this origin
            // or when the NF client differs from the previous issue; otherwise the stored row is
            // reused.
            if (string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlStatement, new { Empresa, Revenda, Contato, AuxTipoServicoOs = auxTipoServicoOs }, DbTransaction))
                || ClienteNf != ClienteEmissaoNFAnterior)
            {
                sqlStatement = @"select FCL.CLIENTE as Chave,
                                        FCC.CONSUMIDOR_FINAL as ConsumidorFinal,
                                        FCL.UF_ENTREGA as UfEntrega
                                   from FAT_CLIENTE FCL
                                  inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA) 
                                  where FCL.CLIENTE = :ClienteNf ";
                parametrosConsumidorFinal = new { ClienteNf };

                // For origin "G" or any origin starting with 'C', a preset PvConsumidorFinalOSG is
                // applied; a client row with Chave above 0 found below replaces it.
                if (PvConsumidorFinalOSG.HasValue && (auxTipoServicoOs == "G" || auxTipoServicoOs[0] == 'C'))
                {
                    PvConsumidorFinal = PvConsumidorFinalOSG;
                }
            }
            else
            {
                // The stored flag is reused, while the delivery UF still comes from the NF client.
                sqlStatement = @" select CONTATO as Chave,
                                         CONSUMIDOR_FINAL as ConsumidorFinal,
                                         (Select UF_ENTREGA from FAT_CLIENTE  where CLIENTE = :ClienteNf) UfEntrega
                                    from FAT_DADO_ADICIONAL
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO in ( :Contato )
                                     and ORIGEM = :AuxTipoServicoOs ";
                parametrosConsumidorFinal = new { ClienteNf, Empresa, Revenda, Contato, AuxTipoServicoOs = auxTipoServicoOs };
            }

            // Default presence indicator, kept when the stored row has no indicator of its own.
            PvIndicadorPresenca = 1;

            FechaOsConsumidorFinalModel consumidorFinalModel = DbContext.Obter<FechaOsConsumidorFinalModel>(sqlStatement, parametrosConsumidorFinal, DbTransaction);

            // With no row or a non-positive key, PvConsumidorFinal and PvUFCliente keep their
            // prior values; a null flag becomes 'N'.
            if (consumidorFinalModel != null && consumidorFinalModel.Chave > 0)
            {
                PvConsumidorFinal = consumidorFinalModel.ConsumidorFinal.GetValueOrDefault('N');

                // An empty delivery UF does not overwrite the UF already set.
                if (!String.IsNullOrEmpty(consumidorFinalModel.UfEntrega))
                    this.PvUFCliente = consumidorFinalModel.UfEntrega;
            }

            sqlStatement = @"select INDICADOR_PRESENCA
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and ORIGEM in ( :AuxTipoServicoOs) ";

            int? indicadorPresenca;
            indicadorPresenca = DbContext.ObterScalar<int?>(sqlStatement, new { Empresa, Revenda, Contato, AuxTipoServicoOs = auxTipoServicoOs }, DbTransaction);
            // A null result means either no row or a row whose indicator is null; the count below
            // tells them apart.
            if (!indicadorPresenca.HasValue)
            {
                sqlStatement = @"select count(0)
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and ORIGEM in ( :AuxTipoServicoOs) ";

                // If a row exists, its null indicator is replaced by the default 1 and the row is
                // updated instead of inserted.
                var qTem = DbContext.ObterScalar<int>(sqlStatement, new { Empresa, Revenda, Contato, AuxTipoServicoOs = auxTipoServicoOs }, DbTransaction);
                if (qTem > 0)
                {
                    indicadorPresenca = PvIndicadorPresenca;
                }
            }

            object parametros;

            // No row exists: insert one with the current final-consumer flag and indicator 1.
            if (!indicadorPresenca.HasValue)
            {
                sqlStatement = @"Insert into FAT_DADO_ADICIONAL ( EMPRESA,  REVENDA,  CONTATO,  ORIGEM,  CONSUMIDOR_FINAL, INDICADOR_PRESENCA ) 
                                                         values (:Empresa, :Revenda, :Contato, :Origem, :ConsumidorFinal, :IndicadorPresenca  ) ";

                parametros = new { Empresa, Revenda, Contato, Origem = auxTipoServicoOs, ConsumidorFinal = PvConsumidorFinal, IndicadorPresenca = PvIndicadorPresenca };
            }
            else
            {
                // A stored indicator wins over the default and is written back together with the
                // current final-consumer flag.
                PvIndicadorPresenca = indicadorPresenca.Value;
                sqlStatement = @"update FAT_DADO_ADICIONAL set CONSUMIDOR_FINAL = :ConsumidorFinal,
                                                               INDICADOR_PRESENCA = :IndicadorPresenca
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato
                                    and ORIGEM = :Origem ";

                parametros = new { Empresa, Revenda, Contato, Origem = auxTipoServicoOs, ConsumidorFinal = PvConsumidorFinal, IndicadorPresenca = PvIndicadorPresenca };
            }
            try
            {
                // resultado becomes true only after the statement runs; a failure is wrapped with
                // the SQL text attached.
                if (!string.IsNullOrEmpty(sqlStatement))
                {
                    DbContext.Execute(sqlStatement, parametros, DbTransaction);

                    resultado = true;
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao fazer fechamento da O.S. " + sqlStatement, ex.Message,
                    new StackTrace(true));
            }


            if (resultado)
            {
                // A null flag counts as not final consumer.
                this.SetaConsumidorFinal(auxTipoServicoOs, (this.PvConsumidorFinal.GetValueOrDefault('N') == 'S'));
            }

            return resultado;

        }

        /// <summary>
        /// Stores 'S' or 'N' in CONSUMIDOR_FINAL for the contact and origin, updating the row if
        /// one exists and inserting it otherwise. When called right after
        /// AlteraIndicPresençaConformeUF the row has just been written, so the update path runs.
        /// </summary>
        private void SetaConsumidorFinal(string sPfTipoServicoOS, bool bPfConsumidorFinal)
        {
            string sqlStatement;
            string xCPfConsumidorFinal;
            object parametros;

            if (bPfConsumidorFinal)
            {
                xCPfConsumidorFinal = "S";
            }
            else
            {
                xCPfConsumidorFinal = "N";
            }

            sqlStatement = @"select count(0)
                              from FAT_DADO_ADICIONAL
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and ORIGEM in ( :sPfTipoServicoOS)";

            // The count decides update versus insert; an inserted row leaves INDICADOR_PRESENCA
            // unset.
            int parametroExiste = DbContext.ObterScalar<int>(sqlStatement, new { Empresa, Revenda, Contato, sPfTipoServicoOS }, DbTransaction);
            if (parametroExiste > 0)
            {
                sqlStatement = @"update FAT_DADO_ADICIONAL set CONSUMIDOR_FINAL = :xCPfConsumidorFinal 
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato 
                                    and ORIGEM  = :sPfTipoServicoOS";
                parametros = new { xCPfConsumidorFinal, Empresa, Revenda, Contato, sPfTipoServicoOS };
            }
            else
            {
                sqlStatement = @"Insert into FAT_DADO_ADICIONAL (EMPRESA,    REVENDA,   CONTATO,   ORIGEM,               CONSUMIDOR_FINAL)
                                                         values (:Empresa, :Revenda, :Contato, :sPfTipoServicoOS, :xCPfConsumidorFinal)";
                parametros = new { Empresa, Revenda, Contato, sPfTipoServicoOS, xCPfConsumidorFinal };
            }

            try
            {
                DbContext.Execute(sqlStatement, parametros, DbTransaction);
            }
            catch (Exception ex)
            {
                // Failures are rethrown as BeltaroException carrying the statement text.
                throw new BeltaroException(ex, "Erro ao atualizar consumidor final " + sqlStatement, ex.Message,
                    new StackTrace(true));
            }

        }

        /// <summary>
        /// Loads the NF client's tax and address data and, when a separate service client is given,
        /// overlays the ISS, person-type, UF, category and IR fields with that client's values.
        /// Returns null when the NF client or its category row is not found.
        /// </summary>
        private FechaOsDadosClienteNfModel ObterDadosClienteNf(int empresa, int clienteNf, int clienteNfSer)
        {
            string sqlStatement;

            // ISS exemption flips to 'N' when the client is exempt but has a municipality row
            // marked 'N' for a municipality matching the CEP of any dealer of the company.
            // ENDERECO_MALA 1 picks delivery fields, otherwise billing; a null RETER_IR reads as
            // 'N'.
            sqlStatement = @" select FC.CLIENTE as Cliente,
                                   FC.FISJUR as Fisjur,
                                   CASE
                                     WHEN FC.ISENTAR_ISS = 'S' AND EXISTS (SELECT 1
                                                                             FROM FAT_CLIENTE_MUNICIPIO CM
                                                                            INNER JOIN GER_REVENDA GV ON GV.EMPRESA = :Empresa
                                                                            INNER JOIN FAT_CEP FCP ON FCP.CEP = GV.CEP AND FCP.COD_MUNICIPIO = CM.COD_MUNICIPIO
                                                                            WHERE CM.CLIENTE = FC.CLIENTE
                                                                              AND CM.ISENTAR_ISS = 'N') THEN
                                       'N'
                                     ELSE
                                       FC.ISENTAR_ISS 
                                   END as IsentarIss,
                                   FC.ICMS_COMO_DESCONTO as IcmsComoDesconto,
                                   FC.RETER_INSS as ReterInss,
                                   coalesce(FC.RETER_IR, 'N') as ReterIr,
                                   coalesce(FC.RETER_IR, 'N') as CliNfSerReterIr,
                                   FC.CATEGORIA as Categoria,
                                   case WHEN FC.ENDERECO_MALA = 1
                                      then FC.MUNICIPIO_ENTREGA
                                      ELSE FC.MUNICIPIO_COBRANCA
                                   end Municipio,
                                   case WHEN FC.ENDERECO_MALA = 1
                                      then FC.UF_ENTREGA
                                      ELSE FC.UF_COBRANCA
                                   end Uf,
                                   FC.PCT_ISSQN_RETIDO as PctIssqnRetido,
                                   FCC.SOMA_IPI_BASE_ICMS_CALC_ST as SomaIpiBaseIcmsCalcSt,
                                   FC.RETEM_PIS_COFINS as RetemPisCofins,
                                   FC.CODIGOS_PAGTO_IR_REINF as CodigosPagtoIrReinf,
                                   FC.CODIGOS_PAGTO_PCC_REINF as CodigosPagtoPccReinf,
                                   FCC.CONSUMIDOR_FINAL as ConsumidorFinal,
                                   case WHEN FC.ENDERECO_MALA = 1
                                      then FC.UF_ENTREGA
                                      ELSE FC.UF_COBRANCA
                                   end CliNfSerUf,
                                   FC.CATEGORIA as CliNfSerCategoria
                              from FAT_CLIENTE FC,
                                   FAT_CATEGORIA_CLIENTE FCC
                             where FC.CLIENTE = :ClienteNf
                               and FCC.CATEGORIA = FC.CATEGORIA ";

            var dadosClienteNf = DbContext.Obter<FechaOsDadosClienteNfModel>(sqlStatement, new { Empresa = empresa, ClienteNf = clienteNf }, DbTransaction);
            FechaOsDadosClienteNfSerModel dadosClienteNfSer = null;

            // Only a positive service client that differs from the NF client triggers the overlay;
            // otherwise the CliNfSer* fields keep the NF client's values.
            if (clienteNfSer > 0 && clienteNfSer != clienteNf)
            {
                sqlStatement = @"select FC.CLIENTE as Cliente,
                               CASE
                                 WHEN FC.ISENTAR_ISS = 'S' AND EXISTS (SELECT 1
                                                                         FROM FAT_CLIENTE_MUNICIPIO CM
                                                                        INNER JOIN GER_REVENDA GV ON GV.EMPRESA = :Empresa
                                                                        INNER JOIN FAT_CEP FCP ON FCP.CEP = GV.CEP AND FCP.COD_MUNICIPIO = CM.COD_MUNICIPIO
                                                                        WHERE CM.CLIENTE = FC.CLIENTE
                                                                          AND CM.ISENTAR_ISS = 'N') THEN
                                   'N'
                                 ELSE
                                   FC.ISENTAR_ISS 
                               END as IsentarIss,
                               FC.PCT_ISSQN_RETIDO as PctIssqnRetido,
                               FC.FISJUR as FisJur,
                               case WHEN FC.ENDERECO_MALA = 1
                                  then FC.UF_ENTREGA
                                  ELSE FC.UF_COBRANCA
                               end Uf,
                               FC.CATEGORIA as Categoria,
                               coalesce(FC.RETER_IR,'N') as CliNfSerReterIr
                          from FAT_CLIENTE FC,
                               FAT_CATEGORIA_CLIENTE FCC
                         where FC.CLIENTE = :ClienteNfSer
                           and FCC.CATEGORIA = FC.CATEGORIA ";

                dadosClienteNfSer = DbContext.Obter<FechaOsDadosClienteNfSerModel>(sqlStatement, new { Empresa = empresa, ClienteNfSer = clienteNfSer }, DbTransaction);
                // If the service client is missing, ISS exemption is cleared and its retained
                // percentage set to 0, while person type, UF, category and IR stay those of the NF
                // client.
                if (dadosClienteNfSer != null && dadosClienteNfSer.Cliente > 0)
                {
                    dadosClienteNf.IsentarIss = dadosClienteNfSer.IsentarIss;
                    dadosClienteNf.PctIssqnRetido = dadosClienteNfSer.PctIssqnRetido;
                    dadosClienteNf.Fisjur = dadosClienteNfSer.FisJur;
                    dadosClienteNf.CliNfSerUf = dadosClienteNfSer.Uf;
                    dadosClienteNf.CliNfSerCategoria = dadosClienteNfSer.Categoria;
                    dadosClienteNf.CliNfSerReterIr = dadosClienteNfSer.CliNfSerReterIr.GetValueOrDefault('N');
                }
                else
                {
                    dadosClienteNf.IsentarIss = null;
                    dadosClienteNf.PctIssqnRetido = 0;
                }
            }

            return dadosClienteNf;
        }


        /// <summary>
        /// Returns a municipality code, not a CEP: the CEP is taken from the dealer or from the
        /// client's delivery or billing address, then resolved through FAT_CEP.
        /// </summary>
        public int VerificarCEP(int empresa, int revenda, int cliente, bool consultaPelaRevenda)
        {
            int cep;
            string sqlStatement;

            if (consultaPelaRevenda)
            {
                sqlStatement = @"select CEP
                          from GER_REVENDA
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda ";
                cep = DbContext.ExecuteScalar<int>(sqlStatement, new { Empresa = empresa, Revenda = revenda }, DbTransaction);

            }
            else
            {
                // ENDERECO_MALA 1 selects the delivery CEP; any other value selects the billing
                // CEP.
                sqlStatement = @"select case WHEN fac.ENDERECO_MALA = 1
                                  then fac.CEP_ENTREGA
                                  else fac.CEP_COBRANCA
                               end CEP
                          from FAT_CLIENTE fac
                         where fac.CLIENTE = :Cliente ";
                cep = DbContext.ExecuteScalar<int>(sqlStatement, new { Cliente = cliente }, DbTransaction);
            }

            return BuscarCodMunicipal(cep);
        }

        /// <summary>
        /// Maps a CEP to its COD_MUNICIPIO in FAT_CEP.
        /// </summary>
        private int BuscarCodMunicipal(int Cep)
        {
            string sqlStatement = "select COD_MUNICIPIO from FAT_CEP where CEP = :Cep ";

            var resultado = DbContext.ObterScalar<int>(sqlStatement, new { Cep }, DbTransaction);

            return resultado;
        }


        /// <summary>
        /// Reads the PIS/COFINS, ICMS-exclusion and IPI flags of one FAT_TIPO_TRANSACAO row by its
        /// code.
        /// </summary>
        private FechaOsDadosFatTipoTransacaoModel ObterDadosFatTipoTransacao(string TipoTransacao)
        {
            string SqlStatement;

            SqlStatement = @" select FTT.TIPO_TRANSACAO as TipoTransacao,
                                   FTT.SUBTIPO_TRANSACAO as SubtipoTransacao,
                                   FTT.CALCULA_PIS_COFINS as CalculaPisCofins,
                                   FTT.ISENTO_PIS_COFINS_PECAS as IsentoPisCofinsPecas,
                                   FTT.EXCLUIR_ICMS_BASE_PIS_COFINS as ExcluirIcmsBasePisCofins,
                                   FTT.IPI_VENDA as IpiVenda
                              from FAT_TIPO_TRANSACAO FTT
                             where FTT.TIPO_TRANSACAO = :TipoTransacao ";

            return DbContext.Obter<FechaOsDadosFatTipoTransacaoModel>(SqlStatement, new { TipoTransacao }, DbTransaction);
        }

    }
}
