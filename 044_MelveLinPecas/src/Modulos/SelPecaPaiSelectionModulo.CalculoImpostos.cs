/*
 * Works out per-unit tax figures for a parts item and reads or updates the rows of a
 * parts-selection simulation. CalculaValorDeImpostosOtimizado is the entry point, and it branches
 * on parametros.UsaRentabilidadeReal. In the real branch it loads the item's fiscal data and
 * resolves a taxation code and a CFOP. It then computes ICMS, IPI, retained ICMS and a combined
 * PIS/COFINS figure in a fixed order, because retained ICMS consumes the ICMS and IPI results. In
 * the other branch it builds one global value from minimum-price percentages and returns empty tax
 * models. Queries run through DbContext (optionally inside the caller's DbTransaction) or through
 * the Conexao singleton, which is never given the transaction.
 */
using MelveLin.DTO.Models.Atendimentos;
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System.Data.Common;
using System.Data.SqlTypes;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Pecas;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Every figure here is per unit. valorDesconto is subtracted from valorUnitario first,
        /// e.g. 100 - 10 = 90, and that 90 feeds ICMS and PIS/COFINS. quantidade is used only by
        /// the retained-ICMS step. indTot travels into each CalculaImposto call, and when it is 0
        /// it also switches the item to its gratuity taxation code.
        /// </summary>
        public PecItemImpostosModel CalculaValorDeImpostosOtimizado(
            IdentificadorBaseAtendimentoModel configuracaoOrigem, double valorUnitario, double valorDesconto, double quantidade
            , double valorFrete, int codigoItemEstoque, long? contato, ParametrosParaCalculoDeImpostosModel parametros
            , ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda, ParametrosClienteParaCodigoTributacaoModel parametrosCliente
            , DbTransaction? dbTransaction = null, bool? alterouQuantidade = false, int indTot = 1)
        {
            // TestaOrigem resolves the origin handler from configuracaoOrigem. The department it
            // yields is used only by the minimum-price branch.
            var selPecaPaiOrigemModulo = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem);

            var departamentoOrigem = selPecaPaiOrigemModulo.DepartamentoOrigem(contato);

            var valorUnitarioAposOsDesconto = valorUnitario - valorDesconto;

            var impostosRetorno = new PecItemImpostosModel();

            // The PIS/COFINS base and rates are loaded before branching because both branches read
            // the rates. Null figures become 0 on the next lines, so a missing setup yields zero
            // PIS/COFINS rather than an exception.
            var dadosPisCofins = CalculaBaseAliquotaPisCofins(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, codigoItemEstoque, parametros.UsaRentabilidadeReal);

            double basePis = dadosPisCofins.BasePis ?? 0;
            double baseCofins = dadosPisCofins.BaseCofins ?? 0;
            double aliquotaPis = dadosPisCofins.AliquotaPis ?? 0;
            double aliquotaCofins = dadosPisCofins.AliquotaCofins ?? 0;

            if (parametros.UsaRentabilidadeReal)
            {
                // The item row may be absent, so every read of parametrosItemCalculo below uses
                // null-propagation. Without a row the NCM is null and the output taxation code is
                // 0.
                ParametrosItemParaCalculoDeImpostosModel parametrosItemCalculo = ObtemPaParametrosItemParaCalculoDeImpostos(configuracaoOrigem.Empresa, codigoItemEstoque, dbTransaction);
                long? ncm = parametrosItemCalculo?.Ncm;
                int codigoTributacaoSaida = parametrosItemCalculo?.CodigoTributacaoSaida ?? 0;

                // With indTot 0 the gratuity code wins only when it is set and not negative. For
                // example, null becomes -1 through GetValueOrDefault(-1) and keeps
                // CodigoTributacaoSaida, while 5 becomes the code used.
                if (indTot == 0 && parametrosItemCalculo != null)
                    codigoTributacaoSaida = parametrosItemCalculo.CodigoTributSaidaGratuidade.GetValueOrDefault(-1) < 0 ? parametrosItemCalculo.CodigoTributacaoSaida : parametrosItemCalculo.CodigoTributSaidaGratuidade.GetValueOrDefault();

                // The IPI and retained-ICMS bases can use the public price. When the item has no
                // public price, the gross unit price stands in.
                double precoPublico = parametrosItemCalculo?.PrecoPublicoAtual ?? valorUnitario;

                // The NCM goes in as text, and an empty string when the item has none.
                int codigoTributacao = GerRetornaCodigoFiscalDeOperacao.AchaCodigoTributacao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda,
                                            parametros.CodigoCliente, codigoTributacaoSaida, parametros.TipoTransacao, parametros.IndicadorDePresenca,
                                            ncm != null ? ncm.Value.ToString() : "", parametrosRevenda, parametrosCliente);

                // These parameters are read for the code found here, before any override. ICMS and
                // retained ICMS therefore keep using them even if codigoTributacao is replaced
                // just below.
                ParametrosTributacaoModel parametrosTributacao = GetParametrosTributacao(configuracaoOrigem.Empresa, codigoTributacao);

                // The reduced-rate code replaces the resolved one only when it is positive and the
                // resolved code's Substituicao flag is 'N'.
                if (parametros.CodigoTributacaoTarifaReduzida > 0 && parametrosTributacao.Substituicao == 'N')
                {
                    codigoTributacao = parametros.CodigoTributacaoTarifaReduzida;
                }

                // The CFOP is derived from the item's output code (codigoTributacaoSaida), not
                // from the resolved codigoTributacao. The "P" literal is passed to it unchanged.
                int mcfop = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, parametros.UfRevenda,
                                parametros.TipoTransacao, parametros.CodigoCliente, codigoTributacaoSaida, "P", "", ncm, parametros.IndicadorDePresenca,
                                parametrosRevenda, parametrosCliente);

                // ICMS is computed on the discounted unit value. The rate argument is non-null
                // only for transaction type "P27" with a contact, where it comes from the
                // counter-service record; otherwise it is null.
                impostosRetorno.Icms = CalculaIcmsReal(configuracaoOrigem, valorUnitarioAposOsDesconto, codigoTributacao, mcfop,
                                        parametros.RevendaConsideraIcmsRent, parametrosTributacao, RetornaAliquotaICMS(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.Usuario,
                                        contato, codigoItemEstoque, parametros.TipoTransacao));

                // The criterion is kept on the result and also chooses which price forms the IPI
                // base in the next call.
                impostosRetorno.criterioBaseIPI = DefineCriterioParaBaseDeCalculoDoIpi(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, parametros.TipoTransacao);

                // The base comes from CalculaValorBaseDoIpiComFrete, so freight is always
                // included. 100d sits in the argument position that receives basePis and
                // baseCofins in the PIS/COFINS calls. The flag comes from TransacaoIncluiIpi,
                // which is told whether the quantity was changed.
                impostosRetorno.Ipi = CalculaImposto(TransacaoIncluiIpi(new TransacaoIncluiIpiModel()
                {
                    Empresa = configuracaoOrigem.Empresa,
                    Revenda = configuracaoOrigem.Revenda,
                    TipoTransacao = parametros.TipoTransacao,
                    CodigoItemEstoque = codigoItemEstoque,
                    CodigoCliente = parametros.CodigoCliente,
                    CodigoTributacao = codigoTributacao,
                    BotaoQuantidade = alterouQuantidade.GetValueOrDefault(false)
                }, dbTransaction), CalculaValorBaseDoIpiComFrete(impostosRetorno.criterioBaseIPI, valorUnitarioAposOsDesconto, precoPublico, valorUnitario, valorFrete), 100d,
                                                         RetornaAliquotaIPI(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.Usuario, contato, codigoItemEstoque,
                                                                            parametros.TipoTransacao, dbTransaction), indTot);

                // This must stay after the ICMS and IPI steps: it takes impostosRetorno.Icms and
                // impostosRetorno.Ipi.Valor as inputs. The public price is converted to decimal
                // here and back to double inside.
                impostosRetorno.IcmsRetido = CalculaIcmsRetido(configuracaoOrigem, codigoItemEstoque, parametros, (decimal)precoPublico,
                    valorUnitario, valorDesconto, valorFrete, codigoTributacao, mcfop, impostosRetorno.Icms, parametrosTributacao, parametrosCliente,
                    parametrosRevenda, ncm, quantidade, impostosRetorno.Ipi.Valor, contato, dbTransaction);

                // When ExcluiIcmsBasePisCofins is set, the ICMS value is removed from the amount
                // before applying the rates. For example, 90 with ICMS 16.2 gives 73.8. COFINS
                // below follows the same rule.
                ModeloDeImposto pisCalculado = parametros.ExcluiIcmsBasePisCofins ? CalculaImposto(parametros.CalculaPisCofins, valorUnitarioAposOsDesconto - (double)impostosRetorno.Icms.Valor, basePis, aliquotaPis, indTot) :
                           CalculaImposto(parametros.CalculaPisCofins, valorUnitarioAposOsDesconto, basePis, aliquotaPis, indTot);

                ModeloDeImposto cofinsCalculado = parametros.ExcluiIcmsBasePisCofins ? CalculaImposto(parametros.CalculaPisCofins, valorUnitarioAposOsDesconto - (double)impostosRetorno.Icms.Valor, baseCofins, aliquotaCofins, indTot) :
                           CalculaImposto(parametros.CalculaPisCofins, valorUnitarioAposOsDesconto, baseCofins, aliquotaCofins, indTot);

                // PIS and COFINS are merged into one model. Its value and rate are the truncated
                // sums of the two.
                impostosRetorno.PisCofins = new ModeloDeImposto();
                impostosRetorno.PisCofins.Valor = (pisCalculado.Valor + cofinsCalculado.Valor).Trunca(4);
                impostosRetorno.PisCofins.Aliquota = (pisCalculado.Aliquota + cofinsCalculado.Aliquota).Trunca(4);
                // The base is back-calculated from the merged value and rate. For example, value
                // 8.3 at rate 9.25 gives 8.3 * 100 / 9.25 = 89.7297 after Trunca(4). A rate at or
                // below 0.001 gives base 0 and avoids dividing by zero.
                impostosRetorno.PisCofins.Base = impostosRetorno.PisCofins.Aliquota > 0.001 ? ((impostosRetorno.PisCofins.Valor * 100D) / impostosRetorno.PisCofins.Aliquota).Trunca(4) : 0;
                string calculaIcmsComoDesonerado = ClienteCalculaIcmsComoDesonerado(parametros.CodigoCliente, dbTransaction);

                // Only an exact "S" (ordinal, case-sensitive) copies the ICMS value into
                // ValorIcmsComoDesconto. Null, blank or any other value leaves it unset.
                if (!string.IsNullOrWhiteSpace(calculaIcmsComoDesonerado)
                    && calculaIcmsComoDesonerado.Equals("S", System.StringComparison.Ordinal))
                {
                    impostosRetorno.ValorIcmsComoDesconto = impostosRetorno.Icms.Valor;
                }
            }
            else
            {
                var pecItemRevendaModulo = new PecItemRevendaModulo();
                // The discount-group data for the item in this department drives the minimum-price
                // percentages read next.
                PecItemRevendaDadosGrupoDesconto dadosGrupoDesconto = pecItemRevendaModulo.ObtemDadosGrupoDesconto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, codigoItemEstoque, departamentoOrigem, true);
                SelPecaPaiPrecoMinimoPctModel pctsPrecoMinimo = ObtemPercentuaisPrecoMinimo(configuracaoOrigem, dadosGrupoDesconto, parametros.CodigoCliente, departamentoOrigem);

                // PIS and COFINS rates are taken out of the total tax percentage. For example, 20
                // - 1.65 - 7.6 = 10.75. Applied to 90, that gives 9.675.
                var icmsNaoRecuperavel = pctsPrecoMinimo.PercentualImpostos - aliquotaPis - aliquotaCofins;

                // A zero or negative remainder adds nothing, so a negative share never lowers the
                // global value.
                if (icmsNaoRecuperavel > 0)
                {
                    impostosRetorno.ValorImpostoGlobal = (icmsNaoRecuperavel * valorUnitarioAposOsDesconto / 100d).Trunca(4);
                }

                // Expense and margin percentages are added whatever the tax remainder was. Each
                // part is truncated separately before being summed.
                impostosRetorno.ValorImpostoGlobal += (pctsPrecoMinimo.PercentualDespesas * valorUnitarioAposOsDesconto / 100d).Trunca(4);
                impostosRetorno.ValorImpostoGlobal += (pctsPrecoMinimo.PercentualMargem * valorUnitarioAposOsDesconto / 100d).Trunca(4);
                // Empty models are assigned so that callers reading Icms, IcmsRetido, Ipi or
                // PisCofins find objects rather than null in this branch.
                impostosRetorno.Icms = new ModeloDeImposto();
                impostosRetorno.IcmsRetido = new ModeloDeImposto();
                impostosRetorno.Ipi = new ModeloDeImposto();
                impostosRetorno.PisCofins = new ModeloDeImposto();
            }

            return impostosRetorno;
        }

        /// <summary>
        /// For transaction type "P27" with a contact, the rate comes from the counter-service
        /// record. Every other case uses the item's own IPI rate. Both paths pass the caller's
        /// transaction on.
        /// </summary>
        private double RetornaAliquotaIPI(int empresa, int revenda, int usuario, long? contato, int itemEstoque, string tipoTransacao, DbTransaction dbTransaction = null)
        {
            if (tipoTransacao == "P27"
                        && contato.HasValue)
            {
                PecPecaBalcaoModulo? pecPecaBalcaoModulo = new PecPecaBalcaoModulo(this.DbContext);
                return pecPecaBalcaoModulo.ObtemAliquotaIpiAtendimento(empresa, revenda, usuario, contato.Value, itemEstoque, dbTransaction);
            }

            return CalculaAliquotaIpiReal(empresa, itemEstoque, dbTransaction);
        }

        /// <summary>
        /// Returns null outside the "P27"-with-contact case. CalculaIcmsReal receives that null as
        /// "no override".
        /// </summary>
        private double? RetornaAliquotaICMS(int empresa, int revenda, int usuario, long? contato, int itemEstoque, string tipoTransacao)
        {
            if (tipoTransacao == "P27"
                            && contato.HasValue)
            {
                return new PecPecaBalcaoModulo(null).ObtemAliquotaIcmsAtendimento(empresa, revenda, usuario, contato.Value, itemEstoque);
            }

            return null;
        }

        /// <summary>
        /// Chooses the IPI base by criterion and adds freight. Criterion 1 uses the discounted
        /// value, 2 the public price, and any other value the gross unit price. For example,
        /// criterion 2 with public price 120 and freight 5 gives 125.
        /// </summary>
        private double CalculaValorBaseDoIpiComFrete(int criterioBaseIPI, double valorDeVenda, double precoPublico, double valorUnitario, double freteUnitario)
        {
            switch (criterioBaseIPI)
            {
                case 1:

                    return valorDeVenda + freteUnitario;

                case 2:

                    return precoPublico + freteUnitario;

                default:
                    return valorUnitario + freteUnitario;
            }
        }

        /// <summary>
        /// Same choice as CalculaValorBaseDoIpiComFrete, but without adding freight.
        /// </summary>
        private double CalculaValorBaseDoIpiSemFrete(int criterioBaseIPI, double valorDeVenda, double precoPublico, double valorUnitario)
        {
            switch (criterioBaseIPI)
            {
                case 1:

                    return valorDeVenda;

                case 2:

                    return precoPublico;

                default:
                    return valorUnitario;
            }
        }

        private ParametrosItemParaCalculoDeImpostosModel ObtemPaParametrosItemParaCalculoDeImpostos(int empresa, int codigoItemEstoque, DbTransaction? dbTransaction = null)
        {
            // The column aliases must match the property names of
            // ParametrosItemParaCalculoDeImpostosModel for the mapping. The row is keyed by
            // company and stock item only; the branch plays no part.
            string sql = $@"SELECT POSICAO_FISCAL Ncm, CODIGO_TRIBUTACAO_S CodigoTributacaoSaida, CODIGO_TRIBUTACAO_BONIF CodigoTributSaidaGratuidade, PRECO_PUBLICO_ATUAL PrecoPublicoAtual, ITEM_DE_FABRICA ItemDeFabrica
                                FROM PEC_ITEM_ESTOQUE
                                WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE = {codigoItemEstoque} ";

            return DbContext.Obter<ParametrosItemParaCalculoDeImpostosModel>(sql, dbTransaction: dbTransaction);
        }

        private string ClienteCalculaIcmsComoDesonerado(int codigoCliente, DbTransaction? dbTransaction = null)
        {

            // Reads the customer's ICMS-as-discount flag as text. The caller only acts on the
            // exact value "S".
            var query = @"select icms_como_desconto
                    from fat_cliente
                    where cliente = :cliente";

            return DbContext.Obter<string>(query, new { cliente = codigoCliente }, dbTransaction);
        }

        /// <summary>
        /// Returns a zeroed model unless the substitution rules apply. When they apply, it collects
        /// the base, margin, normal-ICMS value, FCP-ST rate and destination-state conditions.
        /// CalculaValorIcmsRetido then scales everything by quantity and computes the result.
        /// </summary>
        private ModeloDeImposto CalculaIcmsRetido(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int codigoItemEstoque,
            ParametrosParaCalculoDeImpostosModel parametros,
            decimal precoPublico,
            double precoUnitario,
            double desconto,
            double frete,
            int codigoTributacao,
            int mcfop,
            ModeloDeImposto icms,
            ParametrosTributacaoModel parametrosTributacao,
            ParametrosClienteParaCodigoTributacaoModel parametrosCliente,
            ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda,
            long? ncm, double quantidade, double valorIpi, long? contato,
            DbTransaction? dbTransaction = null)
        {
            double aliqFCPST = 0;
            // This zeroed model is what every early return and every non-applicable case hands
            // back.
            var retorno = new ModeloDeImposto
            {
                Aliquota = 0,
                Base = 0,
                Valor = 0
            };

            // 'N' turns retained ICMS off. Otherwise CalculaStPeca must also accept the item for
            // its substitution category.
            if (parametros.BaseCalculoIcmsRetido != 'N'
                  && CalculaStPeca(configuracaoOrigem.Empresa, codigoItemEstoque, parametros.CategoriaPecaSubstituicaoTributaria, dbTransaction))
            {
                var codigoFiscal = FuncoesGerais.BuscaValoresCodFiscalOperacao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, mcfop);

                // Without fiscal-operation data for this CFOP there is nothing to compute, so zero
                // is returned.
                if (codigoFiscal == null)
                    return retorno;

                // If all three "add retained ICMS to the invoice" flags are missing or 'N', the
                // CFOP adds no retained ICMS and zero is returned.
                if ((codigoFiscal.SomaIcmsRetidoNota ?? 'N') == 'N'
                        && (codigoFiscal.SomaIcmsRetidoNotaDe ?? 'N') == 'N'
                        && (codigoFiscal.SomaIcmsRetidoNotaPf ?? 'N') == 'N')
                    return retorno;

                // The margin is non-zero only when the taxation code is flagged for substitution
                // ('S'). Under criterion 'V' it comes from the item-per-branch row; otherwise it
                // comes from the item's category.
                var margemLucro = GetParametroMargemLucro(parametrosTributacao.Substituicao == 'S', parametros.BaseCalculoIcmsRetido, configuracaoOrigem, codigoItemEstoque);

                // Criterion 'B' uses the stored average base per accounting unit. 'P' uses the
                // public price minus the discount. 'V' uses the sale price minus the discount. Any
                // other letter leaves Base at 0.
                if (parametros.BaseCalculoIcmsRetido == 'B')
                {
                    retorno.Base = CalculaBaseIcmsRetido(configuracaoOrigem, codigoItemEstoque);
                }
                else if (parametros.BaseCalculoIcmsRetido == 'P')
                {
                    retorno.Base = (double)precoPublico - desconto;
                }
                else if (parametros.BaseCalculoIcmsRetido == 'V')
                {
                    var parametrosItemCalculo = ObtemPaParametrosItemParaCalculoDeImpostos(configuracaoOrigem.Empresa, codigoItemEstoque, dbTransaction);
                    retorno.Base = precoUnitario - desconto;
                    // Under 'V' the margin is looked up again by NCM, then by CFOP. The value
                    // found above is the fallback when neither lookup yields a positive figure.
                    margemLucro = BuscaPercMargemLucroSimu(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, parametrosCliente.CategoriaCliente ?? 0,
                                        codigoTributacao, parametros.TipoTransacao, parametrosCliente.EnderecoEntrega, ncm != null ? ncm.Value.ToString() : "",
                                        margemLucro, parametrosItemCalculo?.ItemDeFabrica, dbTransaction);
                }
                double valTotalIcmsNormal;
                // The CFOP's CalcularIcmsStBruto flag 'S' makes the substitution value use the
                // gross price; otherwise the discount is taken off.
                var normalIcmsNormalST = (codigoFiscal.CalcularIcmsStBruto ?? 'N') == 'S' ? precoUnitario : precoUnitario - desconto;
                // PctBaseIcmsRetido overrides BaseIcm only when it is positive. For example, a net
                // 90 with BaseIcm 70 and no override gives 90 * 70 / 100 = 63.
                double valorTotalIcmsST = normalIcmsNormalST * (parametrosTributacao.PctBaseIcmsRetido.GetValueOrDefault() > 0
                                                ? parametrosTributacao.PctBaseIcmsRetido.Value : parametrosTributacao.BaseIcm) / 100.0;
                // The normal-ICMS value always uses the net price and BaseIcm.
                valTotalIcmsNormal = (precoUnitario - desconto) * (parametrosTributacao.BaseIcm) / 100.0;

                // The substitution type is re-read for the final codigoTributacao, which may be
                // the reduced-rate code. parametrosTributacao still belongs to the code resolved
                // before that override.
                var tipoIcmsTributacao = new GerCodigoTributacaoModulo().RetornaSubstituicao(configuracaoOrigem.Empresa, codigoTributacao);

                var dadosCliente = new DadosClienteAtendimentoBalcao();

                if (contato.HasValue)
                {
                    // Customer data is fetched only when there is a contact. Otherwise the default
                    // object leaves EhOrgaoPublico null, which becomes 'N' below.
                    dadosCliente = AtendimentoBalcaoModulo.BuscaDadosCliente(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato.Value);
                }
                else
                {
                    // A missing contact becomes 0 so that ValidaConsumidorFinal always gets a
                    // number.
                    contato = 0;
                }

                bool regrasDelDifal = parametrosCliente.IcmsStPelaDifal;
                // The name notwithstanding, this is true when the margin is zero, within 0.001.
                var percentualMargem = Math.Abs(margemLucro - 0d) < 0.001;
                // Any presence indicator other than 1 counts here.
                var consumidorFinal = parametros.IndicadorDePresenca != 1;
                var isConsumidorFinal = ValidaConsumidorFinal(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato.GetValueOrDefault(),
                                            transaction: dbTransaction) == 'S';
                var st = tipoIcmsTributacao == 'S';
                var isDestino = new FuncoesGerais().ClienteAptoParaDifal(parametros.CodigoCliente);
                string enderecoEntrega = "";

                // The delivery state is passed on as the customer's state only when all six
                // conditions hold. Otherwise an empty string goes to CalculaValorIcmsRetido.
                if (regrasDelDifal & percentualMargem & consumidorFinal & isConsumidorFinal & st & isDestino)
                {
                    enderecoEntrega = parametrosCliente.EnderecoEntrega;
                }

                // This flag is read from the delivery state regardless of the six conditions
                // above.
                var compoeICMSST_DIFAL = CNPUtils.RetornaFCPCompoeICMSSTDIFAL(parametrosCliente.EnderecoEntrega);

                aliqFCPST = FuncoesGerais.RetornaAliquotaFCPST(configuracaoOrigem.Empresa,
                                                configuracaoOrigem.Revenda,
                                                mcfop,
                                                parametros.CodigoCliente);

                var somaICMSSTBasePCC = FuncoesGerais.SomaICMSSTBasePCC(configuracaoOrigem.Empresa,
                                                configuracaoOrigem.Revenda);

                // The returned model replaces retorno entirely. retorno.Base and the other figures
                // are still per unit at this point; the callee multiplies them by quantidade. The
                // utilizaSuframaNordeste argument is always false here.
                retorno = CalculaValorIcmsRetido(
                                            parametros.BaseCalculoIcmsRetido,
                                            quantidade,
                                            valorIpi,
                                            frete,
                                            margemLucro,
                                            retorno.Base,
                                            valorTotalIcmsST,
                                            codigoFiscal.AliquotaIcms,
                                            codigoFiscal.IcmsRetido,
                                            parametrosRevenda.IcmsInterestadual,
                                            parametros.UfRevenda,
                                            parametros.PossuiInscricaoSuframa,
                                            valTotalIcmsNormal,
                                            parametrosCliente.CargaTributariaMedia,
                                            false,
                                            parametrosCliente.IncluiIpiNaBaseDoIcms,
                                            parametrosTributacao.PctBaseIcmsRetido,
                                            enderecoEntrega,
                                            codigoFiscal.PctFecop,
                                            ehOrgaoPublico: dadosCliente.EhOrgaoPublico ?? 'N',
                                            somaICMSSTBasePCC,
                                            fcpCompoeDifal: compoeICMSST_DIFAL,
                                            aliqFCPST);
            }

            return retorno;
        }

        /// <summary>
        /// Lists the item numbers above zero in the simulation identified by company, branch,
        /// origin and order number.
        /// </summary>
        public List<PecListItens> ListaItensDaSimulacao(IdentificadorBaseAtendimentoModel dadosOperacao, int numeroDeOrdem)
        {
            var query = $@"SELECT ITEM Item FROM PEC_PECA_SELECAO WHERE EMPRESA = {dadosOperacao.Empresa} AND REVENDA = {dadosOperacao.Revenda} AND ORIGEM = {dadosOperacao.CodigoOrigem} AND ORDEM = {numeroDeOrdem} AND ITEM > 0";
            return Conexao.GetInstance().ObterLista<PecListItens>(query, true);
        }

        public bool AtualizaContatoNaSimulacao(IdentificadorBaseAtendimentoModel dadosOperacao, int numeroDeOrdem, long contato)
        {
            // Sets the contact and rewrites ORIGEM to the fixed value 32 on every matching row. A
            // later call with the previous origin code no longer finds them. Returns true when at
            // least one row changed.
            var query = $@"UPDATE PEC_PECA_SELECAO SET CONTATO = {contato}, ORIGEM = {32} WHERE EMPRESA = {dadosOperacao.Empresa} AND REVENDA = {dadosOperacao.Revenda} AND ORIGEM = {dadosOperacao.CodigoOrigem} AND ORDEM = {numeroDeOrdem} ";
            return Conexao.GetInstance().ManipulasiData(query) > 0;
        }

        /// <summary>
        /// Takes per-unit figures and turns them into totals before calling
        /// CNPUtils.CalculaValorICMSRetido. The returned rate is the input aliqICMSRetido, not one
        /// computed by CNPUtils.
        /// </summary>
        public ModeloDeImposto CalculaValorIcmsRetido(char baseCalculoIcmsRetido, double quantidade, double valorIpi, double valorFrete, double pctMargemLucro, double baseIcms, double valorMercadoriaCalcIcmsRetido,
                                                       double aliquotaIcms, decimal aliqICMSRetido, double? icmsInterestadual, string ufRevenda, bool possuiInscricaoSuframa, double valorTotalIcmsNormal, double? cargaTributariaMedia, bool utilizaSuframaNordeste,
                                                       char? incluiIpiNaBaseDoIcms, double? pctBaseIcmsRetido, string ufCliente, decimal? pctFecop, char ehOrgaoPublico = 'N', bool somaICMSSTBasePCC = false,
                                                       char fcpCompoeDifal = 'N', double aliqFCPST = 0)
        {
            // IPI, base, merchandise value, interstate ICMS and normal ICMS are all multiplied by
            // quantidade. For example, a base of 90 with quantity 3 becomes 270. A null interstate
            // ICMS stays null and is passed as 0.
            valorIpi *= quantidade;
            baseIcms *= quantidade;
            valorMercadoriaCalcIcmsRetido *= quantidade;
            ValoresIcmsRetidoModel valores;
            icmsInterestadual = icmsInterestadual * quantidade;
            valorTotalIcmsNormal = valorTotalIcmsNormal * quantidade;

            // Nullable inputs collapse to defaults: load 0, IPI-in-base flag "N", base percentage
            // 0, FECOP 0. The SUFRAMA flag goes in as "sim" or an empty string.
            valores = MelveLin.Utils.CNPComponentes.CNPUtils.CalculaValorICMSRetido(
                            baseCalculoIcmsRetido, valorIpi, pctMargemLucro,
                            baseIcms, valorMercadoriaCalcIcmsRetido, aliquotaIcms,
                            (double)aliqICMSRetido, icmsInterestadual.GetValueOrDefault(), ufRevenda, possuiInscricaoSuframa ? "sim" : "",
                            valorTotalIcmsNormal, cargaTributariaMedia.GetValueOrDefault(), utilizaSuframaNordeste,
                            incluiIpiNaBaseDoIcms.GetValueOrDefault('N').ToString(), pctBaseIcmsRetido.GetValueOrDefault(), ufCliente, (double)pctFecop.GetValueOrDefault(), ehOrgaoPublico, somaICMSSTBasePCC, fcpCompoeDifal, aliqFCPST);

            // The serialized result is logged at Debug level without awaiting. The calculation's
            // result does not depend on the log write.
            _ = SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "CNPUtils.CalculaValorICMSRetido: " + JsonConvert.SerializeObject(valores),
                Processo = EnumListaProcessos.Pecas,
                Operacao = (int)(EnumListaOperacoes.DesmembraSimulacao),
            }, EnumListaSeveridades.Debug);

            return new ModeloDeImposto
            {
                Aliquota = (double)aliqICMSRetido,
                Base = valores.BaseFIcmsRetido,
                Valor = valores.ValorIcmsRetido
            };
        }

        /// <summary>
        /// Returns the first positive margin found, in this order. With an NCM: the parallel NCM
        /// margin (only for non-original items), then the NCM margin. Without one: the CFOP
        /// reference margin, and finally the pctMargemLucro passed in.
        /// </summary>
        private double BuscaPercMargemLucroSimu(int empresa, int revenda, int categoriaCliente, int codigoTributacao, string tipoTransacao, string enderecoEntrega, string ncm,
                                       double pctMargemLucro, char? itemOriginal = 'S', DbTransaction? dbTransaction = null)
        {
            double? pctMargemLucroCfop;

            if (!string.IsNullOrEmpty(ncm))
            {
                var sql = @"SELECT PCT_MARGEM_LUCRO_NCM PctMargemLucroNcm, PCT_MARGEM_LUCRO_NCM_PARALELO PctMargemLucroNcmParalelo
                                FROM FAT_REF_NCM_COD_TRIB
                                WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CATEGORIA = :categoriaCliente
                            AND COD_TRIBUTACAO_ORI = :codigoTributacao AND TIPO_TRANSACAO = :tipoTransacao 
                            AND UF = :enderecoEntrega AND TO_NUMBER(:ncm) BETWEEN NCM_INICIAL AND NCM_FINAL ";

                FatAuxRefNCMModel refencia = DbContext.Obter<FatAuxRefNCMModel>(sql, new
                {
                    empresa,
                    revenda,
                    categoriaCliente,
                    codigoTributacao,
                    tipoTransacao,
                    enderecoEntrega,
                    ncm
                }, dbTransaction);

                // The cast makes a null itemOriginal unequal to 'S'. A missing factory-item flag
                // is therefore treated as a non-original item and tries the parallel margin first.
                if ((int?)itemOriginal != 'S')
                {
                    if (refencia != null
                        && refencia.PctMargemLucroNcmParalelo > 0)
                        return refencia.PctMargemLucroNcmParalelo.Value;
                }

                if (refencia != null
                        && refencia.PctMargemLucroNcm > 0)
                    return refencia.PctMargemLucroNcm.Value;
            }

            // This CFOP-level lookup also runs when an NCM was given but its reference row was
            // missing or had no positive margin.
            pctMargemLucroCfop = DbContext.ObterScalar<double?>("SELECT PCT_MARGEM_LUCRO_CFOP FROM FAT_REF_CODIGO_FISCAL\n                                                WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CATEGORIA = :categoriaCliente \n                                                AND CODIGO_TRIBUTACAO_ORI = :codigoTributacao AND TIPO_TRANSACAO = :tipoTransacao\n                                                AND UF = :enderecoEntrega ", new
                                                {
                                                    empresa,
                                                    revenda,
                                                    categoriaCliente,
                                                    codigoTributacao,
                                                    tipoTransacao,
                                                    enderecoEntrega
                                                }, dbTransaction);
            if (pctMargemLucroCfop.HasValue && pctMargemLucroCfop.Value > 0)
                return pctMargemLucroCfop.Value;

            return pctMargemLucro;
        }

        private double CalculaBaseIcmsRetido(IdentificadorBaseAtendimentoModel configuracaoOrigem, int codigoItemEstoque)
        {
            // Divides the branch's stored retained-ICMS base by the accounting quantity to get a
            // per-unit figure. When the quantity is zero or negative, the query returns 0 rather
            // than dividing.
            string query = $@"SELECT CASE WHEN QTD_CONTABIL > 0 THEN (BASE_ICMS_RETIDO / QTD_CONTABIL) ELSE 0 END FROM PEC_ITEM_REVENDA 
                            WHERE EMPRESA = {configuracaoOrigem.Empresa} AND REVENDA = {configuracaoOrigem.Revenda} AND ITEM_ESTOQUE = {codigoItemEstoque} ";

            // Adding 0.005 before truncating to two places makes the cut behave like rounding to
            // the nearest cent. For example, 12.3456 becomes 12.35 and 12.344 becomes 12.34.
            return (Conexao.GetInstance().GetScalar<double>(query, null) + 0.005).Trunca(2);
        }


        /// <summary>
        /// Returns 0 for codes not under substitution without querying. Criterion 'V' reads the
        /// item-per-branch margin; every other criterion reads the margin of the item's category.
        /// </summary>
        private double GetParametroMargemLucro(bool substituicaoTributaria, char baseCalculoIcmsRetido, IdentificadorBaseAtendimentoModel configuracaoOrigem, int codigoItemEstoque)
        {
            if (substituicaoTributaria)
            {
                string query = baseCalculoIcmsRetido == 'V' ?
                                  $@"SELECT PCT_MARGEM_LUCRO FROM PEC_ITEM_REVENDA WHERE EMPRESA = {configuracaoOrigem.Empresa} AND REVENDA = {configuracaoOrigem.Revenda} AND ITEM_ESTOQUE = {codigoItemEstoque} " :
                                  $@"SELECT PC.PCT_MARGEM_LUCRO FROM PEC_ITEM_ESTOQUE PIE INNER JOIN PEC_CATEGORIA PC ON PC.EMPRESA = PIE.EMPRESA AND PC.CATEGORIA = PIE.CATEGORIA 
                        WHERE PIE.EMPRESA = {configuracaoOrigem.Empresa} AND PIE.ITEM_ESTOQUE = {codigoItemEstoque} ";
                // A null margin, such as from a missing row, becomes 0.
                return Conexao.GetInstance().GetScalar<double?>(query, typeof(double)).GetValueOrDefault();
            }
            return 0;
        }

        private ParametrosTributacaoModel GetParametrosTributacao(int empresa, int codigoTributacao)
        {
            // The aliases must match ParametrosTributacaoModel's properties. Substituicao is read
            // as a single character by the callers, which compare it with 'N' and 'S'.
            string query = $@"SELECT 
				            OPERACAO_FISCAL OperacaoFiscal,
				            BASE_ICM BaseIcm,
                            PCT_BASE_ICMS_RETIDO PctBaseIcmsRetido,
				            SUBSTITUICAO Substituicao
			            FROM GER_CODIGO_TRIBUTACAO 
			            WHERE 
				            EMPRESA = {empresa}
				            AND CODIGO_TRIBUTACAO = {codigoTributacao} ";

            return Conexao.GetInstance().Obter<ParametrosTributacaoModel>(query);
        }
    }
}
