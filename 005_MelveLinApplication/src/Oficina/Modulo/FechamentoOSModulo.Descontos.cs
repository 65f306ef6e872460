/*
 * Computes and stores discounts when a service order is closed: a global percentage or value
 * spread over part and labor entries, a correction that moves rounding residue onto the
 * highest-valued entry, and ICMS-as-discount amounts prorated across parts. CalcularDesconto is
 * the public entry point. It validates the order and customer, gathers the discount values, and
 * runs the parts and labor release checks. If either check refuses, it requests approval;
 * otherwise it saves the items. Labor follows a fixed order: GravarDescontoServicos derives the
 * percentage, AtualizarLctoServico writes each entry while accumulating totals, and
 * AtualizarDiferencaDescontoServicos corrects the residue on the largest entry.
 */
using System.Data.Common;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {
        /// <summary>
        /// Builds the update model for one part entry but does not write it. A positive
        /// group-adjusted percentage gives a discount computed from valorItem and type 'G';
        /// otherwise the discount stays zero with type 'N'. The ref arguments carry running state
        /// across calls: totalItens grows only for discounted entries, and maiorValorItem and
        /// nroLctoItemMaiorValor track the largest entry so the caller can place the rounding
        /// residue there later.
        /// </summary>
        private AtualizarValoresPorLancamentoModel AtualizarLctoPeca(OfiPecaOSModel lcto, string descontoCfeGrupo, decimal perDescontoPeca, decimal valorItem, ref decimal totalItens, ref decimal maiorValorItem, ref int nroLctoItemMaiorValor)
        {
            var valores = new AtualizarValoresPorLancamentoModel()
            {
                Empresa = lcto.Empresa,
                Revenda = lcto.Revenda,
                NroOS = lcto.NroOS,
                NroLancamento = lcto.NroLancamento,
                PerDesconto = 0,
                ValDesconto = 0,
                ValDescontoFranquia = 0,
                TipoDesconto = 'N'
            };
            bool cfg = false;
            if (perDescontoPeca > 0)
            {
                // The percentage actually applied comes from ObterDescontoCfeGrupo, given the
                // item, the group setting and the order percentage. Only a positive result leads
                // to a discount.
                decimal perDescontoItem = ObterDescontoCfeGrupo(lcto.Empresa, lcto.Revenda, lcto.ItemEstoque, descontoCfeGrupo, perDescontoPeca, ref cfg);
                if (perDescontoItem > 0)
                {
                    valores.PerDesconto = perDescontoItem;
                    // Example: valorItem 250 at 8% gives 250 * 0.08 = 20 before rounding.
                    valores.ValDesconto = FENLEMEXUtils.RoundToFENLEMEXDecimal(valorItem * (perDescontoItem / 100), -2);
                    valores.TipoDesconto = 'G';
                    valores.ValDescontoFranquia = 0;

                    // Only discounted entries enter totalItens, so the expected total computed
                    // later uses the same base as the per-entry discounts.
                    totalItens += valorItem;
                    // A small item whose discount rounds to 0 keeps no percentage, so the stored
                    // percentage never shows a discount with no value.
                    if (valores.PerDesconto > 0 && valores.ValDesconto == 0)
                    {
                        valores.PerDesconto = 0;
                    }
                    // Strict greater-than keeps the first entry when values tie.
                    if (valorItem > maiorValorItem)
                    {
                        nroLctoItemMaiorValor = lcto.NroLancamento;
                        maiorValorItem = valorItem;
                    }
                }
            }
            // These fields are reset on both paths, whether or not a discount applied. The
            // ICMS-as-discount value is filled in separately.
            valores.ValIcmsComoDesconto = 0;
            valores.ValDescontoIrrf = 0;
            valores.PctIrrf = 0;
            valores.BaseDescontoIrrf = 0;
            valores.DescCategoriaIrrf = "";
            return valores;
        }

        /// <summary>
        /// Gathers the inputs that CalcularICMSComoDesconto needs for every entry: the customer's
        /// ICMS_COMO_DESCONTO parameter, the resale flag ICMSDESONERADO_NOVAFORMULA (true only for
        /// "S"), the calculation mode and the order's transaction code. Reading them once and
        /// passing the model along keeps the parameter lookups out of the per-entry loop.
        /// </summary>
        public CalculoIcmsComoDescontoModel ObterParametrosCalculoICMSComoDesconto(int empresa, int revenda, int nroOs, char tipoServicoOs, int clienteEmissaoNfPecas)
        {
            string icmsComoDesconto = fatClienteModulo.ObterParametroCliente(clienteEmissaoNfPecas, "ICMS_COMO_DESCONTO");
            var funcoesGerais = new FuncoesGerais();
            bool icmsDesoneradoNovaFormula = funcoesGerais.ObterParametro(empresa, revenda, "ICMSDESONERADO_NOVAFORMULA", "GER_REVENDA") == "S";
            string comoCalcICMSComoDesc = funcoesGerais.ObterParametro(empresa, revenda, "COMO_CALCULAR_ICMS_COMO_DESC", "GER_REVENDA");

            // An empty or missing mode falls back to "I". Only "T" triggers the order-wide
            // recomputation in CalcularICMSComoDesconto and ObterDiferencaICMSComoDesconto.
            if (string.IsNullOrEmpty(comoCalcICMSComoDesc))
                comoCalcICMSComoDesc = "I";

            string codigoTransacao = ordemServicoModulo.ObterTransacaoOS(empresa, revenda, nroOs, tipoServicoOs);

            return new CalculoIcmsComoDescontoModel
            {
                ICMSComoDesconto = icmsComoDesconto,
                ClienteEmissaoNfPecas = clienteEmissaoNfPecas,
                ICMSDesoneradoNovaFormula = icmsDesoneradoNovaFormula,
                ComoCalcICMSComoDesc = comoCalcICMSComoDesc,
                CodigoTransacao = codigoTransacao
            };
        }

        /// <summary>
        /// Returns one part entry's ICMS-as-discount, which is zero unless the customer parameter
        /// is "S". The ICMS is computed on valorTotal plus freight, insurance, packaging and
        /// financial charges. In mode "T", without the new formula, a positive value also adds
        /// valorTotal (without the charges) to the running base and records the ICMS rate. Those
        /// ref values later feed CalcularTotalICMSComoDesconto.
        /// </summary>
        private decimal CalcularICMSComoDesconto(OfiPecaOSModel lcto, decimal valorTotal, CalculoIcmsComoDescontoModel parametro, ref decimal totalBaseICMSComoDesconto, ref decimal aliqICMS)
        {
            decimal valICMSComoDesconto = 0;
            if (parametro.ICMSComoDesconto == "S")
            {
                // Each nullable charge is read with .Value, so all four must hold a value or an
                // exception is thrown.
                decimal valOutrasDespFrete = lcto.ValFrete.Value + lcto.ValSeguro.Value + lcto.ValEmbalagem.Value + lcto.ValEncargosFinanceiros.Value;
                valICMSComoDesconto = (decimal)FuncoesGerais.CalculaIcmsItem(lcto.ItemEstoque, parametro.ClienteEmissaoNfPecas, parametro.CodigoTransacao, valorTotal + valOutrasDespFrete, null, lcto.Empresa, lcto.Revenda, 0);
                if (valICMSComoDesconto > 0 && parametro.ComoCalcICMSComoDesc == "T" && !parametro.ICMSDesoneradoNovaFormula)
                {
                    totalBaseICMSComoDesconto += valorTotal;
                    // The rate is fetched only while aliqICMS is still 0, so the first qualifying
                    // entry fixes one rate for the whole order.
                    if (aliqICMS == 0)
                    {
                        aliqICMS = funcoesGeraisOficina.RetornaAliqIcms(lcto.Empresa, lcto.Revenda, lcto.NroOS, lcto.NroLancamento, parametro.ClienteEmissaoNfPecas, parametro.CodigoTransacao);
                    }
                }
            }
            return valICMSComoDesconto;
        }

        /// <summary>
        /// Recomputes ICMS-as-discount as a single order total, base times rate, and prorates it
        /// over every part entry by that entry's share of the base. Each share is written inside
        /// dbTransaction, and the method returns the sum of the rounded shares. Example: base 1000
        /// at 12% gives 120, and an entry with a net value of 250 receives 250 / 1000 * 120 = 30.
        /// </summary>
        private decimal CalcularTotalICMSComoDesconto(int empresa, int revenda, int nroOs, decimal baseICMSComoDesconto, decimal aliqICMS, List<PecasOSModel> pecasOS, DbTransaction dbTransaction)
        {
            decimal totalValICMSComoDesconto = 0;
            decimal valorTotalICMS = FENLEMEXUtils.RoundToFENLEMEXDecimal(baseICMSComoDesconto * (aliqICMS / 100), -2);

            foreach (var grupo in pecasOS)
            {
                ObterPecaOSPorItemModel pecaPesquisa = new ObterPecaOSPorItemModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                    ItemEstoque = grupo.ItemEstoque,
                    TipoServico = grupo.TipoServico,
                    SecaoOficina = grupo.SecaoOficina.ToString()
                };
                // Each group is expanded into its individual entries by item, service type and
                // section, so proration and writing happen per entry.
                foreach (var item in ofiPecaOSModulo.ObterPecaOSPorItem(pecaPesquisa, null, true, false, true))
                {
                    // The share uses the entry's net value, unit price times quantity minus its
                    // discount. baseICMSComoDesconto must be nonzero, which the only caller
                    // ensures by requiring a positive base.
                    decimal valorItensPercentual = FENLEMEXUtils.RoundToFENLEMEXDecimal(((item.ValUnitario * item.Quantidade) - item.ValDesconto.Value) / baseICMSComoDesconto * valorTotalICMS, -2);
                    totalValICMSComoDesconto += valorItensPercentual;
                    // Only the key and ValIcmsComoDesconto are set here, so this write concerns
                    // the ICMS-as-discount value.
                    var valores = new AtualizarValoresPorLancamentoModel()
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        NroOS = item.NroOS,
                        NroLancamento = item.NroLancamento,
                        ValIcmsComoDesconto = valorItensPercentual,
                    };
                    ofiPecaOSModulo.AtualizarValoresPorLancamento(valores, dbTransaction);

                }
            }
            return totalValICMSComoDesconto;
        }

        /// <summary>
        /// Applies only in mode "T", without the new formula and with a positive base; otherwise it
        /// returns 0 and writes nothing. When it does apply, it rewrites every part entry through
        /// CalcularTotalICMSComoDesconto. It returns the total carried in valoresICMSComoDesconto
        /// minus the sum of the prorated shares. Example: 120.05 against 120.00 gives 0.05, a
        /// residue that AtualizarDiferencaDescontoPecas can add to one entry.
        /// </summary>
        private decimal ObterDiferencaICMSComoDesconto(GravarItensModel parametro, CalculoIcmsComoDescontoModel parametroCalculoICMSComoDesconto, ValoresIcmsComoDescontoModel valoresICMSComoDesconto, List<PecasOSModel> pecasOS, DbTransaction dbTransaction)
        {
            decimal diferencaICMSComoDesconto = 0;
            if (valoresICMSComoDesconto.BaseICMSComoDesconto > 0 && parametroCalculoICMSComoDesconto.ComoCalcICMSComoDesc == "T" && !parametroCalculoICMSComoDesconto.ICMSDesoneradoNovaFormula)
            {
                decimal totalValICMSComoDesconto = CalcularTotalICMSComoDesconto(parametro.Empresa, parametro.Revenda, parametro.NroOs, valoresICMSComoDesconto.BaseICMSComoDesconto, valoresICMSComoDesconto.AliqICMS, pecasOS, dbTransaction);
                diferencaICMSComoDesconto = valoresICMSComoDesconto.TotalValICMSComoDesconto - totalValICMSComoDesconto;
            }
            return diferencaICMSComoDesconto;
        }

        /// <summary>
        /// Applies the labor discount to the eligible service entries of the order's service type.
        /// A value discount given without a percentage is first turned into a percentage of the
        /// eligible labor total, for example 50 off 400 gives 12.5%. Each entry is then written
        /// with the running totals, and the largest entry is corrected so the sum of discounts
        /// matches the requested amount.
        /// </summary>
        private void GravarDescontoServicos(GravarItensModel parametro, DbTransaction dbTransaction)
        {
            decimal totalServicos = ObterTotalServicosPorTipoServico(parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.TipoServicoOs, dbTransaction);
            var perDescontoMO = parametro.PerDescontoMO;
            // The conversion requires totalServicos > 0, which also avoids a division by zero.
            // Without an eligible total the percentage stays 0 and entries are written with no
            // discount.
            if (parametro.VlrDescontoMO > 0 && parametro.PerDescontoMO == 0 && totalServicos > 0)
            {
                perDescontoMO = (parametro.VlrDescontoMO * 100) / totalServicos;
            }

            var totalVlrDescontoServicoItens = 0M;
            var totalDescontos = 0M;
            int nroLctoItemMaiorValorDesconto = 0;
            decimal vlrMaiorItem = 0;
            foreach (var lcto in ofiServicoOSModulo.ObterServicosFechamentoOs(parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.TipoServicoOs, dbTransaction))
            {
                // AtualizarItem depends only on order-level arguments, so it gives the same answer
                // for every entry.
                bool atualizaItem = AtualizarItem(parametro.Empresa, parametro.Revenda, parametro.TipoServicoOs);
                bool descontoPermitido = PermiteDesconto(parametro.Empresa, lcto.Kit, lcto.AcrescimoDesconto);
                // When neither a percentage nor a value is requested, every entry is processed, so
                // AtualizarLctoServico resets existing discounts to zero.
                if (parametro.PerDescontoMO == 0 && parametro.VlrDescontoMO == 0)
                {
                    descontoPermitido = true;
                }
                if (atualizaItem && descontoPermitido)
                {
                    var chaveServicoOs = new ObterServicoOSPorItemModel()
                    {
                        Empresa = parametro.Empresa,
                        Revenda = parametro.Revenda,
                        NroOs = parametro.NroOs,
                        Servico = lcto.Servico,
                        NroLancamento = lcto.NroLancamento,
                        Kit = lcto.Kit
                    };
                    // The header entry is reread by service, entry number and kit, and each
                    // returned row receives its own update.
                    foreach (OfiServicoOSModel osItem in ofiServicoOSModulo.ObterServicoOSPorItem(chaveServicoOs, dbTransaction, true))
                    {
                        AtualizarLctoServico(osItem, perDescontoMO, ref totalVlrDescontoServicoItens, ref totalDescontos, ref vlrMaiorItem, ref nroLctoItemMaiorValorDesconto, dbTransaction);
                    }
                }
            }
            // The correction runs only when a percentage, given or derived, was applied and at
            // least one entry was discounted; otherwise nroLctoItemMaiorValorDesconto stays 0.
            if (perDescontoMO > 0 && nroLctoItemMaiorValorDesconto > 0)
            {
                var chaveItem = new OfiServicoOSKeyModel()
                {
                    Empresa = parametro.Empresa,
                    Revenda = parametro.Revenda,
                    NroOS = parametro.NroOs,
                    NroLancamento = nroLctoItemMaiorValorDesconto
                };

                AtualizarDiferencaDescontoServicos(chaveItem, totalVlrDescontoServicoItens, totalDescontos, perDescontoMO, parametro.VlrDescontoMO, dbTransaction);
            }
        }

        /// <summary>
        /// Writes one labor entry. With a positive percentage, the discount is the rounded
        /// ValServico * Quantidade times perDescontoMO / 100, with type 'G'; otherwise the discount
        /// is zero with type 'N'. Both ref totals accumulate, and the largest entry is tracked for
        /// the residue correction. The franchise, ISS, INSS and IRRF fields are zeroed on every
        /// call. Example: quantity 3 at 80 gives 240, and 12.5% of that is 30.
        /// </summary>
        private void AtualizarLctoServico(OfiServicoOSModel lcto, decimal perDescontoMO, ref decimal totalServicos, ref decimal totalDescontos, ref decimal maiorValorItem, ref int nroLctoItemMaiorValor, DbTransaction dbTransaction)
        {
            var valores = new AtualizarValoresServicoPorLancamentoModel()
            {
                Empresa = lcto.Empresa,
                Revenda = lcto.Revenda,
                NroOS = lcto.NroOS,
                NroLancamento = lcto.NroLancamento,
                PerDesconto = 0,
                ValDesconto = 0,
                TipoDesconto = 'N'
            };
            decimal valorItem;
            if (perDescontoMO > 0)
            {
                valorItem = FENLEMEXUtils.RoundToFENLEMEXDecimal(lcto.ValServico * lcto.Quantidade, -2);
                valores.PerDesconto = perDescontoMO;
                valores.ValDesconto = FENLEMEXUtils.RoundToFENLEMEXDecimal(valorItem * (perDescontoMO / 100), -2);
                valores.TipoDesconto = 'G';

                if (valores.PerDesconto > 0 && valores.ValDesconto == 0)
                {
                    valores.PerDesconto = 0;
                }

                // totalServicos receives the gross item value and totalDescontos the rounded
                // discount, so the caller can compare the expected discount with the sum actually
                // written.
                totalServicos += valorItem;
                totalDescontos += valores.ValDesconto;
                if (valorItem > maiorValorItem)
                {
                    nroLctoItemMaiorValor = lcto.NroLancamento;
                    maiorValorItem = valorItem;
                }
            }

            valores.ValDescontoFranquia = 0;
            valores.ValIssRetido = 0;
            valores.ValInssRetido = 0;
            valores.ValDescontoIrrf = 0;
            valores.PctIrrf = 0;
            valores.BaseDescontoIrrf = 0;
            valores.DescCategoriaIrrf = "";

            ofiServicoOSModulo.AtualizarValoresPorLancamento(valores, dbTransaction);
        }

        /// <summary>
        /// Tells whether the resale's workshop parameters allow negotiation for the order's service
        /// type. Types 'I', 'E', 'G' and 'R' each check their own flag for "S", and any other type
        /// returns false. The checks are independent, so one that sets true is never undone. Both
        /// the brand and the parameters are read on every call.
        /// </summary>
        private bool AtualizarItem(int empresa, int revenda, char tipoServicoOs)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;
            OfiParametroBaseModel parametroOficina = new OfiParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            };
            OfiParametroCompletoModel parametros = ofiParametroModulo.ObterRegistroOfiParametro(parametroOficina);
            bool result = false;
            if (tipoServicoOs == 'I' && parametros.PermiteNegociarInt == 'S')
            {
                result = true;
            }

            if (tipoServicoOs == 'E' && parametros.PermiteNegociarExt == 'S')
            {
                result = true;
            }

            if (tipoServicoOs == 'G' && parametros.PermiteNegociarGar == 'S')
            {
                result = true;
            }
            // For type 'G', brand "RENNOTIA" allows negotiation even when the parameter is 'N'.
            if (tipoServicoOs == 'G' && parametros.PermiteNegociarGar == 'N' && marca == "RENNOTIA")
            {
                result = true;
            }
            if (tipoServicoOs == 'R' && parametros.PermiteNegociarRev == 'S')
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A discount starts out allowed only when acrescimoDesconto is "S" or "D". A kit for which
        /// BuscaDescontoKit returns 0 forbids it regardless. The promotion check runs only when
        /// usuario, revenda and itemEstoque are all supplied. The callers in this file pass only
        /// the first three arguments, so that check is skipped for them.
        /// </summary>
        private bool PermiteDesconto(int empresa, int? kit, string acrescimoDesconto, int? usuario = null, int? revenda = null, int? itemEstoque = null)
        {
            bool descontoPermitido = false;
            if (acrescimoDesconto == "S" || acrescimoDesconto == "D")
            {
                descontoPermitido = true;
            }
            if (kit.HasValue && pecKitModulo.BuscaDescontoKit(empresa, kit.Value) == 0)
            {
                descontoPermitido = false;
            }
            if (usuario.HasValue && revenda.HasValue && itemEstoque.HasValue && descontoPermitido && !funcoesGerais.PermissaoFuncao(usuario.Value, (int)DTO.Enums.Funcao.NEGOCIAR_ITEM_PROMOCAO) //tem que conferir permissao pq na W o campo de promocao nao fica habilitdo para usuario sem permissao, o dmsx nao tem essa limitacao
                && pecItemPromocaoModulo.ItemEmPromocao(empresa, revenda.Value, itemEstoque.Value))
            {
                descontoPermitido = false;
            }
            return descontoPermitido;
        }

        /// <summary>
        /// Sums the net value of part groups eligible for discount, meaning the rounded unit price
        /// times quantity minus the existing discount. Example: 4 units at 25.00 with a discount of
        /// 10 contribute 90.
        /// </summary>
        private decimal ObterTotalPecasPorTipoServico(int empresa, int revenda, int nroOs, int usuario, char tipoServicoOs, DbTransaction dbTransaction = null)
        {
            var totalVlrPecasDesconto = 0M;

            string codigoTransacao = ordemServicoModulo.ObterTransacaoOS(empresa, revenda, nroOs, tipoServicoOs);
            foreach (PecasOSModel grupo in ofiPecaOSModulo.ObterPecasFechamentoOs(empresa, revenda, nroOs, tipoServicoOs, pecParametroDMSModulo.UsaMaisDeUmaTributacao(empresa, revenda), codigoTransacao, dbTransaction))
            {
                var atualizaPecaOSItem = false;
                if (PermiteDesconto(empresa, grupo.Kit, grupo.AcrescimoDesconto) && AtualizarItem(empresa, revenda, tipoServicoOs))
                {
                    atualizaPecaOSItem = true;
                }
                // This test runs whatever the first one decided and can only turn eligibility off.
                // A promotion item is excluded for a user without NEGOCIAR_ITEM_PROMOCAO.
                if (!funcoesGerais.PermissaoFuncao(usuario, (int)DTO.Enums.Funcao.NEGOCIAR_ITEM_PROMOCAO)
                    && pecItemPromocaoModulo.ItemEmPromocao(empresa, revenda, grupo.ItemEstoque))
                {
                    atualizaPecaOSItem = false;
                }
                if (atualizaPecaOSItem)
                {
                    totalVlrPecasDesconto += FENLEMEXUtils.RoundToFENLEMEXDecimal(grupo.ValUnitario * grupo.Quantidade, -2) - grupo.ValDesconto.Value;
                }
            }
            return totalVlrPecasDesconto;
        }

        /// <summary>
        /// Labor counterpart of the parts total, without the promotion check. It provides the base
        /// GravarDescontoServicos uses to turn a value discount into a percentage.
        /// </summary>
        private decimal ObterTotalServicosPorTipoServico(int empresa, int revenda, int nroOs, char tipoServicoOs, DbTransaction dbTransaction = null)
        {
            var totalVlrServicosDesconto = 0M;

            foreach (ServicosOSModel grupo in ofiServicoOSModulo.ObterServicosFechamentoOs(empresa, revenda, nroOs, tipoServicoOs, dbTransaction))
            {
                var atualizaServicoOSItem = false;
                if (PermiteDesconto(empresa, grupo.Kit, grupo.AcrescimoDesconto) && AtualizarItem(empresa, revenda, tipoServicoOs))
                {
                    atualizaServicoOSItem = true;
                }

                if (atualizaServicoOSItem)
                {
                    // ValDesconto is read with .Value, so every eligible entry must have a stored
                    // discount.
                    totalVlrServicosDesconto += FENLEMEXUtils.RoundToFENLEMEXDecimal(grupo.ValServico * grupo.Quantidade, -2) - grupo.ValDesconto.Value;
                }
            }
            return totalVlrServicosDesconto;
        }

        /// <summary>
        /// Corrects the chosen part entry so the order's discounts add up to the target:
        /// vlrDescontoPeca if positive, otherwise the rounded totalItens times perDescontoPeca /
        /// 100. The gap between target and totalDescontos is added to or removed from the entry's
        /// stored discount. Any ICMS-as-discount residue is added as well. Example: a target of
        /// 33.33 against a sum of 33.34 lowers a stored 12.00 to 11.99.
        /// </summary>
        private void AtualizarDiferencaDescontoPecas(OfiPecaOSKeyModel chave, decimal totalItens, decimal totalDescontos, decimal perDescontoPeca, decimal vlrDescontoPeca, decimal diferencaICMSComoDesconto, DbTransaction dbTransaction)
        {
            // pesquisa o registro da OS
            var ofiPecaOS = ofiPecaOSModulo.ObterOfiPecaOS(chave.Empresa, chave.Revenda, chave.NroOS, chave.NroLancamento);

            var valores = new AtualizarValoresPorLancamentoModel()
            {
                Empresa = chave.Empresa,
                Revenda = chave.Revenda,
                NroOS = chave.NroOS,
                NroLancamento = chave.NroLancamento
            };
            decimal vlrDesconto, valDesconto;
            // Without a percentage, only the key, the type and any ICMS difference are set in the
            // model.
            if (perDescontoPeca > 0)
            {
                vlrDesconto = 0;
                if (vlrDescontoPeca > 0)
                {
                    vlrDesconto = vlrDescontoPeca;
                }
                else
                {
                    vlrDesconto = FENLEMEXUtils.RoundToFENLEMEXDecimal(totalItens * (perDescontoPeca / 100), -2);
                }
                valDesconto = ofiPecaOS.ValDesconto.Value;
                // When the totals already match, the stored discount is written back unchanged.
                if (vlrDesconto != totalDescontos)
                {
                    // Valor de desconto calculado esta diferente do total do item. 
                    // Corrige calculara diferenca
                    if (totalDescontos > vlrDesconto)
                    {
                        valDesconto = ofiPecaOS.ValDesconto.Value - FENLEMEXUtils.RoundToFENLEMEXDecimal(totalDescontos - vlrDesconto, -2);
                    }
                    else
                    {
                        valDesconto = ofiPecaOS.ValDesconto.Value + FENLEMEXUtils.RoundToFENLEMEXDecimal(vlrDesconto - totalDescontos, -2);
                    }
                }
                valores.ValDesconto = valDesconto;
                valores.PerDesconto = ofiPecaOS.PerDesconto.Value;
            }

            if (diferencaICMSComoDesconto != 0)
            {
                valores.ValIcmsComoDesconto = ofiPecaOS.ValICMSComoDesconto + diferencaICMSComoDesconto;
            }

            // The discount type is copied from the stored entry, so the correction never changes
            // it.
            valores.TipoDesconto = ofiPecaOS.TipoDesconto.ToChar();
            ofiPecaOSModulo.AtualizarValoresPorLancamento(valores, dbTransaction);
        }

        /// <summary>
        /// Labor counterpart of AtualizarDiferencaDescontoPecas. The entry is read and written only
        /// when the target differs from totalDescontos. When the corrected discount reaches zero,
        /// the percentage is cleared as well.
        /// </summary>
        private void AtualizarDiferencaDescontoServicos(OfiServicoOSKeyModel chave, decimal totalServicos, decimal totalDescontos, decimal perDescontoMO, decimal vlrDescontoMO, DbTransaction dbTransaction)
        {
            decimal vlrDesconto = 0;
            if (vlrDescontoMO > 0)
            {
                vlrDesconto = vlrDescontoMO;
            }
            else
            {
                vlrDesconto = FENLEMEXUtils.RoundToFENLEMEXDecimal(totalServicos * (perDescontoMO / 100), -2);
            }
            if (vlrDesconto != totalDescontos)
            {
                // pesquisa o registro da OS
                var ofiServicoOS = ofiServicoOSModulo.ObterOfiServicoOs(chave.Empresa, chave.Revenda, chave.NroOS, chave.NroLancamento);
                var valores = new AtualizarValoresServicoPorLancamentoModel()
                {
                    Empresa = chave.Empresa,
                    Revenda = chave.Revenda,
                    NroOS = chave.NroOS,
                    NroLancamento = chave.NroLancamento
                };

                // Example: a target of 50.00 against a sum of 50.02 lowers the entry by 0.02; a
                // sum of 49.98 raises it by 0.02.
                if (totalDescontos > vlrDesconto)
                {
                    valores.ValDesconto = ofiServicoOS.ValDesconto.Value - FENLEMEXUtils.RoundToFENLEMEXDecimal(totalDescontos - vlrDesconto, -2);
                    if (valores.ValDesconto == 0)
                    {
                        valores.PerDesconto = 0;
                    }
                }
                else
                {
                    valores.ValDesconto = ofiServicoOS.ValDesconto.Value + FENLEMEXUtils.RoundToFENLEMEXDecimal(vlrDesconto - totalDescontos, -2);
                }

                valores.PerDesconto = valores.ValDesconto == 0 ? 0 : ofiServicoOS.PerDesconto.Value;
                valores.TipoDesconto = ofiServicoOS.TipoDesconto.Value;

                ofiServicoOSModulo.AtualizarValoresPorLancamento(valores, dbTransaction);
            }
        }

        /// <summary>
        /// Throws BeltaroException with status 412 in three cases: the order is missing, the order
        /// was sent to the cashier front, or the customer is blocked for discounts. After those
        /// checks it computes the discount values and copies the order's contact into the request.
        /// It then runs both release checks. Items are saved only when both checks pass; otherwise
        /// approval is requested and nothing is saved.
        /// </summary>
        public void CalcularDesconto(GravarItensModel request, IPecAnalisaDescontoIndividual analisaDesconto = null)
        {
            var oficina = ofiOrdemServicoModulo.ObterOrdemServico(request.Empresa, request.Revenda, request.NroOs);
            if (oficina == null)
            {
                throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412, "", null);
            }
            else
            {
                if (ofiOrdemServicoModulo.OSEnviadaFrenteCaixa(request.Empresa, request.Revenda, request.NroOs, request.TipoServicoOs))
                {
                    throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa", null, 412, "", null);
                }
            }
            // ClienteEmissaoNfPecas is read with .Value, so the request must name a customer.
            if (fatClienteModulo.ClienteBloqueadoParaDesconto(request.ClienteEmissaoNfPecas.Value))
            {
                throw new BeltaroException("Cliente Bloqueado Para Desconto!\r\nVerificar no Cadastro de Clientes - Crédito.", null, 412, "", null);
            }
            ValoresDescontoModel vlrDescontos = ObterDescontos(request, null);

            request.Contato = oficina.Contato;
            List<ItemParaAprovacaoModel> itensParaSolicitarAprovacao = new();
            // Both checks run even when the parts check fails, so the shared list collects pending
            // items from both before any approval is requested.
            bool liberaPecas = LiberarVendaPecas(request, vlrDescontos, ref itensParaSolicitarAprovacao, analisaDesconto);
            bool liberaServicos = LiberarVendaServicos(request, vlrDescontos, ref itensParaSolicitarAprovacao);
            if (!liberaPecas || !liberaServicos)
            {
                // The shared list is split by function code, so each approval request carries only
                // its own kind of item.
                List<ItemParaAprovacaoModel> itensParaSolicitarAprovacaoPecas = itensParaSolicitarAprovacao.Where(x => x.Funcao == (int)DTO.Enums.Funcao.NEGOCIAR_ITEM).ToList();
                List<ItemParaAprovacaoModel> itensParaSolicitarAprovacaoServicos = itensParaSolicitarAprovacao.Where(x => x.Funcao == (int)DTO.Enums.Funcao.NEGOCIAR_SERVICO).ToList();
                if (!liberaServicos)
                {
                    SolicitarAprovacao(itensParaSolicitarAprovacaoServicos, (int)DTO.Enums.Funcao.NEGOCIAR_SERVICO, request.UsuarioAprovador);
                }
                if (!liberaPecas)
                {
                    SolicitarAprovacao(itensParaSolicitarAprovacaoPecas, (int)DTO.Enums.Funcao.NEGOCIAR_ITEM, request.UsuarioAprovador);
                }
            }
            if (liberaPecas && liberaServicos)
            {
                GravarItens(request, null);
            }
        }

        private void SolicitarAprovacao(List<ItemParaAprovacaoModel> itens, int funcao, int? usuarioAprovador)
        {
            // An empty list sends no request.
            if (itens.Any()) gerAprovacaoModulo.SolicitaAprovacaoParaItens(itens, funcao, usuarioAprovador);
        }
    }
}
