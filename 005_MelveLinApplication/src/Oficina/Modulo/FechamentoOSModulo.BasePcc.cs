/*
 * Works out the PCC retention bases for closing a service order and stores them in a shared
 * DadosFechamentoOS record passed by reference. CalcularBasePcc first decides whether the client
 * qualifies at all. If so, it sums the client's earlier finalized invoices inside a date window,
 * for both services and parts. It then adds the current order's amounts, minus the franchise
 * values and the base already paid. Bases that stay under the client's minimum are zeroed. The tax
 * totals are built by MontaTotaisPisCofins, and if they would exceed the order total, the bases
 * are recomputed from that total and the totals rebuilt.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo: BaseModulo
    {
        /// <summary>
        /// Fills dados.basePccCsll and dados.basePccPisCofinsSt and lowers
        /// dados.basePccPisCofinsStTg; clientePcc selects whose earlier invoices count. Because
        /// dados is a struct passed by ref, these writes reach the caller. On a non-qualifying
        /// order the method returns early and leaves every field as it was.
        /// </summary>
        private void CalcularBasePcc(int clientePcc, ref DadosFechamentoOS dados)
        {
            decimal percentualPcc = 0.0m;
            // The cast throws if request is not a FechamentoOSPadrao. For order type 'F', the
            // calculation runs only when the parameter CalcularPccFranquia holds a value other
            // than 'N'; a null parameter counts as 'N' and ends the method.
            if (((FechamentoOSPadrao)dados.request).TipoServicoOS == 'F')
            {
                char? calcularPccFranquia = dados.parametro.CalcularPccFranquia;
                if ((calcularPccFranquia.GetValueOrDefault('N') == 'N'))
                {
                    return;
                }
            }

            // Two ways to qualify, and both need a Fisjur of 'J'. The first is a positive CSLL
            // rate on the revenda plus servicoFeitoForaRevenda set to 'S'. The second needs an
            // order type other than 'I' and positive service totals, or positive parts totals when
            // the client calculates PCC on parts. It also needs at least one of the PIS ST, COFINS
            // ST or CSLL incidence flags set to 'S'. If consultaPessoaJuridicaClienteEmissaoNf is
            // null, the lifted comparisons are false, so the second way fails.
            if ((dados.infoRevenda.PctCsll.GetValueOrDefault() > 0.0 && dados.servicoFeitoForaRevenda.GetValueOrDefault('N') == 'S' && dados.consultaClienteEmissaoNf.Fisjur == 'J') || (dados.consultaClienteEmissaoNf.Fisjur == 'J' && ((FechamentoOSPadrao)dados.request).TipoServicoOS != 'I' && (dados.totAuxServicos > decimal.Zero || (dados.TotAuxPecas > decimal.Zero && dados.consultaPessoaJuridicaClienteEmissaoNf?.CalculaPccPecas == 'S')) && (dados.consultaPessoaJuridicaClienteEmissaoNf?.IncidePisSt == 'S' || dados.consultaPessoaJuridicaClienteEmissaoNf?.IncideCofinsSt == 'S' || dados.consultaPessoaJuridicaClienteEmissaoNf?.IncideCsll == 'S')))
            {
                DateTime dataInicio = DateTime.Now;
                dataInicio.DecodeDate(out var Year, out var Month, out var Day);
                // Sets the start of the window of earlier invoices that are summed. Each branch
                // builds a midnight date, with no time part. 'M' starts on the 1st of the current
                // month, so on the 17th, days 1 to 17 are included. 'D' starts today. Any other
                // value starts tomorrow, so only movements dated from the next day on are counted.
                switch (dados.infoRevenda.TributaPccValorVenda)
                {
                    case 'M':
                        Day = 1;
                        dataInicio = new DateTime(Year, Month, Day);
                        break;
                    default:
                        DateTime.Now.AddDays(1.0).DecodeDate(out Year, out Month, out Day);
                        dataInicio = new DateTime(Year, Month, Day);
                        break;
                    case 'D':
                        dataInicio = new DateTime(Year, Month, Day);
                        break;
                }

                // This filter is appended to both halves of the UNION below, so services and items
                // are limited to the same company, revenda, window and status 'F'.
                string filtro = "WHERE FMC.EMPRESA = :Empresa\n                                    AND FMC.REVENDA = :Revenda\n                                    AND FMC.DTA_ENTRADA_SAIDA >= :dataInicio\n                                    AND FMC.STATUS = 'F' ";
                int iPfClientePCC = clientePcc;
                // PccEmnomeCliente 'F' matches the client on the billing-client column; any other
                // value matches the plain client column.
                filtro += (dados.infoRevenda.PccEmnomeCliente == 'F' ? " and FMC.CLIENTE_FATURAMENTO = :iPfClientePCC" : " and FMC.CLIENTE = :iPfClientePCC");
                // The first half sums service lines and the second half sums item lines. Each half
                // reports zero in the other half's columns, so the C# loop can add every column
                // from every row. BasePisCofinsStPag counts only when PIS ST was charged. It uses
                // the stored ST base if that is positive, otherwise the net total minus discount.
                // Only service types whose TRIBUTA_PISST_COFINSST_CSLL is 'S' or null take part.
                string sql = "SELECT COALESCE(SUM(COALESCE(FMS.VAL_NOTA_TOTAL, 0)), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0) TotalServPisCofins,\n                                    0 TotMercPisCofins,\n                                    COALESCE(SUM(COALESCE(FMS.VAL_BASE_PCC, 0)), 0) ValBasePcc,\n                                    COALESCE(SUM(COALESCE(FMS.VAL_NOTA_TOTAL, 0)), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0) TotalServicos,\n                                    0 TotalMercadoria,\n                                    (CASE\n                                        WHEN SUM(COALESCE(FMS.VAL_PIS_SUBTRIBUTARIA, 0)) > 0 THEN\n                                            (CASE\n                                                WHEN SUM(COALESCE(FMS.VAL_BASE_PIS_ST, 0)) > 0 THEN\n                                                    SUM(COALESCE(FMS.VAL_BASE_PIS_ST , 0))\n                                                ELSE\n                                                    COALESCE(SUM(FMS.VAL_NOTA_TOTAL), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0)\n                                                END)\n                                        ELSE\n                                            0\n                                    END) BasePisCofinsStPag\n                               FROM FAT_MOVIMENTO_CAPA FMC\n                         INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA\n                                                              AND FMS.REVENDA = FMC.REVENDA\n                                                              AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL\n                                                              AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL\n                                                              AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO\n                                                              AND FMS.CONTADOR = FMC.CONTADOR)\n                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO = 'S' AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)\n                         INNER JOIN (SELECT OSO.EMPRESA,\n                                            OSO.REVENDA,\n                                            OSO.CONTATO,\n                                            OSO.SERVICO\n                                       FROM OFI_SERVICO_OS OSO\n                                 INNER JOIN OFI_TIPO_SERVICO OTP ON (OTP.EMPRESA = OSO.EMPRESA\n                                                                 AND OTP.REVENDA = OSO.REVENDA\n                                                                 AND OTP.TIPO_SERVICO = OSO.TIPO_SERVICO\n                                                                 AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL,'S') = 'S')\n                                   GROUP BY OSO.EMPRESA, OSO.REVENDA, OSO.CONTATO, OSO.SERVICO) OSO1 ON (OSO1.EMPRESA = FMS.EMPRESA\n                                                                                                     AND OSO1.REVENDA = FMS.REVENDA\n                                                                                                     AND OSO1.CONTATO = FMC.CONTATO\n                                                                                                     AND OSO1.SERVICO = FMS.SERVICO)\n                                    " + filtro + "\n                             UNION\n                             SELECT 0 TotalServPisCofins,\n                                    (CASE\n                                        WHEN SUM(COALESCE(FMI.BASE_PIS, 0)) > 0 THEN\n                                            COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0)\n                                        ELSE\n                                            0\n                                    END) TotMercPisCofins,\n                                    COALESCE(SUM(COALESCE(FMI.VAL_BASE_PCC, 0)), 0) ValBasePcc,\n                                    0 TOTAL_SERVICOS,\n                                    COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0) TotalMercadoria,\n                                    (CASE\n                                        WHEN SUM(COALESCE(FMI.VAL_PIS_SUBTRIBUTARIA, 0)) > 0 THEN\n                                            (CASE\n                                                WHEN SUM(COALESCE(FMI.VAL_BASE_PIS_ST, 0)) > 0 THEN\n                                                    SUM(COALESCE(FMI.VAL_BASE_PIS_ST , 0))\n                                                ELSE\n                                                    COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0)\n                                            END)\n                                        ELSE\n                                            0\n                                    END) BasePisCofinsStPag\n                               FROM FAT_MOVIMENTO_CAPA FMC\n                         INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA\n                                                           AND FMI.REVENDA = FMC.REVENDA\n                                                           AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL\n                                                           AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL\n                                                           AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO\n                                                           AND FMI.CONTADOR = FMC.CONTADOR)\n                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO = 'S' AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)\n                         INNER JOIN (SELECT OPO.EMPRESA,\n                                            OPO.REVENDA,\n                                            OPO.CONTATO,\n                                            OPO.ITEM_ESTOQUE,\n                                            OPO.TIPO_SERVICO\n                                       FROM OFI_PECA_OS OPO\n                                 INNER JOIN OFI_TIPO_SERVICO OTP ON (OTP.EMPRESA = OPO.EMPRESA\n                                                                 AND OTP.REVENDA = OPO.REVENDA\n                                                                 AND OTP.TIPO_SERVICO = OPO.TIPO_SERVICO\n                                                                 AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL, 'S') = 'S')\n                                   GROUP BY OPO.EMPRESA, OPO.REVENDA, OPO.CONTATO, OPO.ITEM_ESTOQUE, OPO.TIPO_SERVICO) OPO1 ON (OPO1.EMPRESA = FMI.EMPRESA\n                                                                                                                            AND OPO1.REVENDA = FMI.REVENDA\n                                                                                                                            AND OPO1.CONTATO = FMC.CONTATO\n                                                                                                                            AND OPO1.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)\n                                    " + filtro;
                // The anonymous object's property names must match the :Empresa, :Revenda,
                // :dataInicio and :iPfClientePCC placeholders used in the SQL and the filter.
                List<FechaOsDadosCalculoPccModel> movimentos = base.DbContext.ObterLista<FechaOsDadosCalculoPccModel>(sql, new
                {
                    Empresa = ((FechamentoOSPadrao)dados.request).Empresa,
                    Revenda = ((FechamentoOSPadrao)dados.request).Revenda,
                    dataInicio = dataInicio,
                    iPfClientePCC = iPfClientePCC
                });
                // faixaRetencao begins at 1 and can only move to 2. possuiBasePaga, once set, is
                // never cleared.
                int faixaRetencao = 1;
                bool possuiBasePaga = false;
                decimal totalBasePccPaga = default(decimal);
                decimal totalBasePisCofinsStPaga = default(decimal);
                // Both bases are reset before accumulating, so values left in dados from an
                // earlier call do not leak into this one.
                dados.basePccPisCofinsSt = default(decimal);
                dados.basePccCsll = default(decimal);
                foreach (FechaOsDadosCalculoPccModel movimento in movimentos)
                {
                    if (movimento.ValBasePcc > decimal.Zero || movimento.BasePisCofinsStPag > decimal.Zero)
                    {
                        possuiBasePaga = true;
                    }

                    dados.basePccCsll += movimento.TotalServicos;
                    dados.basePccPisCofinsSt += movimento.TotalServPisCofins;
                    // Parts amounts from earlier invoices enter the bases only when the client's
                    // CalculaPccPecas is 'S'. The service amounts at 71 and 72 are always added.
                    if (dados.consultaPessoaJuridicaClienteEmissaoNf?.CalculaPccPecas == 'S')
                    {
                        dados.basePccCsll += movimento.TotalMercadoria;
                        dados.basePccPisCofinsSt += movimento.TotMercPisCofins;
                    }

                    if (movimento.ValBasePcc > decimal.Zero)
                    {
                        totalBasePccPaga += movimento.ValBasePcc;
                    }

                    if (movimento.BasePisCofinsStPag > decimal.Zero)
                    {
                        totalBasePisCofinsStPaga += movimento.BasePisCofinsStPag;
                    }

                    // This is checked after each row against the running CSLL base. For example,
                    // with a client minimum of 5000, rows of 3000 and 2500 raise the band to 2 on
                    // the second row, provided some row so far carried a paid base. With a null
                    // client record the comparison is false and the band stays 1.
                    if (dados.basePccCsll > dados.consultaPessoaJuridicaClienteEmissaoNf?.ValBasePcc && possuiBasePaga)
                    {
                        faixaRetencao = 2;
                    }
                }

                // Lowers the current order's PIS/COFINS ST base by the service franchise and by
                // the PCC base already paid, never below zero. For example, 500 − 100 − 50 gives
                // 350, while a franchise of 600 gives 0.
                dados.basePccPisCofinsStTg = Math.Max(dados.basePccPisCofinsStTg - ((OfiOrdemServicoModel)dados.ordemServico).ValFranquiaServicos.GetValueOrDefault() - totalBasePccPaga, 0m);
                // The current order's services, minus the service franchise, go into the CSLL
                // base. This sum is not floored, so a franchise larger than the services lowers
                // the base.
                dados.basePccCsll += dados.totAuxServicos - ((OfiOrdemServicoModel)dados.ordemServico).ValFranquiaServicos.GetValueOrDefault();
                if (dados.consultaPessoaJuridicaClienteEmissaoNf?.CalculaPccPecas == 'S')
                {
                    // The parts path mirrors the service path, using totBrutoPecas and
                    // ValFranquiaPecas, and again floors the ST base at zero.
                    dados.basePccCsll += dados.totBrutoPecas - ((OfiOrdemServicoModel)dados.ordemServico).ValFranquiaPecas.GetValueOrDefault();
                    dados.basePccPisCofinsStTg = Math.Max(dados.basePccPisCofinsStTg - ((OfiOrdemServicoModel)dados.ordemServico).ValFranquiaPecas.GetValueOrDefault(), 0m);
                }

                // When the revenda's BasePccTprodIcmsst flag is 'S', retained ICMS goes into the
                // CSLL base. It goes into the PIS/COFINS ST base only if that base is still
                // positive after the deductions above.
                if (dados.infoRevenda.BasePccTprodIcmsst == 'S')
                {
                    dados.basePccCsll += dados.totIcmsRetido;
                    if (dados.basePccPisCofinsStTg > decimal.Zero)
                    {
                        dados.basePccPisCofinsSt += dados.totIcmsRetido;
                    }
                }

                // Removes base already taxed so it is not retained twice. The PIS/COFINS ST base
                // also receives the current order's remaining base here, minus the ST base already
                // paid.
                dados.basePccCsll -= totalBasePccPaga;
                dados.basePccPisCofinsSt += dados.basePccPisCofinsStTg - totalBasePisCofinsStPaga;
                // Zeroes both bases when the CSLL base is under the client's ValBasePcc. For
                // public bodies ('S') this applies in any band. For others it applies only while
                // faixaRetencao is still 1. A null client record makes both tests false, so
                // nothing is zeroed.
                if ((dados.basePccCsll < dados.consultaPessoaJuridicaClienteEmissaoNf?.ValBasePcc && faixaRetencao == 1 && dados.consultaPessoaJuridicaClienteEmissaoNf?.EhOrgaoPublico != 'S') || (dados.basePccCsll < dados.consultaPessoaJuridicaClienteEmissaoNf?.ValBasePcc && dados.consultaPessoaJuridicaClienteEmissaoNf?.EhOrgaoPublico == 'S'))
                {
                    dados.basePccCsll = default(decimal);
                    dados.basePccPisCofinsSt = default(decimal);
                }

                MontaTotaisPisCofins(ref dados);
                // Compares the totals built by MontaTotaisPisCofins with totGeral, taking a
                // negative totGeral as 0. It recomputes only when the retention would exceed that
                // amount.
                if (dados.totPccCsll + dados.totPccPisCofinsSt > Math.Max(dados.totGeral, 0m))
                {
                    // percentualPcc is the three revenda rates added and divided by 100. For
                    // example, rates of 1, 3 and 1 give 0.05. The new bases then come from
                    // dividing by it: a totGeral of 100 gives 2000 before RoundToCNPDecimal(-2).
                    // One is then subtracted, and MontaTotaisPisCofins is called again with these
                    // bases.
                    percentualPcc = (decimal)(dados.infoRevenda.PctPisSt.GetValueOrDefault(0.0) + dados.infoRevenda.PctCofinsSt.GetValueOrDefault(0.0) + dados.infoRevenda.PctCsll.GetValueOrDefault(0.0)) / 100m;
                    dados.basePccCsll = (dados.totGeral / percentualPcc).RoundToCNPDecimal(-2) - Decimal.One;
                    dados.basePccPisCofinsSt = (dados.basePccPisCofinsStTg / percentualPcc).RoundToCNPDecimal(-2) - Decimal.One;
                    MontaTotaisPisCofins(ref dados);
                }
            }
        }

        /// <summary>
        /// All inputs and outputs of the order-closing calculation, carried as one value type.
        /// Methods such as CalcularBasePcc receive it by ref, because a plain copy would drop their
        /// updates.
        /// </summary>
        private struct DadosFechamentoOS
        {
            public ClienteFechamentoOsModel consultaClienteEmissaoNf;
            /// <summary>
            /// Declared as FechamentoOSRequest, but CalcularBasePcc casts it to FechamentoOSPadrao
            /// to read Empresa, Revenda and TipoServicoOS.
            /// </summary>
            public FechamentoOSRequest request;
            public string reterInssServico;
            public char tributaPccServico;
            public char? servicoFeitoForaRevenda;
            public decimal pctBaseInssFm;
            public decimal baseInss;
            public decimal baseInssAux;
            public decimal baseInssfm;
            public GerRevendaCompleto infoRevenda;
            public decimal totBaseInssRetido;
            public decimal totInssRetido;
            public decimal totPccCsll;
            public decimal totPccPisCofinsSt;
            public char? incidePis;
            public decimal valPisSt;
            /// <summary>
            /// PIS/COFINS ST retention base. CalcularBasePcc resets it and then rebuilds it from
            /// earlier invoices plus the current order.
            /// </summary>
            public decimal basePccPisCofinsSt;
            public decimal valCofinsSt;
            public decimal valCsll;
            /// <summary>
            /// CSLL retention base. It is compared with the client's ValBasePcc to decide on
            /// zeroing and the retention band.
            /// </summary>
            public decimal basePccCsll;
            public decimal valorIssRetido;
            public FechamentoOSResponse response;
            public char? clienteEmissaoNfRetemPccPecas;
            public FechamentoOSModulo modulo;
            public OfiParametroCompletoModel parametro;
            public decimal totAuxServicos;
            public decimal TotAuxPecas;
            public FatPessoaJuridicaModel consultaPessoaJuridicaClienteEmissaoNf;
            /// <summary>
            /// The current order's PIS/COFINS ST base. CalcularBasePcc reduces it by franchise and
            /// paid base, floored at zero, and then folds it into basePccPisCofinsSt.
            /// </summary>
            public decimal basePccPisCofinsStTg;
            /// <summary>
            /// CalcularBasePcc casts this to OfiOrdemServicoModel to read ValFranquiaServicos and
            /// ValFranquiaPecas, treating null as zero.
            /// </summary>
            public OfiOrdemServicoComSolicitacaoModel ordemServico;
            public decimal totBrutoPecas;
            public decimal totIcmsRetido;
            /// <summary>
            /// The order total that caps the retention. When the taxes would exceed it,
            /// CalcularBasePcc derives the bases back from this value.
            /// </summary>
            public decimal totGeral;
        }
    }
}
