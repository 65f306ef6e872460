/*
 * Works out the PCC withholding bases for closing a service order, writing BasePCCCSLL and
 * BasePccPisCofinsSt and then calling CalculaValPCC. It first decides whether PCC applies at all,
 * from a parameter row for 'F' orders and from client and order flags. It then sums the client's
 * earlier invoices since a start date set by TributaPccValorVenda, adds the current order's
 * services (and parts when CalculaPccPecas is 'S') net of franchise amounts, and zeroes the bases
 * when they fall under the ValBasePcc threshold. Inputs such as PvTot_Aux_Servicos, TotBrutoPecas,
 * PvTotICMSRetido and BasePccPisCofinsStTg are read from class state, and BasePccPisCofinsStTg is
 * also rewritten here.
 */
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {
        private void CalculoDoPCC()
        {
            // Only 'F' orders look up CALCULAR_PCC_FRANQUIA; a null, empty or "N" value returns
            // before the bases are reset at the accumulation step, so they keep whatever values
            // they already held.
            if (this.TipoServicoOs == 'F')
            {
                var aux = this.DbContext.Obter<string>(@"SELECT CALCULAR_PCC_FRANQUIA 
                               FROM OFI_PARAMETRO
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda",
                    new { Empresa, Revenda }, DbTransaction);

                if (string.IsNullOrEmpty(aux) || aux == "N")
                    return;
            }

            // Because && binds tighter than ||, this passes if either group holds: PctCsll above
            // zero, service done outside the dealer and Fisjur 'J'; or Fisjur 'J', a type other
            // than 'I', a positive service total (or parts when CalculaPccPecas is 'S') and at
            // least one incidence flag set to 'S'. A null PctCsll compares as false. If neither
            // group holds, nothing is recalculated.
            if (Parametros.Revenda.PctCsll > 0 && Parametros.OrdemServico.ServicoFeitoForaRevenda == 'S' && Parametros.Cliente.Fisjur == 'J' ||
                Parametros.Cliente.Fisjur == 'J' && this.TipoServicoOs != 'I' &&
                (this.PvTot_Aux_Servicos > 0 || (this.PvTot_Aux_Pecas > 0 && Parametros.PessoaJuridicaNf.CalculaPccPecas == 'S')) &&
                (Parametros.PessoaJuridicaNf.IncidePisSt == 'S' || Parametros.PessoaJuridicaNf.IncideCofinsSt == 'S' || Parametros.PessoaJuridicaNf.IncideCsll == 'S'))
            {
                // DecodeDate plus new DateTime drops the time of day, so dataInicio is always
                // midnight. Run on day 15, "D" yields day 15, "M" day 1, and any other value day
                // 16; on the last day of a month AddDays rolls the default into the next month.
                DateTimeExtensions.DecodeDate(DateTime.Now, out int ano, out int mes, out int dia);
                DateTime dataInicio;
                switch (Parametros.Revenda.TributaPccValorVenda)
                {
                    case "D":
                        dataInicio = new DateTime(ano, mes, dia);
                        break;
                    case "M":
                        dia = 1;
                        dataInicio = new DateTime(ano, mes, dia);
                        break;
                    default:
                        DateTimeExtensions.DecodeDate(DateTime.Now.AddDays(1), out ano, out mes, out dia);
                        dataInicio = new DateTime(ano, mes, dia);
                        break;
                }
                // The same filter text is placed into both halves of the query; the client
                // condition is appended below before formatting.
                var filtroClienteNota = @"WHERE FMC.EMPRESA = :Empresa
                                    AND FMC.REVENDA = :Revenda
                                    AND FMC.DTA_ENTRADA_SAIDA >= :dataInicio
                                    AND FMC.STATUS = 'F' ";


                // The service-invoice client wins when it is positive; otherwise the general
                // invoice client is used.
                var iPfClientePCC = Request.ClienteNfSer > 0 ? Request.ClienteNfSer : Request.ClienteNf;
                if (Parametros.Revenda.PccEmnomeCliente == "F")
                {
                    filtroClienteNota += " and FMC.CLIENTE_FATURAMENTO = :iPfClientePCC";
                }
                else
                {
                    filtroClienteNota += " and FMC.CLIENTE = :iPfClientePCC";
                }

                // Each half is an aggregate with no GROUP BY, so it always yields one row, with
                // zeros when nothing matches. UNION (not UNION ALL) drops a duplicate, so the list
                // holds one row when both halves are equal, such as all zeros, and two otherwise.
                // Only transactions whose FAT_TIPO_TRANSACAO type is 'S' count. The grouped
                // subqueries keep only services and parts whose service type has
                // TRIBUTA_PISST_COFINSST_CSLL 'S' or null. BasePisCofinsStPag uses the PIS ST base
                // when PIS ST was charged and that base is positive, otherwise the net total, and
                // 0 when no PIS ST was charged.
                var sql = @"SELECT COALESCE(SUM(COALESCE(FMS.VAL_NOTA_TOTAL, 0)), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0) TotalServPisCofins,
                                    0 TotMercPisCofins,
                                    COALESCE(SUM(COALESCE(FMS.VAL_BASE_PCC, 0)), 0) ValBasePcc,
                                    COALESCE(SUM(COALESCE(FMS.VAL_NOTA_TOTAL, 0)), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0) TotalServicos,
                                    0 TotalMercadoria,
                                    (CASE
                                        WHEN SUM(COALESCE(FMS.VAL_PIS_SUBTRIBUTARIA, 0)) > 0 THEN
                                            (CASE
                                                WHEN SUM(COALESCE(FMS.VAL_BASE_PIS_ST, 0)) > 0 THEN
                                                    SUM(COALESCE(FMS.VAL_BASE_PIS_ST , 0))
                                                ELSE
                                                    COALESCE(SUM(FMS.VAL_NOTA_TOTAL), 0) - COALESCE(SUM(COALESCE(FMS.VAL_DESCONTO, 0)), 0)
                                                END)
                                        ELSE
                                            0
                                    END) BasePisCofinsStPag
                               FROM FAT_MOVIMENTO_CAPA FMC
                         INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA
                                                              AND FMS.REVENDA = FMC.REVENDA
                                                              AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                              AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                              AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                              AND FMS.CONTADOR = FMC.CONTADOR)
                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO = 'S' AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                         INNER JOIN (SELECT OSO.EMPRESA,
                                            OSO.REVENDA,
                                            OSO.CONTATO,
                                            OSO.SERVICO
                                       FROM OFI_SERVICO_OS OSO
                                 INNER JOIN OFI_TIPO_SERVICO OTP ON (OTP.EMPRESA = OSO.EMPRESA
                                                                 AND OTP.REVENDA = OSO.REVENDA
                                                                 AND OTP.TIPO_SERVICO = OSO.TIPO_SERVICO
                                                                 AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL,'S') = 'S')
                                   GROUP BY OSO.EMPRESA, OSO.REVENDA, OSO.CONTATO, OSO.SERVICO) OSO1 ON (OSO1.EMPRESA = FMS.EMPRESA
                                                                                                     AND OSO1.REVENDA = FMS.REVENDA
                                                                                                     AND OSO1.CONTATO = FMC.CONTATO
                                                                                                     AND OSO1.SERVICO = FMS.SERVICO)
                                    {0}
                             UNION
                             SELECT 0 TotalServPisCofins,
                                    (CASE
                                        WHEN SUM(COALESCE(FMI.BASE_PIS, 0)) > 0 THEN
                                            COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0)
                                        ELSE
                                            0
                                    END) TotMercPisCofins,
                                    COALESCE(SUM(COALESCE(FMI.VAL_BASE_PCC, 0)), 0) ValBasePcc,
                                    0 TOTAL_SERVICOS,
                                    COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0) TotalMercadoria,
                                    (CASE
                                        WHEN SUM(COALESCE(FMI.VAL_PIS_SUBTRIBUTARIA, 0)) > 0 THEN
                                            (CASE
                                                WHEN SUM(COALESCE(FMI.VAL_BASE_PIS_ST, 0)) > 0 THEN
                                                    SUM(COALESCE(FMI.VAL_BASE_PIS_ST , 0))
                                                ELSE
                                                    COALESCE(SUM(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM, 0)), 0) - COALESCE(SUM(COALESCE(FMI.VAL_DESCONTO, 0)), 0)
                                            END)
                                        ELSE
                                            0
                                    END) BasePisCofinsStPag
                               FROM FAT_MOVIMENTO_CAPA FMC
                         INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
                                                           AND FMI.REVENDA = FMC.REVENDA
                                                           AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                           AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                           AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                           AND FMI.CONTADOR = FMC.CONTADOR)
                         INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO = 'S' AND FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                         INNER JOIN (SELECT OPO.EMPRESA,
                                            OPO.REVENDA,
                                            OPO.CONTATO,
                                            OPO.ITEM_ESTOQUE,
                                            OPO.TIPO_SERVICO
                                       FROM OFI_PECA_OS OPO
                                 INNER JOIN OFI_TIPO_SERVICO OTP ON (OTP.EMPRESA = OPO.EMPRESA
                                                                 AND OTP.REVENDA = OPO.REVENDA
                                                                 AND OTP.TIPO_SERVICO = OPO.TIPO_SERVICO
                                                                 AND COALESCE(OTP.TRIBUTA_PISST_COFINSST_CSLL, 'S') = 'S')
                                   GROUP BY OPO.EMPRESA, OPO.REVENDA, OPO.CONTATO, OPO.ITEM_ESTOQUE, OPO.TIPO_SERVICO) OPO1 ON (OPO1.EMPRESA = FMI.EMPRESA
                                                                                                                            AND OPO1.REVENDA = FMI.REVENDA
                                                                                                                            AND OPO1.CONTATO = FMC.CONTATO
                                                                                                                            AND OPO1.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                                    {0}";
                // string.Format fills both {0} placeholders with the same filter, so both halves
                // use the same client and date parameters.
                var dados = this.DbContext.ObterLista<FechaOsDadosCalculoPccModel>(string.Format(sql, filtroClienteNota),
                    new { Empresa, Revenda, dataInicio, iPfClientePCC }, DbTransaction);

                // Starts at 1 and turns into 2 once the running CSLL base passes ValBasePcc after
                // some row had a positive ValBasePcc or BasePisCofinsStPag; it never returns to 1.
                // The threshold check further down depends on it.
                var qtdRegistros = 1;
                var haRegistroValido = false;
                decimal totBasePcc = 0;
                decimal BasePcc_Aux = 0;
                // The two class fields act as accumulators here, so they are cleared before the
                // earlier invoices are summed into them.
                BasePccPisCofinsSt = 0;
                BasePCCCSLL = 0;
                foreach (var dado in dados)
                {
                    if (dado.ValBasePcc > 0 || dado.BasePisCofinsStPag > 0)
                        haRegistroValido = true;

                    BasePCCCSLL += dado.TotalServicos; // sempre soma serviço nesta tela
                    BasePccPisCofinsSt += dado.TotalServPisCofins; // sempre soma serviço nesta tela
                    if (Parametros.PessoaJuridicaNf.CalculaPccPecas == 'S')
                    {
                        BasePCCCSLL += dado.TotalMercadoria;
                        BasePccPisCofinsSt += dado.TotMercPisCofins;
                    }
                    // totBasePcc and BasePcc_Aux take only positive values; both are subtracted
                    // from the bases after the current order is added.
                    if (dado.ValBasePcc > 0)
                        totBasePcc += dado.ValBasePcc;
                    if (dado.BasePisCofinsStPag > 0)
                        BasePcc_Aux += dado.BasePisCofinsStPag;

                    // The test uses the running total, so row order matters. With a threshold of
                    // 5000, a services row of 6000 with a positive ValBasePcc sets 2 at once,
                    // while the same amount spread over rows only sets it once the cumulative sum
                    // passes 5000.
                    if (BasePCCCSLL > Parametros.PessoaJuridicaNf.ValBasePcc && haRegistroValido)
                        qtdRegistros = 2;
                }

                // Floored at zero. For example, 1000 minus a franchise of 200 and a prior base of
                // 900 gives max(-100, 0) = 0.
                BasePccPisCofinsStTg = Math.Max(BasePccPisCofinsStTg - Parametros.OrdemServico.ValFranquiaServicos - totBasePcc, 0);

                // Unlike the line above, this is not floored, so a franchise larger than the
                // service total lowers the CSLL base.
                BasePCCCSLL += PvTot_Aux_Servicos - Parametros.OrdemServico.ValFranquiaServicos;
                if (Parametros.PessoaJuridicaNf.CalculaPccPecas == 'S')
                {
                    BasePCCCSLL += (TotBrutoPecas - Parametros.OrdemServico.ValFranquiaPecas);
                    BasePccPisCofinsStTg = Math.Max(BasePccPisCofinsStTg - Parametros.OrdemServico.ValFranquiaPecas, 0);
                }

                // Retained ICMS always enters the CSLL base, but enters the PIS/COFINS ST base
                // only when the adjusted BasePccPisCofinsStTg is still positive.
                if (Parametros.Revenda.BasePccTprodIcmsSt == 'S')
                {
                    BasePCCCSLL += PvTotICMSRetido;
                    if (BasePccPisCofinsStTg > 0)
                        BasePccPisCofinsSt += PvTotICMSRetido;
                }
                BasePCCCSLL -= totBasePcc;
                // The current order's ST base comes in here, net of the ST base already found on
                // earlier invoices.
                BasePccPisCofinsSt += BasePccPisCofinsStTg - BasePcc_Aux;

                // Taken together, the two branches zero both bases when the CSLL base is under
                // ValBasePcc and the client is a public body, or under it with qtdRegistros still
                // 1 for any other client. With a threshold of 5000 and a base of 3000, a
                // non-public client whose earlier invoices set qtdRegistros to 2 keeps the base,
                // while a public client loses it.
                if ((BasePCCCSLL < Parametros.PessoaJuridicaNf.ValBasePcc && qtdRegistros == 1)
                    && !VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf))
                {
                    BasePCCCSLL = 0;
                    BasePccPisCofinsSt = 0;
                }
                else if (BasePCCCSLL < Parametros.PessoaJuridicaNf.ValBasePcc
                    && VerificaSeClienteOrgaoPublico(Parametros.PessoaJuridicaNf))
                {
                    BasePCCCSLL = 0;
                    BasePccPisCofinsSt = 0;
                }

                // The check below reads TotPCCCSLL and TotPCCPisCofinsST after this call.
                CalculaValPCC();
                // When the two totals together exceed TotGeral (negative TotGeral counts as 0),
                // the bases are rebuilt from the order total instead. For example, rates 0.65, 3
                // and 1 add up to 4.65, giving TotPctPcc 0.0465, and the CSLL base becomes
                // TotGeral / 0.0465, rounded by RoundToCNPDecimal(-2), minus 1. The ST base is
                // rebuilt from BasePccPisCofinsStTg, not from the accumulated BasePccPisCofinsSt.
                // Missing rates count as zero. CalculaValPCC then runs once more, and the result
                // is not checked again.
                if ((TotPCCCSLL + TotPCCPisCofinsST) > Math.Max(this.TotGeral, 0))
                {
                    var TotPctPccAux = (Parametros.Revenda.PctPisSt.GetValueOrDefault(0) + Parametros.Revenda.PctCofinsSt.GetValueOrDefault(0) + Parametros.Revenda.PctCsll.GetValueOrDefault(0));
                    TotPctPcc = TotPctPccAux / 100;
                    BasePCCCSLL = (this.TotGeral / TotPctPcc).RoundToCNPDecimal(-2) - 1;
                    BasePccPisCofinsSt = (BasePccPisCofinsStTg / TotPctPcc).RoundToCNPDecimal(-2) - 1;
                    CalculaValPCC();
                }
            }
        }
    }
}
