/*
 * Computes CSLL, PIS ST and COFINS ST bases and amounts for each part row and service of a service
 * order that matches the current TipoServicoOs, and writes them to OFI_PECA_OS and OFI_SERVICO_OS
 * inside DbTransaction. It relies on order-level totals already on the instance (BasePCCCSLL,
 * TotPCCCSLL, BasePccPisCofinsSt, TotPCCPisCofinsST) and turns them into proportion factors that
 * scale each item's own value. Parts are processed first, and only when CalculaPccPecas is 'S';
 * services always follow. Any residue between the expected totals and the summed item values is
 * then added to one saved service row, or else to one part row, which is rewritten. It resets and
 * fills the shared TotPccPecas and TotPccServicos fields and returns their sum.
 */
using MelveLin.DTO;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Enums.Financeiro;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Contabilidade;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        /// <summary>
        /// Returns TotPccPecas + TotPccServicos after all rows are written. When a residue
        /// adjustment is applied, that sum equals TotPCCCSLL + TotPCCPisCofinsST, because the
        /// adjustment adds exactly the two tax differences to the total of the side that was
        /// adjusted.
        /// </summary>
        public decimal GravaValorPCC()
        {
            // These hold the NroLancamento of the last taxed service with a non-zero base and of
            // the last taxed part row. They pick which row absorbs the residue at the end; zero
            // means no candidate.
            decimal ilcNro_Solicitacao_Serv = default(decimal);
            decimal iLcNro_Solicitacao_Pecas = default(decimal);

            // Instance fields, reset here so that a repeated call does not add to totals left by
            // an earlier call.
            TotPccPecas = 0;
            TotPccServicos = 0;
            decimal TotValPcc, TotValBasePcc, ctotPccPisCofinsSt, ctotPccCsll, ctotPccPisCofins, 
                valPercSoma, perTgServ;

            TotValPcc = 0;
            TotValBasePcc = 0;
            ctotPccPisCofinsSt = 0;
            ctotPccCsll = 0;
            ctotPccPisCofins = 0;
            valPercSoma = 0;

            // Multiplier that restores the negative sign when a PIS ST or COFINS ST amount was
            // computed from the absolute value of a negative base.
            int sinal = -1;
            // Combined with TributaPccValorVenda == "N", this flag decides between using an item's
            // full value as its base (regime not "S" and "N") and scaling it by a proportion
            // factor (every other combination).
            bool exibeIcmsRetido = Parametros.Revenda.PccRegimeCaixa == "S";
            // Parsed as (A && B) ? false : true, so PIS/COFINS ST on parts is skipped only when
            // the transaction does not compute PIS/COFINS and parts are marked exempt.
            bool considerarPisCofinsPecas = 
                (Parametros.Impostos.FatTipoTransacao.CalculaPisCofins != 'S') && (Parametros.Impostos.FatTipoTransacao.IsentoPisCofinsPecas == 'S') ? false : 
                                            true;
            
            // Servicos Feitos a terceiro
            if (Parametros.PessoaJuridicaNf.CalculaPccPecas == 'S')
            {
                // With parts included, the factor is BasePCCCSLL over parts gross plus services;
                // e.g. 900 / (600 + 400) = 0.9, so a 100.00 item gets a 90.00 base. The guard
                // checks only the numerator.
                if (BasePCCCSLL > 0)
                    perTgServ = CNPUtils.RoundToCNPDecimal((BasePCCCSLL ?? 0) / ((TotBrutoPecas ?? 0) + PvTot_Aux_Servicos), -7);
                else
                    perTgServ = 0;
            }
            else
            {
                // Without parts, BasePCCCSLL is spread over the services total only; a zero
                // services total leaves the factor at 0, and so does a BasePCCCSLL of 0 because of
                // the ?? 0.
                if(PvTot_Aux_Servicos != 0)
                    perTgServ = CNPUtils.RoundToCNPDecimal((BasePCCCSLL ?? 0)/PvTot_Aux_Servicos, -7);
                else
                    perTgServ = 0;
            }
                

            // CALCULA PERCENTUAL PARA PIS COFINS ST
            if (this.BasePccPisCofinsStTg <= 0)
            {
                // Falls back to the ST base itself and overwrites the instance property, so with
                // no franchises the factor below becomes 1.
                this.BasePccPisCofinsStTg = this.BasePccPisCofinsSt;
            }
            // e.g. base 800, Tg 800 and franchises of 100 and 100 give 800 / 1000 = 0.8. A base of
            // 0 or less leaves valPercSoma at 0, so scaled PIS/COFINS ST bases come out as 0.
            if (this.BasePccPisCofinsSt > 0)
                valPercSoma = CNPUtils.RoundToCNPDecimal(this.BasePccPisCofinsSt / (this.BasePccPisCofinsStTg + Parametros.OrdemServico.ValFranquiaServicos + Parametros.OrdemServico.ValFranquiaPecas), -7);

            // Part rows are not touched or written at all when this flag is not 'S'. Their
            // existing database values stay as they are.
            if (Parametros.PessoaJuridicaNf.CalculaPccPecas == 'S')
            {
                // Each PecasOs entry stands for one stock item. Its individual rows come from
                // ObterPecasOsParaUpdate, and the tax values are set and saved on those rows.
                foreach (var pecas in PecasOs)
                {
                        #region servicos péças feitos a terceiros
                    // Items of another service-order type are skipped entirely. They are neither
                    // recalculated nor updated here.
                    if (pecas.TipoServicoOs == this.TipoServicoOs)
                    {
                        // Parts pass -1 as the service argument, while services pass their own
                        // service code to the same check.
                        char TributaPCC = this.TributaPCCServico(Empresa
                            , Revenda
                            , pecas.TipoServico
                            , Contato
                            , NroOs
                            , -1);

                        // For clients identified as public bodies the item's own flag decides; for
                        // all other clients non-monophase PIS/COFINS ST is always computed.
                        char calculaPisCofinsStNaoMonof = this.VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) ? pecas.CalculaPisCofinsStNaoMonof : 'S';

                        foreach (var peca in this.ObterPecasOsParaUpdate(pecas.ItemEstoque))
                        {
                            if (TributaPCC == 'S')
                            {
                                decimal cTotPcrg;

                                // Row value before tax, rounded with precision -2: quantity times
                                // unit price plus freight, insurance, packaging and financial
                                // charges, less discount.
                                cTotPcrg = CNPUtils.RoundToCNPDecimal(peca.Quantidade * peca.ValUnitario + peca.ValFrete +
                                        peca.ValSeguro + peca.ValEmbalagem + peca.ValEncargosFinanceiros -
                                        peca.ValDesconto, -2);

                                // Full row value when the regime flag is off and
                                // TributaPccValorVenda is "N"; otherwise the CSLL factor perTgServ
                                // is applied, e.g. 150.00 * 0.9 = 135.00.
                                if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                                    peca.ValBasePcc = cTotPcrg;
                                else
                                    peca.ValBasePcc = CNPUtils.RoundToCNPDecimal(cTotPcrg * perTgServ, -2);

                                // Retained ICMS is added after scaling, so it enters the base in
                                // full and is not reduced by the factor.
                                if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                                    peca.ValBasePcc += peca.ValorIcmsRetido;

                                // Summed across parts and services, then compared with BasePCCCSLL
                                // to find the base residue.
                                TotValBasePcc += peca.ValBasePcc ?? 0;

                                if (Parametros.PessoaJuridicaNf.IncideCsll == 'S') // INCIDE
                                {
                                    // Percentages are whole numbers, e.g. base 135.00 at PctCsll 1
                                    // gives 1.35. A null rate gives 0.
                                    peca.ValCsll = CNPUtils.RoundToCNPDecimal((peca.ValBasePcc ?? 0) * (Parametros.Revenda.PctCsll ?? 0) / 100, -2);
                                }
                                else
                                {
                                    peca.ValCsll = 0;
                                }

                                if (Parametros.PessoaJuridicaNf.IncidePisSt == 'S' && considerarPisCofinsPecas)
                                {
                                    // && binds tighter than ||: either the row has a PIS base and
                                    // non-monophase ST applies, or it has none and a public-body
                                    // client with both monophase flags set to "S" still gets
                                    // retention.
                                    if (peca.BasePis > 0 && calculaPisCofinsStNaoMonof == 'S'
                                        || peca.BasePis == 0 && this.VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) && Parametros.Revenda.ReterPiscofinsStMonoOp == "S" && pecas.CalculaPisCofinsStMonofase == "S")
                                    {
                                        if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                                            peca.ValBasePisSt = cTotPcrg;
                                        else
                                            peca.ValBasePisSt = CNPUtils.RoundToCNPDecimal(cTotPcrg * valPercSoma, -2);

                                        if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                                            peca.ValBasePisSt += peca.ValorIcmsRetido;

                                        // Only the PIS ST base is summed here; the COFINS ST
                                        // branch below adds nothing to ctotPccPisCofinsSt. The
                                        // total is later checked against BasePccPisCofinsSt.
                                        ctotPccPisCofinsSt += peca.ValBasePisSt ?? 0;
                                        TotValPcc += peca.ValBasePisSt ?? 0;

                                        // A negative base, e.g. from a discount larger than the
                                        // value, is handled by rounding its magnitude and
                                        // negating. -100.05 at 0.65 gives 0.650325, rounded to
                                        // 0.65, which becomes -0.65.
                                        if (peca.ValBasePisSt < 0)
                                        {
                                            peca.ValPisSt = CNPUtils.RoundToCNPDecimal(
                                                    Math.Abs(peca.ValBasePisSt ?? 0) *
                                                    (Parametros.Revenda.PctPisSt ?? 0) / 100, -2);
                                            peca.ValPisSt = peca.ValPisSt * sinal;
                                        }
                                        else
                                        {
                                            peca.ValPisSt = CNPUtils.RoundToCNPDecimal((peca.ValBasePisSt ?? 0) *
                                                    (Parametros.Revenda.PctPisSt ?? 0) / 100, -2);
                                        }
                                    }
                                    else
                                    {
                                        // Rows that fail the eligibility test have both values
                                        // zeroed, so figures from an earlier run are overwritten
                                        // on update.
                                        peca.ValBasePisSt = 0;
                                        peca.ValPisSt = 0;
                                    }
                                }
                                else
                                {
                                    peca.ValBasePisSt = 0;
                                    peca.ValPisSt = 0;
                                }

                                if (Parametros.PessoaJuridicaNf.IncideCofinsSt == 'S' && considerarPisCofinsPecas)
                                {
                                    // Same eligibility rule as for PIS ST, but tested against
                                    // BaseCofins.
                                    if (peca.BaseCofins > 0 && calculaPisCofinsStNaoMonof == 'S'
                                        || peca.BaseCofins == 0 && this.VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf) && Parametros.Revenda.ReterPiscofinsStMonoOp == "S" && pecas.CalculaPisCofinsStMonofase == "S")
                                    {
                                        if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                                            peca.ValBaseCofinsSt = cTotPcrg;
                                        else
                                            peca.ValBaseCofinsSt = CNPUtils.RoundToCNPDecimal(cTotPcrg * valPercSoma, -2);

                                        if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                                            peca.ValBaseCofinsSt += peca.ValorIcmsRetido;

                                        // Same sign handling as PIS ST: round the absolute amount,
                                        // then multiply by sinal.
                                        if (peca.ValBaseCofinsSt < 0)
                                        {
                                            peca.ValCofinsSt = CNPUtils.RoundToCNPDecimal(
                                                    Math.Abs(peca.ValBaseCofinsSt ?? 0) *
                                                    (Parametros.Revenda.PctCofinsSt ?? 0) / 100, -2);
                                            peca.ValCofinsSt = peca.ValCofinsSt * sinal;
                                        }
                                        else
                                        {
                                            peca.ValCofinsSt = CNPUtils
                                                .RoundToCNPDecimal((peca.ValBaseCofinsSt ?? 0) *
                                                                   (Parametros.Revenda.PctCofinsSt ?? 0) / 100, -2);
                                        }
                                    }
                                    else
                                    {
                                        peca.ValBaseCofinsSt = 0;
                                        peca.ValCofinsSt = 0;
                                    }
                                }
                                else
                                {
                                    peca.ValBaseCofinsSt = 0;
                                    peca.ValCofinsSt = 0;
                                }

                                // Overwritten by every taxed part row, so it ends as the last one
                                // visited. Unlike services, a zero base does not exclude the row.
                                iLcNro_Solicitacao_Pecas = peca.NroLancamento;

                                ctotPccCsll += peca.ValCsll ?? 0;
                                // Feeds the check against TotPCCPisCofinsST, which compares one
                                // combined total for PIS and COFINS ST.
                                ctotPccPisCofins += (peca.ValPisSt ?? 0) + (peca.ValCofinsSt ?? 0);
                                TotPccPecas += (peca.ValPisSt ?? 0) + (peca.ValCofinsSt ?? 0) + (peca.ValCsll ?? 0);
                            }
                            else
                            {
                                // Untaxed rows are zeroed and still written, which clears values
                                // stored by an earlier calculation.
                                peca.ValBasePcc = 0;
                                peca.ValCsll = 0;
                                peca.ValBasePisSt = 0;
                                peca.ValPisSt = 0;
                                peca.ValBaseCofinsSt = 0;
                                peca.ValCofinsSt = 0;
                            }

                            string sqlPeca = @"UPDATE OFI_PECA_OS SET VAL_BASE_PCC = :ValBasePcc,
                                                                VAL_CSLL = :ValCsll,
                                                                VAL_BASE_PIS_ST = :ValBasePisSt,
                                                                VAL_PIS_ST = :ValPisSt,
                                                                VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
                                                                VAL_COFINS_ST = :ValCofinsSt
                                          WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda
                                            AND NRO_OS = :NroOs
                                            AND NRO_LANCAMENTO = :NroLancamento
                                            AND ITEM_ESTOQUE = :ItemEstoque";

                            // The row object supplies the named parameters by property name,
                            // including the key fields NroOs, NroLancamento and ItemEstoque.
                            base.DbContext.Execute(sqlPeca, peca, DbTransaction);

                        }
                    }
                        #endregion
                    }
            }

            // Services are processed whatever CalculaPccPecas says. Only their proportion factor
            // perTgServ depends on that flag.
            foreach (var servico in ServicosOs)
            {
                #region Servicos Feitos A Terceiros
                if (servico.TipoServicoOs == TipoServicoOs)
                {
                    char TributaPCC = TributaPCCServico(Empresa
                        , Revenda
                        , servico.TipoServico
                        , Contato
                        , NroOs
                        , servico.Servico);

                    if (TributaPCC == 'S')
                    {
                        // Service value is quantity times unit price less discount, rounded with
                        // precision -2; services have no freight or other add-ons.
                        var cTotServ = CNPUtils.RoundToCNPDecimal(
                            (servico.Quantidade * servico.ValServico) - servico.ValDesconto, -2);

                        // Same choice as for parts between the full value and the perTgServ-scaled
                        // value.
                        if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                            servico.ValBasePcc = cTotServ;
                        else
                            servico.ValBasePcc = CNPUtils.RoundToCNPDecimal(cTotServ * perTgServ, -2);

                        TotValBasePcc += servico.ValBasePcc ?? 0;

                        if (Parametros.PessoaJuridicaNf.IncideCsll == 'S')
                        {
                            servico.ValCsll = CNPUtils.RoundToCNPDecimal(
                                (servico.ValBasePcc ?? 0) * (Parametros.Revenda.PctCsll ?? 0) / 100, -2);
                        }
                        else
                        {
                            servico.ValCsll = 0;
                        }

                        // Unlike parts, eligibility depends on the transaction's CalculaPisCofins
                        // directly, and the service being done outside the dealership enables it
                        // even without PIS ST incidence.
                        if (Parametros.Impostos.FatTipoTransacao.CalculaPisCofins == 'S' && (Parametros.PessoaJuridicaNf.IncidePisSt == 'S' || Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S'))
                        {
                            if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                                servico.ValBasePisSt = cTotServ;
                            else
                                servico.ValBasePisSt = CNPUtils.RoundToCNPDecimal(cTotServ * valPercSoma, -2);

                            ctotPccPisCofinsSt += servico.ValBasePisSt ?? 0;
                            // The PIS ST amount is taken on ValBasePcc; ValBasePisSt is stored and
                            // added to ctotPccPisCofinsSt only.
                            servico.ValPisSt = CNPUtils.RoundToCNPDecimal((servico.ValBasePcc ?? 0) * (Parametros.Revenda.PctPisSt ?? 0) / 100, -2);
                        }
                        else
                        {
                            servico.ValBasePisSt = 0;
                            servico.ValPisSt = 0;
                        }

                        if (Parametros.Impostos.FatTipoTransacao.CalculaPisCofins == 'S' && (Parametros.PessoaJuridicaNf.IncideCofinsSt == 'S' || Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S'))
                        {
                            if (!exibeIcmsRetido && Parametros.Revenda.TributaPccValorVenda == "N")
                                servico.ValBaseCofinsSt = cTotServ;
                            else
                                servico.ValBaseCofinsSt = CNPUtils.RoundToCNPDecimal(cTotServ * valPercSoma, -2);

                            // The COFINS ST amount is also applied to ValBasePcc, and its base is
                            // not added to ctotPccPisCofinsSt.
                            servico.ValCofinsSt = CNPUtils.RoundToCNPDecimal((servico.ValBasePcc ?? 0) * (Parametros.Revenda.PctCofinsSt ?? 0) / 100, -2);
                        }
                        else
                        {
                            servico.ValBaseCofinsSt = 0;
                            servico.ValCofinsSt = 0;
                        }

                        ctotPccCsll += servico.ValCsll ?? 0;
                        ctotPccPisCofins += (servico.ValPisSt ?? 0) + (servico.ValCofinsSt ?? 0);

                        // Only services whose base differs from zero by more than 0.001 can
                        // receive the residue, so the adjustment never lands on a zero-base
                        // service.
                        if (CNPUtils.CompareValue(servico.ValBasePcc ?? 0, 0, 0.001) != 0)
                        {
                            ilcNro_Solicitacao_Serv = servico.NroLancamento;
                        }

                        TotPccServicos += (servico.ValPisSt ?? 0) +
                                            (servico.ValCofinsSt ?? 0) + (servico.ValCsll ?? 0);
                    }
                    else
                    {
                        servico.ValBasePcc = 0;
                        servico.ValCsll = 0;
                        servico.ValBasePisSt = 0;
                        servico.ValPisSt = 0;
                        servico.ValBaseCofinsSt = 0;
                        servico.ValCofinsSt = 0;
                    }

                    // Keyed by SERVICO rather than ITEM_ESTOQUE, unlike the parts update.
                    string sqlServ = @"UPDATE OFI_SERVICO_OS SET VAL_BASE_PCC = :ValBasePcc,
                                                          VAL_CSLL = :ValCsll,
                                                          VAL_BASE_PIS_ST = :ValBasePisSt,
                                                          VAL_PIS_ST = :ValPisSt,
                                                          VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
                                                          VAL_COFINS_ST = :ValCofinsSt
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND SERVICO = :Servico";

                    // Written for every matching service, taxed or not, inside the same
                    // DbTransaction as the part updates.
                    base.DbContext.Execute(sqlServ, servico, DbTransaction);                
                }
                #endregion
            }

            // Verificar diferenca de CSLL
            decimal difBasePCCCSLL = (BasePCCCSLL ?? 0) - TotValBasePcc;
            // Each difference is expected total minus summed item values; positive means the items
            // fell short. E.g. TotPCCCSLL 10.00 against a summed 9.98 gives +0.02.
            decimal difTotPCCPisCofinsCsLL = TotPCCCSLL - ctotPccCsll;
            decimal difBasePccPisCofinsSt = BasePccPisCofinsSt - ctotPccPisCofinsSt;
            decimal difTotPCCPisCofinsST = TotPCCPisCofinsST - ctotPccPisCofins;

            // A difference of more than 0.001 in any of the four totals triggers the adjustment,
            // and then all four differences are applied together.
            if (CNPUtils.CompareValue(difBasePCCCSLL, 0, 0.001) != 0 || CNPUtils.CompareValue(difTotPCCPisCofinsCsLL, 0, 0.001) != 0
                || CNPUtils.CompareValue(difBasePccPisCofinsSt, 0, 0.001) != 0 || CNPUtils.CompareValue(difTotPCCPisCofinsST, 0, 0.001) != 0)
            {
                // A service row is preferred. If the saved service number is set but no row
                // matches, nothing is adjusted, because the part branch is an else-if.
                if (ilcNro_Solicitacao_Serv > 0)
                {
                    var lcRegistroServ = this.ServicosOs.FirstOrDefault(x => x.NroLancamento == ilcNro_Solicitacao_Serv);

                    if(lcRegistroServ != null)
                    {
                        // The same ST base difference goes into both the PIS and COFINS ST bases.
                        lcRegistroServ.ValBasePcc = lcRegistroServ.ValBasePcc + difBasePCCCSLL;
                        lcRegistroServ.ValCsll = lcRegistroServ.ValCsll + difTotPCCPisCofinsCsLL;
                        lcRegistroServ.ValBaseCofinsSt = lcRegistroServ.ValBaseCofinsSt + difBasePccPisCofinsSt;
                        lcRegistroServ.ValBasePisSt = lcRegistroServ.ValBasePisSt + difBasePccPisCofinsSt;
                        // The whole combined PIS+COFINS ST tax difference goes into ValCofinsSt,
                        // and ValPisSt is left unchanged.
                        lcRegistroServ.ValCofinsSt = lcRegistroServ.ValCofinsSt + difTotPCCPisCofinsST;
                        // Only tax differences change the running total, not base differences, so
                        // the return value matches the expected order totals.
                        TotPccServicos += difTotPCCPisCofinsCsLL + difTotPCCPisCofinsST;

                        string sqlServ = @"UPDATE OFI_SERVICO_OS SET VAL_BASE_PCC = :ValBasePcc,
                                                          VAL_CSLL = :ValCsll,
                                                          VAL_BASE_PIS_ST = :ValBasePisSt,
                                                          VAL_PIS_ST = :ValPisSt,
                                                          VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
                                                          VAL_COFINS_ST = :ValCofinsSt
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND NRO_OS = :NroOs
                                   AND NRO_LANCAMENTO = :NroLancamento
                                   AND SERVICO = :Servico";

                        // Rewrites the row already saved in the loop, now including the residue.
                        base.DbContext.Execute(sqlServ, lcRegistroServ, DbTransaction);
                    }


                }
                else if (iLcNro_Solicitacao_Pecas > 0)
                {
                    // Finds the stock item whose rows include the saved NroLancamento. Note that
                    // ObterPecasOsParaUpdate is called once for each item tested.
                    var lcRegistroPecas = this.PecasOs.FirstOrDefault(x => 
                        x.ItemEstoque == this.ObterPecasOsParaUpdate(x.ItemEstoque).FirstOrDefault(y => y.NroLancamento == iLcNro_Solicitacao_Pecas)?.ItemEstoque);

                    if (lcRegistroPecas != null)
                    {
                        // The row is fetched again by NroLancamento within that item, and the
                        // differences are added to whatever values it carries.
                        var lcRegistro = (ObterPecasOsParaUpdate(lcRegistroPecas.ItemEstoque)).FirstOrDefault(x => x.NroLancamento == iLcNro_Solicitacao_Pecas);

                        if (lcRegistro != null)
                        {
                            lcRegistro.ValBasePcc = lcRegistro.ValBasePcc + difBasePCCCSLL;
                            lcRegistro.ValCsll = lcRegistro.ValCsll + difTotPCCPisCofinsCsLL;
                            lcRegistro.ValBaseCofinsSt = lcRegistro.ValBaseCofinsSt + difBasePccPisCofinsSt;
                            lcRegistro.ValBasePisSt = lcRegistro.ValBasePisSt + difBasePccPisCofinsSt;
                            lcRegistro.ValCofinsSt = lcRegistro.ValCofinsSt + difTotPCCPisCofinsST;
                            // Mirrors the service case, so the returned sum again matches
                            // TotPCCCSLL + TotPCCPisCofinsST.
                            TotPccPecas += difTotPCCPisCofinsCsLL + difTotPCCPisCofinsST;

                            string sqlPeca = @"UPDATE OFI_PECA_OS SET VAL_BASE_PCC = :ValBasePcc,
                                                                    VAL_CSLL = :ValCsll,
                                                                    VAL_BASE_PIS_ST = :ValBasePisSt,
                                                                    VAL_PIS_ST = :ValPisSt,
                                                                    VAL_BASE_COFINS_ST = :ValBaseCofinsSt,
                                                                    VAL_COFINS_ST = :ValCofinsSt
                                              WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda
                                                AND NRO_OS = :NroOs
                                                AND NRO_LANCAMENTO = :NroLancamento
                                                AND ITEM_ESTOQUE = :ItemEstoque";

                            // Second write of this part row within the same DbTransaction.
                            base.DbContext.Execute(sqlPeca, lcRegistro, DbTransaction);
                        }
                            
                    }
                }
            }

            // Without an adjustment the sum is the plain total of the item amounts. It is zero
            // when no matching item was taxed.
            return TotPccPecas + TotPccServicos;
        }
    }
}
