/*
 * Reads the revenda, department, client and transaction-subtype settings first and folds them into
 * a few flags that decide which withholdings apply. It then makes up to two passes over the
 * invoice's free-description items. The first pass runs only when ICMS ST to collect is used, and
 * totals the items flagged for it. The second pass apportions charges and withholdings per item
 * and sums everything into local totals. Items are saved only after the goods-total check passes,
 * and are saved again as minimum-withholding and IR-difference adjustments are made. The header
 * totals are then derived from those sums and written back.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo.Transacoes.Saidas
{
    public partial class NotaComissaoFIModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Recomputes every item of a commission invoice and the invoice header: it spreads the
        /// header charges over the items, works out withheld IR, ISSQN, INSS and PIS/COFINS/CSLL,
        /// checks the goods total and saves the items and the header. When GravarDados is true it
        /// also changes the status and saves again. It throws BeltaroException with code 412 if a
        /// charge is set while the goods total is zero, or if the item goods total differs from the
        /// header.
        /// </summary>
        public void ValidaItensDescLivre(FatMovimentoCapaDadosModel dtsNota, Boolean UsarEstesVlrsICMSRetRecol, Boolean ImprimeNota, Boolean GravarDados)
        {

            // Variables that nothing in the method assigns after declaration keep their defaults.
            // Any branch that tests them therefore depends only on these initial values.
            decimal aux = default(decimal);
            decimal auxdescaux = default(decimal);
            int TipoOuOutros = 0;
            string TipoOuIsento = "";
            decimal DescTemp = 0;
            //Variáveis utilizadas para cálculo:
            decimal ValorTotalMerc = dtsNota.TotMercadoria ?? 0;
            decimal VlrIpi = dtsNota.TotIpi ?? 0;
            decimal VlrFrete = dtsNota.ValFrete ?? 0;
            decimal VlrSeguro = dtsNota.ValSeguro ?? 0;
            decimal VlrEmbalagem = dtsNota.ValEmbalagem ?? 0;
            decimal vlrEncFinanceiros = dtsNota.ValEncargosFinanceiros ?? 0;
            decimal VlrImpRenda = dtsNota.ValImpostoRenda ?? 0;
            char SomaIcmsRetAOutros = dtsNota.SomaIcmsRetido ?? '\0';
            decimal VlrIcmsRetAtual = dtsNota.ValIcmsRetido ?? 0;
            string EhSimplesFaturamento = dtsNota.EhSimplesFaturamento?.ToString() ?? "";
            decimal BaseIcmsRetArecolher = dtsNota.BaseIcmsretArecolher ?? 0;
            decimal VlrIcmsretArecolher = dtsNota.ValorIcmsretArecolher ?? 0;




            // Most vAuxN locals are running totals filled by the item loop and copied to the
            // header at the end. For example, vAux10 holds goods items, vAux12 service items,
            // vAux9 IR, vAux8 ISS retained, vAux17 its base, vAux2 INSS, vAux3 INSS base and vAux1
            // CSLL. vAux7 is reused after the loop as the IR difference.
            string vResultado = "";
            decimal cAliquotaIss = 0;
            decimal cvAliquotaInss = 0;
            string vSw = "";
            decimal nAliquota = 0;
            string sRetCidade = "";
            string sRetEstado = "";
            char VerificaISSQN = '\0';
            char chParamArredondaIss = ' ';
            decimal ValMinReterISSQN = 0;
            decimal ValMinReterIRRF = 0;
            string sTributaIR = "";
            bool lNaoRetIR = false;
            string sTributaIss = "";
            decimal msld2 = default(decimal);
            decimal vAux = default(decimal);
            decimal vAux1 = default(decimal);
            decimal vAux2 = default(decimal);
            decimal vAux3 = default(decimal);
            decimal vAux4 = default(decimal);
            decimal vAux5 = default(decimal);
            decimal vAux6 = default(decimal);
            decimal vAux7 = default(decimal);
            decimal vAux8 = default(decimal);
            decimal vAux9 = default(decimal);
            decimal vAux10 = default(decimal);
            decimal vAux11 = default(decimal);
            decimal vAux12 = default(decimal);
            decimal vAux13 = default(decimal);
            decimal vAux14 = default(decimal);
            decimal vAux15 = default(decimal);
            decimal vAux16 = default(decimal);
            decimal vAux17 = default(decimal);
            decimal vAux18 = default(decimal);
            decimal vAux19 = default(decimal);
            decimal vAux20 = default(decimal);
            decimal vAux21 = default(decimal);
            decimal vAux22 = default(decimal);
            decimal vAux23 = default(decimal);
            decimal vAux24 = default(decimal);
            decimal vAuxPis = default(decimal);
            decimal vAuxCofins = default(decimal);
            decimal aux3 = default(decimal);
            char cSubtipo = '\0';
            //Verifica Valores para Calculo de IR e ISSQN Retido
            ObterIndiceIrrfRevendaResponseModel indiceRevenda = gerRevendaModulo.ObterIndiceIRRFRevenda(dtsNota.Empresa, dtsNota.Revenda);

            // When the revenda has no IR/ISSQN settings, sTributaIR defaults to "S", so ISS
            // retention is not blocked at this stage. The minimums and the INSS rate become zero,
            // which makes every minimum check below pass and every INSS amount zero.
            if (indiceRevenda != null)
            {
                sTributaIR = indiceRevenda.CalcularRetencaoIssqn;
                ValMinReterISSQN = indiceRevenda.IssqnMinimoRetencao;
                cvAliquotaInss = indiceRevenda.PctInss;
                sRetCidade = indiceRevenda.Cidade;
                sRetEstado = indiceRevenda.Uf;
                VerificaISSQN = indiceRevenda.VerificaMunicipio;
                chParamArredondaIss = indiceRevenda.ArredondaIssqn;
                ValMinReterIRRF = indiceRevenda.ValMinimoReterIrrf;
            }
            else
            {
                sTributaIR = "S";
                ValMinReterISSQN = default(decimal);
                cvAliquotaInss = default(decimal);
                sRetCidade = "";
                sRetEstado = "";
                VerificaISSQN = 'N';
                ValMinReterIRRF = default(decimal);


            }


            // Only a positive department is looked up. Otherwise lNaoRetIR keeps false. A
            // department flagged NaoRetenIssqn = 'S' later forces vSw to "N".
            if (dtsNota.Departamento > 0)
            {
                GetDepartamentoIssqnResponseModel gerDeptIssqnResponse = gerDepartamento.GetGerDepartamentoISSQN(new GetDepartamentoIssqnRequestModel()
                {
                    Empresa = dtsNota.Empresa,
                    Revenda = dtsNota.Revenda,
                    Departamento = dtsNota.Departamento ?? 0
                });

                if (gerDeptIssqnResponse != null && gerDeptIssqnResponse.NaoRetenIssqn == 'S')
                {
                    lNaoRetIR = true;
                }
                else
                {
                    lNaoRetIR = false;
                }
            }


            // The client's settings give the starting ISS switch (vSw, "N" when IsentarIss is
            // null) and a client ISS rate. Through sTributaIss they also decide whether INSS is
            // withheld on service items.
            ObterIssqnRetidoResponseModel issqnRetidoResponse = fatClienteModulo.ObterISSQNRetido(new ObterIssqnRetidoRequestModel()
            {
                CodigoCliente = dtsNota.Cliente ?? 0,
            });

            if (issqnRetidoResponse != null)
            {

                vSw = issqnRetidoResponse.IsentarIss?.ToString() ?? "N";
                cAliquotaIss = issqnRetidoResponse.PctIssqnRetido ?? 0;

                // INSS withholding is switched on when either the client's ReterInss or the
                // invoice's ImpVlrbrutoInssret equals 83.
                if (issqnRetidoResponse.ReterInss == 83 || dtsNota.ImpVlrbrutoInssret == 83)
                {
                    sTributaIss = "S";
                }
                else
                {
                    sTributaIss = "N";
                }

                // With municipality checking on, a client whose trimmed city or UF differs from
                // the revenda's turns sTributaIR to "N", which in turn disables ISS retention at
                // the check below.
                if (VerificaISSQN == 'S')
                {
                    if (issqnRetidoResponse.Municipio.Trim() != sRetCidade.Trim() || issqnRetidoResponse.UF.Trim() != sRetEstado.Trim())
                    {
                        sTributaIR = "N";
                    }
                }
            }
            else
            {

                // Without client settings there is no ISS retention and no INSS withholding.
                vSw = "N";
                sTributaIss = "N";
            }
            // A subtype "I" disables ISS retention. The subtype's Tipo is kept in cSubtipo, and a
            // value of 'E' later stops CSLL/PIS/COFINS from being deducted from the invoice total.
            GetSubTipoTransacaoResponseModel subTipoTransacaoResponse = fatTipoTransacao.GetSubTipoTransacao(new GetSubTipoTransacaoRequestModel()
            {
                TipoTransacao = dtsNota.TipoTransacao,
            });
            if (subTipoTransacaoResponse != null)
            {
                if (subTipoTransacaoResponse.SubtipoTransacao == "I")
                {
                    vSw = "N";
                }

                cSubtipo = subTipoTransacaoResponse.Tipo ?? ' ';
            }

            // vSw can only end as "S" if the client set it so and none of the subtype,
            // municipality or department rules switched it off. It stays constant for the whole
            // item loop.
            if (sTributaIR == "N")
            {
                vSw = "N";
            }


            if (lNaoRetIR)
            {
                vSw = "N";
            }

            List<FatMovimentoDescLivreModel> rsDescLivre = fatMovimentoDescLivreModulo.ObterListaItensNaNotaFiscal(new FatMovimentoDescLivreBaseModel()
            {
                Empresa = dtsNota.Empresa,
                Revenda = dtsNota.Revenda,
                NumeroNotaFiscal = dtsNota.NumeroNotaFiscal,
                SerieNotaFiscal = dtsNota.SerieNotaFiscal,
                Contador = dtsNota.Contador,
                Ordem = 0,
                TipoTransacao = dtsNota.TipoTransacao,
            });

            //Verifica Valores para Calculo do Valor Base de Retenção do ICMS retido Recolher ST
            if (UsarEstesVlrsICMSRetRecol)
            {
                // Totals the items marked for ICMS ST to collect so the header base and value can
                // be split among only those items in proportion to their totals.
                foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
                {
                    if (rsDescItem.TemIcmsretArecolher == 83)
                    {
                        vAux22 = vAux22 + (rsDescItem.ValTotalNotaItem);
                    }

                }



            }

            foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
            {
                // Each header charge is split by the item's share of the goods total, then rounded
                // to cents. For example, an item of 300.00 on goods of 1000.00 with freight 50.00
                // gets 300*100/1000/100*50 = 15.00. Rounding is per item and no remainder is
                // redistributed, so the item shares can differ from the header charge by cents.
                decimal vTotalNota = rsDescItem.ValTotalNotaItem;
                decimal auxFrete = 0;
                if (VlrFrete > 0)
                {
                    // A positive charge with a zero goods total would divide by zero, so the
                    // method stops here with code 412 before any item has been saved.
                    if (ValorTotalMerc == 0)
                    {
                        throw new BeltaroException(String.Format("Para informar valor de frete é necessário informar o total de mercadorias!"), null, 412, "", null);
                    }
                    auxFrete = Math.Round(vTotalNota * 100 / ValorTotalMerc / 100 * VlrFrete, 2);
                }

                vAux7 += vAux7 + auxFrete;
                // ICMS-as-discount is cleared on each item, matching the header value set to zero
                // at the end.
                rsDescItem.ValIcmsComoDesconto = 0;
                rsDescItem.ValFrete = auxFrete;

                decimal auxSeguro = 0;
                if (VlrSeguro > 0)
                {
                    if (ValorTotalMerc == 0)
                    {
                        throw new BeltaroException(String.Format("Para informar valor de seguro é necessário informar o total de mercadorias!"), null, 412, "", null);
                    }
                    auxSeguro = Math.Round(vTotalNota * 100 / ValorTotalMerc / 100 * VlrSeguro, 2);
                }

                vAux6 += vAux6 + auxSeguro;
                rsDescItem.ValSeguro = auxSeguro;



                decimal auxEmbalagem = 0;
                if (VlrEmbalagem > 0)
                {
                    if (ValorTotalMerc == 0)
                    {
                        throw new BeltaroException(String.Format("Para informar valor de embalagem é necessário informar o total de mercadorias!"), null, 412, "", null);
                    }
                    auxEmbalagem = Math.Round(vTotalNota * 100 / ValorTotalMerc / 100 * VlrEmbalagem, 2);
                }

                vAux5 += vAux5 + auxEmbalagem;
                rsDescItem.ValEmbalagem = auxEmbalagem;

                decimal auxEncFinanceiros = 0;
                if (vlrEncFinanceiros > 0)
                {
                    if (ValorTotalMerc == 0)
                    {
                        throw new BeltaroException(String.Format("Para informar valor de encargos é necessário informar o total de mercadorias!"), null, 412, "", null);
                    }
                    auxEncFinanceiros = Math.Round(vTotalNota * 100 / ValorTotalMerc / 100 * vlrEncFinanceiros, 2);
                }

                vAux4 += vAux4 + auxEncFinanceiros;
                rsDescItem.ValEncargosFinanceiros = auxEncFinanceiros;
                // The item's ISS rate comes from its tax code. A positive client rate overrides
                // it, and inside the retention branch a positive rate on the item itself takes
                // precedence again.
                nAliquota = BuscaAliquotaISS(new MelveLin.DTO.Models.Veiculo.Transacoes.Saidas.BuscaAliquotaIssRequestModel()
                {
                    CodigoTributacao = rsDescItem.CodigoTributacao,
                    Empresa = rsDescItem.Empresa,
                    Revenda = rsDescItem.Revenda,
                }).AliquotaIssqn;

                if (cAliquotaIss > 0)
                {
                    nAliquota = cAliquotaIss;
                }
                //Calcular Valores de ICMS Retido Recolher Rateados
                if ((rsDescItem.TemIcmsretArecolher?.ToString() == "S") && UsarEstesVlrsICMSRetRecol)
                {
                    if (BaseIcmsRetArecolher > 0)
                    {
                        rsDescItem.BaseIcmsretArecolher = System.Math.Round((rsDescItem.ValTotalNotaItem * 100 / vAux22 / 100) * BaseIcmsRetArecolher, 2);
                    }

                    if (VlrIcmsretArecolher > 0)
                    {
                        rsDescItem.ValorIcmsretArecolher = System.Math.Round((rsDescItem.ValTotalNotaItem * 100 / vAux22 / 100) * VlrIcmsretArecolher, 2);
                    }
                }

                // Tipo "I" marks goods. Their totals feed vAux10, which must match the header
                // goods total. Every other item is treated as a service, feeds vAux12, and is the
                // only kind that gets IR, ISS and INSS withholding.
                if (rsDescItem.Tipo?.ToString() == "I")
                {
                    vAux10 += vTotalNota;
                    vAux11 += vAux11 + Convert.ToDecimal(rsDescItem.Quantidade);


                    if (TipoOuOutros == 1)
                    {
                        if ((DescTemp > 0) && (DescTemp < 100))
                        {
                            auxdescaux = Math.Round(vTotalNota + (DescTemp / 100), 2);
                            if (TipoOuIsento == "I")
                            {
                                rsDescItem.ValIsento = vTotalNota - auxdescaux;
                            }
                            else
                            {
                                rsDescItem.ValOutros = vTotalNota - auxdescaux;
                            }
                        }
                    }

                    if (TipoOuOutros == 2)
                    {
                        rsDescItem.ValIsento = vTotalNota;

                    }
                    if (TipoOuOutros == 3)
                    {
                        rsDescItem.ValIsento = vTotalNota;

                    }

                    // Goods items carry no CSLL or PCC, so their values are cleared. This keeps
                    // them out of the PCC totals summed for service items.
                    rsDescItem.ValCsll = 0;
                    rsDescItem.ValBasePcc = 0;
                    rsDescItem.ValPisSubtributaria = 0;
                    rsDescItem.ValCofinsSubtributaria = 0;
                    rsDescItem.ValBasePcc = 0;


                    // For simple billing (EhSimplesFaturamento "S") the exempt and other amounts
                    // are cleared after any type-based assignment above.
                    if (EhSimplesFaturamento == "S")
                    {
                        rsDescItem.ValIsento = 0;
                        rsDescItem.ValOutros = 0;

                    }



                }
                else
                {
                    // Service totals go into TotServicos and are added to the invoice total as a
                    // separate term from the goods total.
                    vAux12 = vAux12 + vTotalNota;
                    //Calcular IR

                    if (rsDescItem.IncideIrrf == 83)
                    {
                        // IR is computed on the item total less its discount, at the rate returned
                        // for the client. For example, 500.00 less 50.00 at 1.5 gives 6.75. The
                        // same rounded value goes both to the item and to the running IR total.
                        vAux21 = MelveLin.Geral.FuncoesGerais.BuscaAliquotaIR(rsDescItem.Empresa, rsDescItem.Revenda, dtsNota.Cliente ?? 0, 'S');
                        vAux9 = (vAux9 + System.Math.Round(((vTotalNota - (rsDescItem.ValDesconto ?? 0)) * (vAux21 / 100)), 2));
                        rsDescItem.ValDescontoIrrf = System.Math.Round((((vTotalNota - (rsDescItem.ValDesconto ?? 0)) * (vAux21 / 100))), 2);
                    }


                    // With retention on, only items with a positive ISS rate are added to the ISS
                    // totals, using the item's stored retained ISS and base.
                    if (vSw == "S")
                    {

                        if ((rsDescItem.AliquotaIssqn > 0))
                        {
                            nAliquota = Convert.ToDecimal(rsDescItem.AliquotaIssqn);
                            MelveLin.DTO.Models.Geral.GerCodigoTributacaoCompletoModel gerCodigoTributacaoResult = gerCodigoTributacaoModulo.ObterCodigoTributacao(rsDescItem.Empresa, rsDescItem.CodigoTributacao, null);
                            if (gerCodigoTributacaoResult != null)
                            {
                                if ((TipoOuOutros == 1) || (TipoOuOutros == 5))
                                {

                                    if (vResultado == "S")
                                    {

                                        rsDescItem.ValBaseIssqnRetido = System.Math.Round(vTotalNota * gerCodigoTributacaoResult.BaseIcm / 100, 2);
                                    }
                                    else
                                    {

                                        rsDescItem.ValBaseIssqnRetido = System.Math.Round(vTotalNota - (rsDescItem.ValDesconto ?? 0), 2);

                                    }


                                    rsDescItem.ValIssRetido = Convert.ToDecimal(new MelveLin.Geral.FuncoesGerais().ArredondamentoISSQN(chParamArredondaIss.ToString(), Convert.ToDouble(rsDescItem.ValBaseIssqnRetido ?? 0), Convert.ToDouble(nAliquota)));



                                }
                            }

                            vAux8 = vAux8 + (rsDescItem.ValIssRetido ?? 0);
                            vAux17 = vAux17 + (rsDescItem.ValBaseIssqnRetido ?? 0);


                        }
                    }
                    else
                    {
                        // With retention off, a non-printing run keeps any ISS amounts already
                        // stored on items in the totals. A printing run resets the totals on every
                        // service item, so they end at zero.
                        if (ImprimeNota == false)
                        {
                            if (rsDescItem.ValIssRetido > 0)
                            {
                                vAux8 = vAux8 + (rsDescItem.ValIssRetido ?? 0);
                                vAux17 = vAux17 + (rsDescItem.ValBaseIssqnRetido ?? 0);

                            }

                        }
                        else
                        {
                            vAux8 = 0;
                            vAux17 = 0;
                        }


                        rsDescItem.ValIsento = 0;
                        rsDescItem.ValOutros = 0;
                    }

                    // Exempt and other amounts are cleared on every service item whichever branch
                    // ran above.
                    rsDescItem.ValIsento = 0;
                    rsDescItem.ValOutros = 0;

                    if (TipoOuOutros == 2)
                    {
                        rsDescItem.ValIsento = vTotalNota;

                    }
                    if (TipoOuOutros == 3)
                    {
                        rsDescItem.ValOutros = vTotalNota;

                    }

                    // INSS uses the item's own base when positive. Otherwise it uses the item
                    // total, which is then stored as the base. For example, a 2000.00 item at a
                    // rate of 11 gives 220.00.
                    if (sTributaIss == "S")
                    {
                        if ((rsDescItem.BaseInss > 0))
                        {
                            rsDescItem.ValInssRetido = System.Math.Round((rsDescItem.BaseInss ?? 0) * (cvAliquotaInss / 100), 2);

                        }
                        else
                        {
                            rsDescItem.ValInssRetido = System.Math.Round(vTotalNota * (cvAliquotaInss / 100), 2);

                            rsDescItem.BaseInss = vTotalNota;

                        }

                        vAux2 = vAux2 + (rsDescItem.ValInssRetido ?? 0);
                        vAux3 = vAux3 + (rsDescItem.BaseInss ?? 0);

                    }

                    // Simple billing clears every withholding on the service item. The PCC block
                    // below then sees zero CSLL and base and adds nothing for it.
                    if (EhSimplesFaturamento == "S")
                    {
                        rsDescItem.ValIsento = 0;
                        rsDescItem.ValOutros = 0;
                        rsDescItem.ValDescontoIrrf = 0;
                        rsDescItem.AliquotaIssqn = 0;
                        rsDescItem.ValIssRetido = 0;
                        rsDescItem.ValCsll = 0;
                        rsDescItem.ValBasePcc = 0;
                        rsDescItem.ValPisSubtributaria = 0;
                        rsDescItem.ValCofinsSubtributaria = 0;

                    }

                    // Only items already carrying CSLL or a PCC base feed the PCC totals. The
                    // PIS-base total uses the item total when no PCC base is set, while vAux13
                    // sums only the stored PCC base.
                    if (rsDescItem.ValCsll > 0 || rsDescItem.ValBasePcc > 0)
                    {
                        if (rsDescItem.ValBasePcc > 0)
                        {
                            vAux15 = vAux15 + (rsDescItem.ValBasePcc ?? 0);
                        }

                        else
                        {
                            vAux15 = vAux15 + rsDescItem.ValTotalNotaItem;
                        }

                        if (rsDescItem.ValBasePcc > 0)
                        {
                            vAux14 = vAux14 + (rsDescItem.ValBasePcc ?? 0);
                        }
                        else
                        {
                            vAux14 = vAux14 + rsDescItem.ValTotalNotaItem;
                        }

                        vAux1 = vAux1 + (rsDescItem.ValCsll ?? 0);
                        vAux19 = vAux19 + (rsDescItem.ValPisSubtributaria ?? 0);
                        vAux20 = vAux20 + (rsDescItem.ValCofinsSubtributaria ?? 0);
                        vAux13 = vAux13 + (rsDescItem.ValBasePcc ?? 0);
                    }

                }

                // These taxes are summed over every item, goods and services alike, and overwrite
                // the matching header totals.
                vAux16 = vAux16 + (rsDescItem.BasePis ?? 0);
                vAuxPis = vAuxPis + (rsDescItem.ValPis ?? 0);
                vAux18 = vAux18 + (rsDescItem.BaseCofins ?? 0);
                vAuxCofins = vAuxCofins + (rsDescItem.ValCofins ?? 0);
                vAux23 = vAux23 + (rsDescItem.BaseIcms ?? 0);
                aux3 = aux3 + (rsDescItem.ValIcms ?? 0);
                msld2 = msld2 + (rsDescItem.BaseIcmsAuxOutros ?? 0);
                vAux24 = vAux24 + (rsDescItem.ValorIcmsAuxOutros ?? 0);
            }


            // Compares the goods items with the header goods total by absolute difference. A gap
            // above 0.009, such as 1000.00 against 999.98, throws code 412. A gap under one cent
            // passes.
            vAux = 0;
            if (vAux10 > ValorTotalMerc)
            {
                vAux = vAux10 - ValorTotalMerc;
            }
            else
            {
                vAux = ValorTotalMerc - vAux10;
            }

            if (vAux > 0.009m)
            {
                throw new BeltaroException(string.Format("Atenção! Total de Mercadorias Informado: [{0}].\r\nTotal de Mercadorias Calculado: [{1}].\r\nConsolidação não será executada!", ValorTotalMerc, vAux10), null, 412, "", null);
            }

            // Items are first saved here, after the goods check, with the apportioned charges and
            // computed withholdings.
            foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
            {
                fatMovimentoDescLivreModulo.AtualizaFatMovDescLivre(rsDescItem, null);
            }

            // A positive IR total under the revenda minimum is dropped entirely. For example, 6.75
            // against a minimum of 10.00 becomes zero. The header IR value is also zeroed, so the
            // difference step below is skipped, and each item is saved again.
            if (vAux9 < ValMinReterIRRF && vAux9 > 0)
            {
                vAux9 = 0;
                VlrImpRenda = 0;
                foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
                {
                    rsDescItem.ValDescontoIrrf = 0;

                    fatMovimentoDescLivreModulo.AtualizaFatMovDescLivre(rsDescItem, null);
                }


            }
            // The ISS minimum is applied only when printing. It clears the retained ISS and base
            // on every item and in the totals.
            if (ImprimeNota && vAux8 < ValMinReterISSQN)
            {
                vAux8 = 0;
                vAux17 = 0;
                foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
                {
                    rsDescItem.ValBaseIssqnRetido = 0;
                    rsDescItem.ValIssRetido = 0;


                    fatMovimentoDescLivreModulo.AtualizaFatMovDescLivre(rsDescItem, null);

                }
            }

            vAux7 = 0;

            // A nonzero header IR that differs from the computed sum wins. The whole difference
            // goes to the first item with IncideIrrf "S". For example, a header of 7.00 against
            // 6.75 adds 0.25 to that item, and the header value is kept.
            if ((vAux9 != VlrImpRenda) && (VlrImpRenda != 0))
            {
                vAux7 = VlrImpRenda - vAux9;
                vAux9 = VlrImpRenda;
                foreach (FatMovimentoDescLivreModel rsDescItem in rsDescLivre)
                {
                    if (rsDescItem.IncideIrrf?.ToString() == "S" && vAux7 != 0)
                    {
                        rsDescItem.ValDescontoIrrf += vAux7;
                        vAux7 = 0;

                        fatMovimentoDescLivreModulo.AtualizaFatMovDescLivre(rsDescItem, null);


                    }
                }

            }

            // Invoice total equals goods plus IPI, freight, insurance, packaging, services and
            // financial charges, less the discount and IR. For example, 1000 + 0 + 50 + 0 + 0 +
            // 500 + 0 − 20 − 6.75 = 1523.25, before the optional adjustments below.
            decimal nvalTotalNota = 0;
            decimal desconto = 0;
            nvalTotalNota = ValorTotalMerc;
            desconto = (dtsNota.Valdesconto ?? 0);
            nvalTotalNota = nvalTotalNota + VlrIpi + VlrFrete + VlrSeguro + VlrEmbalagem;
            nvalTotalNota = nvalTotalNota + vAux12 + vlrEncFinanceiros;
            nvalTotalNota = nvalTotalNota - desconto;
            nvalTotalNota = nvalTotalNota - vAux9;

            // Retained ICMS is added only when the header asks for it to be summed into the total.
            if (SomaIcmsRetAOutros == 'S')
            {
                nvalTotalNota = nvalTotalNota + VlrIcmsRetAtual;
            }

            if (vAux8 > 0)
            {
                nvalTotalNota = nvalTotalNota - vAux8;
            }


            if (vAux2 > 0)
            {
                nvalTotalNota = nvalTotalNota - vAux2;

            }

            // CSLL, PIS and COFINS substitution are deducted only for subtypes other than 'E' and
            // only when CSLL or the PCC base is positive.
            if (cSubtipo != 'E')
            {
                if (vAux1 > 0 || vAux13 > 0)
                {
                    nvalTotalNota = nvalTotalNota - vAux1;
                    nvalTotalNota = nvalTotalNota - vAux19;
                    nvalTotalNota = nvalTotalNota - vAux20;



                }
            }




            dtsNota.TotNotaFiscal = nvalTotalNota;
            dtsNota.ValImpostoRenda = vAux9;
            dtsNota.ValBasePcc = vAux13;
            dtsNota.ValCsll = vAux1;
            dtsNota.ValPisSubstTributaria = vAux19;
            dtsNota.ValCofinsSubstTributa = vAux20;
            dtsNota.ValBaseIssqnRetido = vAux17;
            dtsNota.ValIssRetido = vAux8;
            dtsNota.ValBasePcc = vAux13;
            dtsNota.TotServicos = vAux12;
            dtsNota.ValIcmsComoDesconto = 0;

            if (vAux3 > 0)
            {
                dtsNota.BaseInss = vAux3;
            }

            if (aux > 0)
            {
                dtsNota.BaseInss = aux;
            }

            // A printing run always replaces these header values. Otherwise the stored value is
            // replaced only when it or the computed one is zero, so a nonzero stored value
            // survives a nonzero recomputation.
            if (ImprimeNota)
            {
                dtsNota.ValBasePisSubtributa = vAux15;
            }
            else
            {
                if ((dtsNota.ValBasePisSubtributa == 0) || (vAux15 == 0))
                {
                    dtsNota.ValBasePisSubtributa = vAux15;
                }
            }
            if (ImprimeNota)
            {
                dtsNota.ValCsll = vAux1;
            }
            else
            {
                if ((dtsNota.ValCsll == 0) || (vAux1 == 0))
                {
                    dtsNota.ValCsll = vAux1;
                }
            }

            // Header PIS, COFINS and ICMS totals are replaced by the item sums from the loop.
            dtsNota.ValBasePis = vAux16;
            dtsNota.ValPis = vAuxPis;
            dtsNota.ValBaseCofins = vAux18;
            dtsNota.ValBasePis = vAux16;
            dtsNota.ValCofins = vAuxCofins;
            dtsNota.ValBaseIcms = vAux23;
            dtsNota.ValIcms = aux3;
            dtsNota.BaseIcmsAuxOutros = msld2;
            dtsNota.ValorIcmsAuxOutros = vAux24;

            // Saves the header with all recomputed totals, keyed by the invoice's own identifiers.
            fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(dtsNota, new FatMovimentoCapaBaseModel()
            {
                Empresa = dtsNota.Empresa,
                Revenda = dtsNota.Revenda,
                NumeroNotaFiscal = dtsNota.NumeroNotaFiscal,
                SerieNotaFiscal = dtsNota.SerieNotaFiscal,
                TipoTransacao = dtsNota.TipoTransacao,
                Contador = dtsNota.Contador
            }, null, false);


            // After the status change, a result containing "sucesso" adds the discount back into
            // the stored invoice total before the header is saved a second time. A result without
            // it leaves the total as computed.
            if (GravarDados)
            {
                string resultado = fatMovimentoCapaModulo.AlterarStatus(new AlterarStatusRequestModel
                {
                    Empresa = dtsNota.Empresa,
                    Revenda = dtsNota.Revenda,
                    NumeroNotaFiscal = dtsNota.NumeroNotaFiscal,
                    SerieNotaFiscal = dtsNota.SerieNotaFiscal,
                    TipoTransacao = dtsNota.TipoTransacao,
                }, null);


                if (resultado.Contains("sucesso"))
                {
                    dtsNota.TotNotaFiscal = dtsNota.TotNotaFiscal + (dtsNota.Valdesconto ?? 0);
                }
                fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(dtsNota, new FatMovimentoCapaBaseModel()
                {
                    Empresa = dtsNota.Empresa,
                    Revenda = dtsNota.Revenda,
                    NumeroNotaFiscal = dtsNota.NumeroNotaFiscal,
                    SerieNotaFiscal = dtsNota.SerieNotaFiscal,
                    TipoTransacao = dtsNota.TipoTransacao,
                    Contador = dtsNota.Contador
                }, null, false);

            }

        }
    }

}
