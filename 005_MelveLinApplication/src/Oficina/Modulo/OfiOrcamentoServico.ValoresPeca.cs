/*
 * For each part on a workshop estimate, this works out its discount, the IR withholding, IPI,
 * retained ICMS, ICMS as a discount and normal ICMS. It writes these figures back onto each part
 * and sums the totals into a TotalItensModel. Each part goes through the same steps in order:
 * gross value, discount, withholding, net value, IPI, total, the three ICMS figures, then
 * rounding. The two ref modules are only passed on to the discount permission check.
 */
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Changes every item in listaPecas in place and returns only the summed totals. A non-null
        /// perDesconto replaces each allowed item's own discount.
        /// </summary>
        private TotalItensModel CalculaValoresPeca(List<PecasOrcamentoModel> listaPecas, ref PecKitModulo pecKitModulo, ref PromocoesClienteModulo promocoesClienteModulo, int empresa, int revenda, long contato, string tipoTransacao, int codigoCliente, string ufCliente, string ufRevenda, double icmsInterestadual, char? paraBaseIcmsRetido, bool permiteFuncao55, bool buscaIpiVenda, TipoServicoOficinaEnum tipoServico, decimal? perDesconto = null, bool usaMelveLinOrcamento = false)
        {
            // Divisor that turns percentages into fractions.
            decimal percPasso = 100;
            TotalItensModel itensModel = new TotalItensModel();
            // valISSPecasRetido keeps a running sum across the whole loop.
            FatClienteModulo clienteModulo = new FatClienteModulo(); decimal valISSPecasRetido = 0; decimal aliquotaIR = 0;
            foreach (var item in listaPecas)
            {
                decimal valorBrutoItem, valIPI = 0;
                // Uses ValAjustado when it is non-null and non-zero, otherwise ValUnitario. For
                // example, unit 10, quantity 3 and no adjustment give 30.
                valorBrutoItem = ((item.ValAjustado ?? 0) == 0 ? (item.ValUnitario.Value * item.Quantidade.Value) : (item.ValAjustado.Value * item.Quantidade.Value));
                // When a discount is not allowed, ValDesconto keeps its incoming value and is
                // still subtracted from the net value below.
                item.PermiteDesconto = VerificaPermissaoDesconto(ref pecKitModulo, ref promocoesClienteModulo, empresa, revenda, item.ItemEstoque.Value, tipoServico, item.Kit, item.ACRESCIMO_DESCONTO ?? ' ', pPermiteFuncao55: permiteFuncao55, pVerificaTipoDescontoIndividual: perDesconto != null, pTipoDesconto: item.TipoDesconto);
                if (item.PermiteDesconto)
                {
                    if (perDesconto != null)
                    {
                        // For example, perDesconto 5 on a gross of 200 gives ValDesconto 10.
                        item.PerDesconto = perDesconto.Value;
                        item.ValDesconto = (valorBrutoItem * item.PerDesconto) / percPasso;
                    }
                    else if (item.TipoDesconto == "I")
                    {
                        // For an individual ("I") discount, a percentage takes precedence over a
                        // value. When only a value is given, the percentage is derived from it: 15
                        // off 300 gives 5. The check for a non-zero gross avoids dividing by zero.
                        if (item.PerDesconto > 0)
                        {
                            item.ValDesconto = (valorBrutoItem * item.PerDesconto) / percPasso;
                        }
                        else if (item.ValDesconto > 0 && valorBrutoItem != 0)
                        {
                            item.PerDesconto = (item.ValDesconto * percPasso) / valorBrutoItem;
                        }
                    }
                }
                // Defaults to "P". The part's category or identification replaces it only when the
                // client's withholding flag is "S". Only the first character is passed on.
                string identificacaoCodigoTributacao = "P";
                if (clienteModulo.ObterReterIr(codigoCliente) == "S")
                {
                    var pecItensModulo = new PecItemEstoqueModulo();
                    var categoriaTipo = pecItensModulo.IdentificaCategoriaTipo(item.Empresa, item.ItemEstoque ?? 0);
                    if (categoriaTipo != null)
                    {
                        identificacaoCodigoTributacao = string.IsNullOrWhiteSpace(categoriaTipo.TipoCategoria.ToString()) ? categoriaTipo.Identificacao.ToString() : categoriaTipo.TipoCategoria.ToString();
                    }
                }
                aliquotaIR = FuncoesGerais.BuscaAliquotaIR(empresa, revenda, codigoCliente, identificacaoCodigoTributacao[0]);
                if (aliquotaIR != 0)
                {
                    // The withheld amount uses the item's gross value (quantity times unit or
                    // adjusted value, before the discount), as for services, and is rounded per
                    // item before it is summed.
                    valISSPecasRetido = valISSPecasRetido + Math.Round(valorBrutoItem * (aliquotaIR / 100), 2);
                }
                // Reassigned on every pass, so the running sum after the last item is the final
                // value.
                itensModel.TotalISS = valISSPecasRetido;
                // The net value after the discount is the base for IPI, except in the branch
                // below.
                valorBrutoItem = valorBrutoItem - (item.ValDesconto ?? 0);
                if (buscaIpiVenda)
                {
                    if (item.IpiVenda && item.Quantidade > 0 && item.AliquotaIpi > 0)
                    {
                        // When PctPisImporta is positive, IPI is taken on the pre-discount amount.
                        // Otherwise it is taken on the net value, so a net of 90 at a 10% rate
                        // gives 9.
                        if (item.PctPisImporta > 0)
                        {
                            var vlrItem = item.ValAjustado ?? 0;
                            if (vlrItem == 0)
                            {
                                vlrItem = item.ValUnitario.Value;
                                var totalItem = vlrItem * item.Quantidade.Value;
                                valIPI = totalItem * item.AliquotaIpi / 100;
                            }
                            else
                            {
                                vlrItem = item.ValAjustado.Value;
                                var totalItem = vlrItem * item.Quantidade.Value;
                                valIPI = totalItem * item.AliquotaIpi / 100;
                            }
                        }
                        else
                        {
                            valIPI = valorBrutoItem * (item.AliquotaIpi / 100);
                        }
                        // ValIpi is set only when all three conditions hold. Otherwise it keeps
                        // its incoming value, while valIPI stays 0 in the total.
                        item.ValIpi = valIPI;
                    }
                }
                // The total is the net value plus IPI. All three ICMS calculations below use this
                // total.
                item.Total = valorBrutoItem + valIPI;
                #region ICMS Retido
                // Retained ICMS depends on quantity, IPI, total and the item's outbound taxation.
                // These are passed as doubles and the result is cast back to decimal.
                item.ValIcmsRetido = (decimal)FuncoesGerais.CalculaIcmsRetido(empresa, revenda, codigoCliente, tipoTransacao, item.ItemEstoque.Value, Convert.ToDouble(item.Quantidade), Convert.ToDouble(item.ValIpi), Convert.ToDouble(item.Total), new PecItemEstoqueModulo().ObterTributacaoSaida(empresa, item.ItemEstoque.Value), paraBaseIcmsRetido, ufCliente, ufRevenda, icmsInterestadual);
                #endregion

                #region ICMS Desconto
                // With usaMelveLinOrcamento set, the ICMS discount applies only to clients flagged
                // "S" in FAT_CLIENTE. Without it, the discount is always calculated.
                if (usaMelveLinOrcamento)
                {
                    // This query runs once per item.
                    if (DbContext.Obter<string>(@"SELECT ICMS_COMO_DESCONTO
                                                               from FAT_CLIENTE 
                                                              where CLIENTE = :codigoCliente", new { codigoCliente = codigoCliente }) == "S")
                    {
                        item.ValIcmsDesconto = (decimal)FuncoesGerais.CalculaIcmsItem((int)item.ItemEstoque, codigoCliente, tipoTransacao, item.Total, null, empresa, revenda);
                    }
                    else
                    {
                        item.ValIcmsDesconto = 0;
                    }
                }
                else
                {
                    item.ValIcmsDesconto = (decimal)FuncoesGerais.CalculaIcmsItem((int)item.ItemEstoque, codigoCliente, tipoTransacao, item.Total, null, empresa, revenda);
                }
                #endregion

                #region IcmsNormal
                // Normal ICMS is stored on the item only and is not added to any total.
                item.ValIcmsNormal = CalculaICMS(empresa, revenda, new PecItemEstoqueModulo().ObterTributacaoSaida(empresa, (int)item.ItemEstoque).CodigoTributacaoS, codigoCliente, tipoTransacao, item.Total);
                #endregion
                // TotalItem adds the total before the ICMS discount is subtracted. The item's own
                // Total, set on the next line, has that discount removed.
                itensModel.TotalItem += decimal.Round(item.Total, 2, MidpointRounding.AwayFromZero);
                itensModel.TotalICMSDesconto += decimal.Round(item.ValIcmsDesconto, 2, MidpointRounding.AwayFromZero);
                item.Total -= item.ValIcmsDesconto;
                // Each value is rounded to two places with midpoint away from zero. Rounding
                // happens after it has been used in the calculations above.
                item.ValIpi = decimal.Round(item.ValIpi, 2, MidpointRounding.AwayFromZero);
                item.Total = decimal.Round(item.Total, 2, MidpointRounding.AwayFromZero);
                item.ValIcmsRetido = decimal.Round(item.ValIcmsRetido, 2, MidpointRounding.AwayFromZero);
                item.ValIcmsDesconto = decimal.Round(item.ValIcmsDesconto, 2, MidpointRounding.AwayFromZero);
                // These input fields are rounded too, and any null becomes 0.
                item.ValUnitario = decimal.Round(item.ValUnitario ?? 0, 2, MidpointRounding.AwayFromZero);
                item.ValDesconto = decimal.Round(item.ValDesconto ?? 0, 2, MidpointRounding.AwayFromZero);
                item.PerDesconto = decimal.Round(item.PerDesconto ?? 0, 2, MidpointRounding.AwayFromZero);
                item.ValAjustado = decimal.Round(item.ValAjustado ?? 0, 2, MidpointRounding.AwayFromZero);
            }
            // TotalItem, TotalICMSDesconto and TotalISS are the only totals filled in here.
            return itensModel;
        }
    }
}
