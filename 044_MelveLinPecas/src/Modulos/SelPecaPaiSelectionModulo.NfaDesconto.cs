/*
 * Computes the per-item tax split returned by CalculaImpostoNFAAjuste and holds the discount and
 * price-permission helpers used when an item is placed in a selection. The tax path loads the
 * fiscal operation rates, throwing when they are absent, and then reads the tax code. It applies
 * base reduction, sets the exempt or other amount per operation code, moves ICMS into the "outros"
 * fields for substitution entries, derives retained ICMS from the profit margin and optionally
 * adds PIS and COFINS. The discount helpers act on a SelPecaPaiInsereNaSelecaoModel passed by ref,
 * updating Desconto, Quantidade and detalhesDesconto through CalculaDesconto and
 * CalculaDetalhesDesconto. ValorUnitarioInicial, captured by
 * PreparaVerificacaoDescontoMaximoPermitidoItem, is the reference price for the comparisons and
 * for the fallback total when a discount is rejected.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Pecas.Model;
using Dapper;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// The steps run in a fixed order because later ones overwrite or consume earlier results:
        /// reduction first, then the operation-code overrides of Isento and Outros, then the
        /// transfer into the "outros" ICMS fields, whose value the retained-ICMS step subtracts.
        /// </summary>
        public static ImpostosNfaAjusteModel CalculaImpostoNFAAjuste(ImpostosNfaAjusteParameters parametros, IDbTransaction dbTransaction = null)
        {
            bool pICMSRetidoPorSubstituicao = false;
            decimal bICMRetidoICMNormal; 
            char operFiscal;
            
            // Every amount starts at zero, so any branch not taken leaves its field as zero in the
            // returned model.
            double vlOutros = 0;
            double vlIsento = 0;
            double pBaseICMS = 0;
            double pValorICMS = 0;
            double? pAliquotaICMS = 0;
            double novaBaseIcmsOutros = 0;
            double? novaAliquotaIcmsOutros = 0;
            double novoValorIcmsOutros = 0;
            double novaBaseIcmsRetido = 0;
            double novoValorIcmsRetido = 0;
            double novaBasePis = 0;
            double novoValorPis = 0;
            double novaBaseCofins = 0;
            double novoValorCofins = 0;

            // Throws BeltaroException before any calculation when the operation has no rates
            // registered.
            FatCodfiscalOperacaoModel operacaoModel = ObterOperacaoModel(parametros);

            // Substitution is true when any of IcmsRetidoSubst, Antecipacao or IcmsRetidoRecolher
            // is 'S'. It gates the reduction for operation '3', the transfer to "outros" and the
            // retained-ICMS step.
            pICMSRetidoPorSubstituicao = VerificarICMSRetidoPorSubstituicao(operacaoModel);
            pAliquotaICMS = (double)operacaoModel.AliquotaIcms;
            bICMRetidoICMNormal = operacaoModel.IcmsRetido;

            char? bcRedIsenOut2 = ' ';
            decimal pctBaseICMItem = 0;
            // These defaults are replaced at once by the tax-code lookup. When no code is found it
            // yields ' ', null and 0, so no ICMS base, exempt or other amount is set, though
            // retained ICMS and PIS/COFINS can still be computed.
            operFiscal = '3';

            (var novaOperFiscal, var novoBcRedIsenOut, var novaPctBaseICMItem) = ObterInformacoesTributacao(parametros);
            operFiscal = novaOperFiscal;
            bcRedIsenOut2 = novoBcRedIsenOut;
            pctBaseICMItem = novaPctBaseICMItem;

            // May set the ICMS base and value and a negated share in Isento or Outros; the refs
            // carry those results back into the locals.
            CalcularValoresReducaoIcms(ref pBaseICMS, ref vlOutros, ref vlIsento, ref pValorICMS, parametros,
                operacaoModel,new ParametrosCalculoReducaoIcms{ OperFiscal = operFiscal,BcRedIsenOut = bcRedIsenOut2,IcmsRetPorSubst = pICMSRetidoPorSubstituicao,PctBaseICMItem = pctBaseICMItem }
            );

            // Operation '2' overwrites Isento and operation '3' overwrites Outros with the full
            // item value, replacing whatever the reduction step left in that same field.
            if (operFiscal == '2')
            {
                vlIsento = parametros.ValorItem;
            }

            if (operFiscal == '3')
            {
                vlOutros = parametros.ValorItem;
            }

            // For a substitution entry of stock items under operation '3', the computed ICMS is
            // reported as "outros" ICMS and the main base, rate and value are zeroed. This step
            // must come before the retained-ICMS step, which subtracts novoValorIcmsOutros.
            if (parametros.EstPecasSt && pICMSRetidoPorSubstituicao && operFiscal == '3' && parametros.EntradaSaida == "E")
            {
                novaBaseIcmsOutros = pBaseICMS;
                novaAliquotaIcmsOutros = pAliquotaICMS;
                novoValorIcmsOutros = pValorICMS;
                pBaseICMS = 0;
                pAliquotaICMS = 0;
                pValorICMS = 0;
            }


            if (parametros.EstPecasSt && bICMRetidoICMNormal != 0 && parametros.MargemLucro != 0 && parametros.EntradaSaida == "E" && pICMSRetidoPorSubstituicao)
            {
                // Example: ValorItem 100 and MargemLucro 30 give 100 + 100 × 0.30 = 130. With
                // IcmsRetido 18 the retained value is 130 × 18 / 100 = 23.40 minus the "outros"
                // ICMS, and both results pass through RoundToCNP(-2).
                double vlICMRetidoNfSt = parametros.ValorItem + (parametros.ValorItem * (double)(parametros.MargemLucro.GetValueOrDefault() / 100));
                novaBaseIcmsRetido = vlICMRetidoNfSt.RoundToCNP(-2);
                novoValorIcmsRetido = (novaBaseIcmsRetido * (double)bICMRetidoICMNormal / 100 - novoValorIcmsOutros).RoundToCNP(-2);
            }

            // PIS and COFINS stay at zero unless CalculaPisCofins is exactly "S".
            novaBasePis = 0;
            novoValorPis = 0;
            novaBaseCofins = 0;
            novoValorCofins = 0;
            if (parametros.CalculaPisCofins == "S")
            {
                var valoresPis = CalcularBaseEValorPis(parametros);
                var valoresCofins = CalcularBaseEValorCofins(parametros);

                novaBasePis = valoresPis.BaseImposto;
                novoValorPis = valoresPis.ValorImposto;
                novaBaseCofins = valoresCofins.BaseImposto;
                novoValorCofins = valoresCofins.ValorImposto;
            }

            return new ImpostosNfaAjusteModel
            {
                Outros = vlOutros,
                Isento = vlIsento,
                BaseIcms = pBaseICMS,
                ValorIcms = pValorICMS,
                AliquotaIcms = pAliquotaICMS,
                BaseICMSOutros = novaBaseIcmsOutros,
                AliquotaICMSOutros = novaAliquotaIcmsOutros,
                ValorICMSOutros = novoValorIcmsOutros,
                BaseICMSRet = novaBaseIcmsRetido,
                ValorICMSRet = novoValorIcmsRetido,
                BasePis = novaBasePis,
                ValorPis = novoValorPis,
                BaseCofins = novaBaseCofins,
                ValorCofins = novoValorCofins
            };
        }
        /// <summary>
        /// PctPis is the share of the item value taken as base, and PercentPis is the rate applied
        /// to that base. Example: ValorItem 200, PctPis 50 and PercentPis 1.65 give base 100 and
        /// value 1.65. A PctPis outside (0, 100] leaves both at zero, and a null or non-positive
        /// PercentPis keeps the value at zero while the base is still set.
        /// </summary>
        private static ValoresImposto CalcularBaseEValorPis(ImpostosNfaAjusteParameters parametros)
        {
            double baseImposto = 0;
            double valorImposto = 0;

            if (parametros.PctPis > 0 && parametros.PctPis <= 100)
            {
                baseImposto = (parametros.ValorItem * ((double)parametros.PctPis / 100)).RoundToCNP(-2);
                if (parametros.PercentPis! > 0)
                {
                    valorImposto = (baseImposto * ((parametros.PercentPis ?? 0) / 100)).RoundToCNP(-2);
                }
            }
            else if (parametros.PctPis == 100)
            {
                baseImposto = parametros.ValorItem;
            }

            return new ValoresImposto
            {
                BaseImposto = baseImposto,
                ValorImposto = valorImposto
            };
        }

        /// <summary>
        /// Mirrors the PIS calculation with PctCofins and PercentCofins. Example: ValorItem 80,
        /// PctCofins 100 and PercentCofins 7.6 give base 80 and value 6.08.
        /// </summary>
        private static ValoresImposto CalcularBaseEValorCofins(ImpostosNfaAjusteParameters parametros)
        {
            double baseImposto = 0;
            double valorImposto = 0;

            if (parametros.PctCofins > 0 && parametros.PctCofins <= 100)
            {
                baseImposto = (parametros.ValorItem * ((double)parametros.PctCofins / 100)).RoundToCNP(-2);
                if (parametros.PercentCofins! > 0)
                {
                    valorImposto = (baseImposto * ((parametros.PercentCofins ?? 0) / 100)).RoundToCNP(-2);
                }
            }
            else if (parametros.PctCofins == 100)
            {
                baseImposto = parametros.ValorItem;
            }

            return new ValoresImposto
            {
                BaseImposto = baseImposto,
                ValorImposto = valorImposto
            };
        }
        /// <summary>
        /// Returns the operation code, the reduction target and the ICMS base percentage from the
        /// company's tax code. BcredIsenOut is passed on only for operation '1', so for operation
        /// '3' the reduction step always puts the reduced share in Isento.
        /// </summary>
        private static (char, char?, decimal) ObterInformacoesTributacao(ImpostosNfaAjusteParameters parametros)
        {
            GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();

            GerCodigoTributacaoCompletoModel? codigoTributacao = gerCodigoTributacaoModulo.ObterCodigoTributacao(parametros.Empresa, parametros.CodTributacao);
            if (codigoTributacao is not null)
            {
                char novaOperFiscal = codigoTributacao.OperacaoFiscal;
                char? novoBcRedIsenOut = codigoTributacao.OperacaoFiscal == '1' ? codigoTributacao.BcredIsenOut : null;
                decimal novaPctBaseICMItem = codigoTributacao.BaseIcm;

                return (novaOperFiscal, novoBcRedIsenOut, novaPctBaseICMItem);
            }

            return (' ', null, 0);
        }
        /// <summary>
        /// Applies only to operation '1', or to operation '3' on a substitution entry of stock
        /// items. The base starts as the full item value and, for a PctBaseICMItem strictly between
        /// 0 and 100, becomes that share, stored negated in Outros or Isento. Example: ValorItem
        /// 200, 60% and rate 12 give base 120, Isento -120 and value 14.40.
        /// </summary>
        private static void CalcularValoresReducaoIcms(ref double pBaseICMS, ref double pOutros, ref double pIsento, ref double pValorICMS, ImpostosNfaAjusteParameters parametros, FatCodfiscalOperacaoModel operacaoModel, ParametrosCalculoReducaoIcms parametrosCalculo)
        {
            if ((parametrosCalculo.OperFiscal == '1' || (parametrosCalculo.OperFiscal == '3' && parametros.EntradaSaida == "E" && parametrosCalculo.IcmsRetPorSubst && parametros.EstPecasSt)))
            {
                pBaseICMS = parametros.ValorItem;
                if (parametrosCalculo.PctBaseICMItem < 100 && parametrosCalculo.PctBaseICMItem > 0)
                {
                    pBaseICMS = (parametros.ValorItem * ((double)parametrosCalculo.PctBaseICMItem / 100)).RoundToCNP(-2);

                    // A BcRedIsenOut whose character code is 79 sends the negated base to Outros;
                    // any other value, including null, sends it to Isento.
                    if ((int?)parametrosCalculo.BcRedIsenOut == 79)
                    {
                        pOutros = -pBaseICMS;
                    }
                    else
                    {
                        pIsento = -pBaseICMS;
                    }
                }
                // A zero or negative rate leaves pValorICMS at the value the caller passed in.
                if (operacaoModel.AliquotaIcms > 0)
                {
                    pValorICMS = (pBaseICMS * ((double)operacaoModel.AliquotaIcms / 100)).RoundToCNP(-2);
                }
            }
        }
        private static FatCodfiscalOperacaoModel ObterOperacaoModel(ImpostosNfaAjusteParameters parametros)
        {
            // Rates are looked up by company, Revenda and fiscal operation code. A null result
            // raises a BeltaroException with warning status, so callers never receive a null
            // model.
            FatCodfiscalOperacaoModel operacaoModel = new FatCodfiscalOperacaoModulo().BuscaAliquotasNFAAjuste(parametros.Empresa, parametros.Revenda, parametros.CodFiscalOperacao);
            if (operacaoModel is null)
            {
                throw new BeltaroException("Aliquota em Codigo Fiscal Operação, Não encontrada.",null, CodigoStatusWarning);
            }
            return operacaoModel;
        }
        private static bool VerificarICMSRetidoPorSubstituicao(FatCodfiscalOperacaoModel operacaoModel)
        {
            if (operacaoModel.IcmsRetidoSubst == 'S' || operacaoModel.Antecipacao == 'S' || operacaoModel.IcmsRetidoRecolher == 'S')
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A non-positive contact returns 'O' without touching the database. Otherwise the method
        /// reads CONSUMIDOR_FINAL for the company, Revenda and contact through DbContext, inside
        /// the given transaction when one is passed.
        /// </summary>
        private char ValidaConsumidorFinal(int empresa, int revenda, long contato, IDbTransaction? transaction = null)
        {
            if (contato <= 0)
            {
                return 'O';
            }

            return this.DbContext.ExecuteScalar<char>(
                                "select CONSUMIDOR_FINAL as ConsumidorFinal " +
                                " from FAT_DADO_ADICIONAL " +
                                " where EMPRESA = :empresa" +
                                    " and REVENDA = :revenda" +
                                    " and CONTATO = :contato",
                                new
                                {
                                    empresa = empresa,
                                    revenda = revenda,
                                    contato = contato
                                },
                                transaction
                            );
        }

        /// <summary>
        /// Builds a bit mask from the user's functions and the item's allowed increase or decrease,
        /// then splits it into four flags. Items valued "M" or "R" always get all four flags as
        /// false.
        /// </summary>
        private (bool, bool, bool, bool) VerificaPermissaoAlterarPreco(int usuario, int empresa, SelPecaPaiInsereItemModel dadosPesquisaItem = null)
        {
            // Codigo de retorno para a aplicação client 
            int retorno = 0;

            if (UsuariosModulo.VerificaFuncao(usuario, (int)Funcoes.DESCONTO_ITEM).UsuarioPossuiFuncao == "S")
            {
                retorno = 1;
            }

            if (UsuariosModulo.VerificaFuncao(usuario, (int)Funcoes.OVERRIDE_VALOR_NOVO_ITEM).UsuarioPossuiFuncao == "S")
            {
                retorno |= 2;
            }
            else
            {
                // Clears the value-2 bit when the user lacks the override function.
                retorno &= 253;
            }

            //Verifica acrescimo ou desconto

            string acrescimoDesconto = PecItemEstoqueModulo.VerificaAcrescimoDescontoPermitido(empresa, dadosPesquisaItem.ItemSelecionado.CodigoEstoque, usuario, dadosPesquisaItem.ItemSelecionado.Valorizacao).AcrescimoDesconto;

            int retornoAcrescimoDesconto = 0;

            switch (acrescimoDesconto)
            {
                case "S":
                    retornoAcrescimoDesconto = 3;
                    break;
                case "D":
                    retornoAcrescimoDesconto = 2;
                    break;
                case "A":
                    retornoAcrescimoDesconto = 1;
                    break;
            }

            // Multiplying by 4 moves the increase/decrease code into the 4 and 8 bits. Example:
            // retorno 1 with "D" gives 1 + 8 = 9, so descontoGrade and permitirDescontoNoItem are
            // true. Retorno 3 with "S" gives 15, which sets all four flags, and an unknown code
            // adds 0.
            int resultadoTotal = retorno + (retornoAcrescimoDesconto * 4);

            bool descontoGrade = (resultadoTotal & 1) > 0;
            bool alterarPreco = (resultadoTotal & 2) > 0;
            bool sinalAcrescimo = (resultadoTotal & 4) > 0;
            bool permitirDescontoNoItem = (resultadoTotal & 8) > 0;

            if (dadosPesquisaItem.ItemSelecionado.Valorizacao == "M" || dadosPesquisaItem.ItemSelecionado.Valorizacao == "R")
            {
                descontoGrade = false;
                alterarPreco = false;
                sinalAcrescimo = false;
                permitirDescontoNoItem = false;
            }

            return (descontoGrade, alterarPreco, sinalAcrescimo, permitirDescontoNoItem);
        }
        /// <summary>
        /// A new price at or above the initial price is written directly and the discount is
        /// cleared. A lower price becomes a discount only when the configured user holds
        /// DESCONTO_ITEM; otherwise the item is left as it was.
        /// </summary>
        private void VerificaDescontoMaximoPermitidoAlteraPreco(ref SelPecaPaiInsereNaSelecaoModel dadosItem, double? novoPreco
            , PecItemEstoqueAcrescimo criteriosDesconto = null)
        {
            // ValorUnitarioInicial is expected to be set already by
            // PreparaVerificacaoDescontoMaximoPermitidoItem. A null on either side makes this
            // comparison false.
            if (novoPreco >= dadosItem.ValorUnitarioInicial)
            {
                dadosItem.dadosDoItem.ValorUnitario = (double)novoPreco;
                dadosItem.dadosDoItem.Desconto = 0;

                dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem);

                return;
            }

            int parmUsuarioGather = dadosItem.dadosOrigem.configuracaoOrigem.Usuario;

            if (UsuariosModulo.VerificaFuncao(parmUsuarioGather, (int)Funcoes.DESCONTO_ITEM).UsuarioPossuiFuncao == "S")
            {
                dadosItem.dadosDoItem.Desconto = CalculaDesconto((double)novoPreco, dadosItem.dadosDoItem.ValorUnitario, criteriosDesconto);
                dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, usuarioPodeAlterarPreco: true);
            }
        }
        private void VerificaDescontoMaximoPermitidoAlteraPrecoPorDesconto(ref SelPecaPaiInsereNaSelecaoModel dadosItem, double? novoPreco
            , PecItemEstoqueAcrescimo criteriosDesconto = null, PecParametroDescontoMaximoItem parametroDescontoMaximoItem = null
            , DbTransaction dbTransaction = null)
        {
            // Three paths choose the discount. A percentage request uses Desconto. A value request
            // with a negative novoPreco uses ValorDescontoDesejado. Every other case compares
            // novoPreco with the unit price net of DescontoUnitarioBeltaroPromo, passed through
            // Trunca(4).
            if (!parametroDescontoMaximoItem.CalculaDescontoPercentual)
            {
                if (parametroDescontoMaximoItem.CalculaValorDesconto)
                {
                    if (parametroDescontoMaximoItem.ValorDescontoDesejado.HasValue && novoPreco < 0)
                    {
                        dadosItem.dadosDoItem.Desconto = CalculaDesconto(1, parametroDescontoMaximoItem.ValorDescontoDesejado.GetValueOrDefault() + 1, criteriosDesconto);
                    }
                    else
                    {
                        dadosItem.dadosDoItem.Desconto = CalculaDesconto((double)novoPreco, (dadosItem.dadosDoItem.ValorUnitario - dadosItem.dadosDoItem.DescontoUnitarioBeltaroPromo).Trunca(4), criteriosDesconto);
                    }
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, null, null, null, false, true);
                }
                else
                {
                    dadosItem.dadosDoItem.Desconto = CalculaDesconto((double)novoPreco, (dadosItem.dadosDoItem.ValorUnitario - dadosItem.dadosDoItem.DescontoUnitarioBeltaroPromo).Trunca(4), criteriosDesconto);

                    // The last two arguments tell the detail calculation whether a percentage was
                    // requested and which AjusteArredondamento setting applies.
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, null, null, null, false, false, false, false, parametroDescontoMaximoItem.PercentualDescontoDesejado != null, parametroDescontoMaximoItem.AjusteArredondamento);
                }
            }
            else
            {
                dadosItem.dadosDoItem.Desconto = CalculaDesconto(1, parametroDescontoMaximoItem.Desconto.Value + 1, criteriosDesconto);

                dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, null, null, null, usuarioPodeAlterarPreco: true);
            }

            // A positive PercentualDescontoDesejado replaces the computed percentage, after
            // passing through Arredonda(2), whichever path ran above.
            if (parametroDescontoMaximoItem.PercentualDescontoDesejado != null && (double)parametroDescontoMaximoItem.PercentualDescontoDesejado > 0)
            {
                dadosItem.detalhesDesconto.descontoPercentual = ((double)parametroDescontoMaximoItem.PercentualDescontoDesejado).Arredonda(2);
            }
        }
        private void VerificaDescontoMaximoPermitidoAlteraQuantidade(ref SelPecaPaiInsereNaSelecaoModel dadosItem
            , PecParametroDescontoMaximoItem parametroDescontoMaximoItem = null, DbTransaction dbTransaction = null)
        {
            // Does nothing when the parameter is null or when NovaQuantidade is null or not
            // positive.
            if (parametroDescontoMaximoItem is not null)
            {
                if (parametroDescontoMaximoItem.NovaQuantidade != null && parametroDescontoMaximoItem.NovaQuantidade > 0)
                {
                    dadosItem.dadosDoItem.Quantidade = (double)parametroDescontoMaximoItem.NovaQuantidade;

                    if (parametroDescontoMaximoItem.UsaMaisDeUmaTributacao)
                    {
                        // For a two-tax item that has no counter yet, the first entry note
                        // returned for the new quantity supplies the quantity of the first
                        // portion. The item quantity is switched to that value only long enough to
                        // compute the portion's total, then restored so the final detail
                        // recalculation uses the full new quantity.
                        if (!dadosItem.dadosDoItem.ContadorItem.HasValue)
                        {
                            dadosItem.ItemNotaEntrada = new PecPecaDuasTributacoesModulo().BuscaNotasEntradaInclusaoItem(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                                dadosItem.dadosOrigem.configuracaoOrigem.Revenda, dadosItem.dadosDoItem.ItemEstoque, (double)parametroDescontoMaximoItem.NovaQuantidade, dadosItem.contato, false)[0];
                            dadosItem.QuantidadePrimeiroItemBiTributacao = dadosItem.ItemNotaEntrada.QuantidadeUtilizada;

                            double dadosDoItemQuantidade = dadosItem.dadosDoItem.Quantidade;
                            dadosItem.dadosDoItem.Quantidade = dadosItem.ItemNotaEntrada.QuantidadeUtilizada;

                            dadosItem.ItemNotaEntrada.ValorTotalItem = CalculaDetalhesDesconto(dadosItem, dbTransaction, parametroDescontoMaximoItem.NumeroDeOrdem, parametroDescontoMaximoItem.ContadorItem).valorTotal;

                            dadosItem.dadosDoItem.Quantidade = dadosDoItemQuantidade;
                        }
                    }

                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, parametroDescontoMaximoItem.NumeroDeOrdem, parametroDescontoMaximoItem.ContadorItem);
                }
            }
        }
        private void VerificaDescontoMaximoPermitidoAlteraDescontoPorRentabilidade(ref SelPecaPaiInsereNaSelecaoModel dadosItem, double? novoPreco, PecParametroDescontoMaximoItem parametroDescontoMaximoItem = null)
        {
            // Acts only when RentabilidadeDesejada is positive. The discount limits come from
            // VerificaAcrescimoDescontoPermitido for the item's company, user and valorization.
            if (parametroDescontoMaximoItem is not null)
            {
                if (parametroDescontoMaximoItem.RentabilidadeDesejada != null && parametroDescontoMaximoItem.RentabilidadeDesejada > 0)
                {
                    dadosItem.dadosDoItem.Desconto = CalculaDesconto((double)novoPreco, dadosItem.dadosDoItem.ValorUnitario,
                        PecItemEstoqueModulo.VerificaAcrescimoDescontoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque,
                        dadosItem.dadosOrigem.configuracaoOrigem.Usuario, dadosItem.valorizacao)).Trunca(2);

                    // Desconto becomes a line total: the per-unit amount times the quantity, for
                    // example 1.50 × 4 = 6.00, with each step passed through Trunca(2).
                    dadosItem.dadosDoItem.Desconto = (dadosItem.dadosDoItem.Desconto * dadosItem.dadosDoItem.Quantidade).Trunca(2);

                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, null, null, null, parametroDescontoMaximoItem.RentabilidadeDesejada, false, false, true);
                }
            }
        }
        /// <summary>
        /// When a two-tax item is saved, the quantity is set to the note's used quantity and stays
        /// there, and the recalculated total is copied back into ItemNotaEntrada. A missing note or
        /// a used quantity of zero leaves the item unchanged.
        /// </summary>
        private void VerificaDescontoMaximoPermitidoGravarItem(ref SelPecaPaiInsereNaSelecaoModel dadosItem, PecParametroDescontoMaximoItem parametroDescontoMaximoItem = null)
        {
            if (parametroDescontoMaximoItem is not null && parametroDescontoMaximoItem.GravarItem && parametroDescontoMaximoItem.UsaMaisDeUmaTributacao)
            {
                if (dadosItem.ItemNotaEntrada != null && dadosItem.ItemNotaEntrada.QuantidadeUtilizada > 0)
                {
                    dadosItem.dadosDoItem.Quantidade = dadosItem.ItemNotaEntrada.QuantidadeUtilizada;
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, numeroDeOrdem: parametroDescontoMaximoItem.NumeroDeOrdem);

                    dadosItem.ItemNotaEntrada.ValorTotalItem = dadosItem.detalhesDesconto.valorTotal;
                }
            }
        }
        /// <summary>
        /// Only the first unit price is captured; later calls keep it, so comparisons and the
        /// rejection fallback use the price seen before any change.
        /// </summary>
        private void PreparaVerificacaoDescontoMaximoPermitidoItem(ref SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            if (!dadosItem.ValorUnitarioInicial.HasValue)
            {
                dadosItem.ValorUnitarioInicial = dadosItem.dadosDoItem.ValorUnitario;
            }
        }
        /// <summary>
        /// The flag can only be turned off, so across several checks a single excess keeps it
        /// false. A percentage equal to the maximum is accepted, for example 10 against 10.
        /// </summary>
        private void ComparaDescontoComPermitido(ref bool descontoPermitido, double percentualDescontoPorItem, double percentualDescontoMaximoPermitidoPorItem)
        {
            if (percentualDescontoPorItem > percentualDescontoMaximoPermitidoPorItem)
            {
                descontoPermitido = false;
            }
        }
        /// <summary>
        /// When the discount is rejected, the method builds the message with the item's public code
        /// from ObtemItemEstoquePub, resets the item and throws only when bloqueiaTela is set.
        /// Otherwise the caller receives the message through the ref parameter along with the reset
        /// item.
        /// </summary>
        private void FinalizaVerificaoDescontoMaximoPermitido(ref string mensagem, bool descontoPermitido, SelPecaPaiInsereNaSelecaoModel dadosItem
            , double percentualDescontoPorItem, double percentualDescontoMaximoPermitidoPorItem, bool bloqueiaTela)
        {
            if (!descontoPermitido)
            {
                PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
                string itemEstoquePublico = pecItemEstoqueModulo.ObtemItemEstoquePub(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque);
                
                mensagem =
                    $"Percentual de desconto aplicado de {((double)percentualDescontoPorItem).Arredonda(2)}%, \n                              " +
                    $"é MAIOR que o Percentual de Desconto Máximo Permitido de {((double)percentualDescontoMaximoPermitidoPorItem)}%, \n" +
                    $"                              cadastrado para o item [{itemEstoquePublico}].\n" +
                    $"                              Considerando o VALOR DO ITEM de R$ {((double)dadosItem.ValorUnitarioInicial).Arredonda(2)}.\n" +
                    "                              Tela Peças -> Cadastros -> Itens.";

                // A rejected discount is reset to zero, and the total falls back to the initial
                // unit price times the quantity before any exception is thrown.
                dadosItem.dadosDoItem.Desconto = 0;
                dadosItem.detalhesDesconto.descontoPercentual = 0;
                dadosItem.detalhesDesconto.descontoPercentualTotal = 0;
                // Example: an initial price of 25.00 and a quantity of 3 give a total of 75.00
                // through Arredonda(2).
                dadosItem.detalhesDesconto.valorTotal = ((double)dadosItem.ValorUnitarioInicial * dadosItem.dadosDoItem.Quantidade).Arredonda(2);

                if (bloqueiaTela)
                {
                    throw new BeltaroException(mensagem, new StackTrace(true), CodigoErroDoFront);
                }
            }
        }
    }
}
