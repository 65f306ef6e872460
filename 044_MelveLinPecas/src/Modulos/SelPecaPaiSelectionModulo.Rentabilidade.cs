/*
 * Works out profitability and expense figures for counter-sale part lines, and tax amounts for
 * adjustment fiscal documents. CalculaRentabilidades fills in a missing profitability mode and
 * transaction type from the parameter tables and turns the line total into a unit price. It then
 * passes that price to one of the ref-based routines, whose rentability and expense outputs go
 * into the returned object. CalculaValorDespesa builds a per-unit expense from configured
 * percentages plus ICMS and PIS/COFINS for the item's tax code. CalculaImpostoNfAjuste splits a
 * total into ICMS base, exempt and other amounts, and adds retained ICMS and PIS/COFINS.
 */
using AspNetCore.Reporting;
using MelveLin.DTO;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Tordavik.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        #region Modulos

        /// <summary>
        /// Subtracts VAL_ICMS_COMO_DESCONTO from VAL_DESCONTO on the matching counter-sale rows.
        /// The update is not idempotent: running it twice subtracts the amount twice.
        /// </summary>
        private void GravaAtualizacaoDoDesconto(int empresa, int revenda, long contato, int itemEstoque, int? contadorItem)
        {
            String sql = $@"UPDATE PEC_PECA_BALCAO 
                            SET VAL_DESCONTO = VAL_DESCONTO - VAL_ICMS_COMO_DESCONTO
                        WHERE ATENDE_BALCAO = {contato}
                            AND EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND ITEM_ESTOQUE = {itemEstoque} ";
            // A null counter filters on ORDEM IS NULL because "= NULL" matches nothing in SQL. A
            // null counter therefore targets only unnumbered rows, not every row of the item.
            if (contadorItem.HasValue)
            {
                sql += $" AND ORDEM = {contadorItem.Value} ";
            }
            else
            {
                sql += " AND ORDEM IS NULL ";
            }

            // The update goes through the Conexao singleton rather than DbContext, so no
            // transaction object is passed to it.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Reads the value for the client from FAT_PESSOA_JURIDICA, so only clients with a row in
        /// that table can produce one; the scalar is requested as long? with typeof(long) as the
        /// target type.
        /// </summary>
        private long? InscricaoSuframaDoCliente(int cliente)
        {
            return Utils.Conexao.GetInstance().GetScalar<long?>($@"SELECT
                                    INSCRICAO_SUFRAMA
                                FROM FAT_PESSOA_JURIDICA
                                WHERE CLIENTE = {cliente} ", typeof(long));
        }

        /// <summary>
        /// The result is "X" only when itemEmPromocao is "S" and valorizacao is none of "G", "M",
        /// "R" or "A"; otherwise the input comes back unchanged. For example ("P","S") gives "X",
        /// ("G","S") gives "G" and ("P","N") gives "P".
        /// </summary>
        public string VerificaValorizacao(string valorizacao, string itemEmPromocao)
        {
            if (valorizacao != "G" && valorizacao != "M" && valorizacao != "R" && valorizacao != "A" && itemEmPromocao == "S")
            {
                valorizacao = "X";
            }
            return valorizacao;
        }

        /// <summary>
        /// Profitability is the sale value minus every tax in the model minus cost, passed through
        /// Trunca(4); for example 100 − 25 − 60 = 15.
        /// </summary>
        public static double CalculaRentabilidade(double valorDeVenda, double valorDeCusto, PecItemImpostosModel impostos)
        {
            double impostosTotal = ImpostoTotal(impostos);
            return (valorDeVenda - impostosTotal - valorDeCusto).Trunca(4);
        }

        #endregion Modulos

        /// <summary>
        /// Returns profitability and expenses for one line. Both are zero when the total is at most
        /// 0.001, when codItem is not positive or when codDepto is not positive. Only Rentabilidade
        /// and Despesas are set on the result.
        /// </summary>
        public RetornaDadosRentabilidade CalculaRentabilidades(int empresa, int revenda, int codItem, int? codDepto, int? codCliente, long? nroContato, string ufCliente, string transacaoReal, string origem, double valorTotal, double quantidade, string novoCalcRent, int indicadorPresenca, double valorICMSST, string calculoRentabilidade, double? rentabilidadeDesejada = null, int codCliAnterior = 0, double valFrete = 0, bool consGerencialPecas = false, bool simulacaoBalcao = false, bool alteraQuantidadeButton = false, bool resumoSelecao = false, IDbTransaction dbTransaction = null)
        {
            RetornaDadosRentabilidade retornaDadosRentabilidade = new RetornaDadosRentabilidade();
            string transacao = "";

            double valorDeCustoLiquido = 0;
            double rentabilidadeRetLiquida = 0;
            double margemLucroRetLiquida = 0;
            double despesas = 0;

            // An empty mode is replaced by the company/reseller parameter, so that the client-less
            // branch below can test for "T".
            if (string.IsNullOrEmpty(calculoRentabilidade))
            {
                calculoRentabilidade = PecParametroModulo.GetParametroCalculoRentabilidade(empresa, revenda);
            }

            // With no transaction supplied, TIPO_TRANSACAO is used. For a counter simulation,
            // TIPO_TRANSACAO_SIMULACAO takes precedence, and the regular query runs again if that
            // column is empty.
            if (string.IsNullOrEmpty(transacaoReal))
            {
                var sql = @"SELECT TIPO_TRANSACAO
                                            from PEC_PARAMETRO
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda";
                transacao = DbContext.Obter<string>(sql, new { empresa, revenda }, dbTransaction);
                if (simulacaoBalcao)
                {
                    string sqlTipoTransacaoSimulacao = @" SELECT TIPO_TRANSACAO_SIMULACAO
                                                          from PEC_PARAMETRO
                                                         where EMPRESA = :empresa
                                                           and REVENDA = :revenda";
                    transacao = DbContext.Obter<string>(sqlTipoTransacaoSimulacao, new { empresa, revenda }, dbTransaction);
                    if (string.IsNullOrEmpty(transacao))
                    {
                        transacao = DbContext.Obter<string>(sql, new { empresa, revenda }, dbTransaction);
                    }
                }

                transacaoReal = transacao;
            }


            // valorTotal is a line total divided by quantity to get a unit price. It is not
            // divided in summary mode (resumoSelecao) or when the quantity is at most 0.001, which
            // avoids a near-zero divisor. For example, a total of 150 with quantity 3 gives 50.
            double valorDaVendaUnitario = valorTotal;
            double valorCustoSemImposto = 0;
            if (valorDaVendaUnitario > 0.001)
            {
                if (quantidade > 0.001 && !resumoSelecao)
                {
                    valorDaVendaUnitario /= quantidade;
                }

                if (codItem > 0)
                {
                    // codDepto and codCliente are nullable, and a lifted comparison with null is
                    // false, so a null department goes to the zero branch and a null client goes
                    // to the client-less branch.
                    if (codDepto > 0)
                    {

                        if (codCliente > 0)
                        {
                            // The real-profitability routine fills rentability, net cost,
                            // expenses, margin and cost-without-tax through ref; only rentability
                            // and expenses are copied into the result below.
                            CalculaRentabilidadeReal(empresa, revenda, codItem, codDepto, codCliente, nroContato, valorDaVendaUnitario, ufCliente,
                                        transacaoReal, origem, 0, ref rentabilidadeRetLiquida,
                                        ref valorDeCustoLiquido, ref despesas, ref margemLucroRetLiquida,
                                        ref valorCustoSemImposto, ref novoCalcRent, codCliAnterior, indicadorPresenca, valorICMSST, valFrete, rentabilidadeDesejada, alteraQuantidadeButton, dbTransaction);
                        }
                        else
                        {
                            // In mode "T" the CLIENTE of the reseller in GER_REVENDA is read as a
                            // string, converted with ToInt and used as the client. Other modes
                            // call the shorter overload, which takes no client or contact.
                            if (calculoRentabilidade == "T")
                            {
                                string sql = "SELECT CLIENTE FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda";
                                string codCliEmp = DbContext.ObterScalar<string>(sql, new { empresa, revenda }, dbTransaction);

                                CalculaRentabilidadeReal(empresa, revenda, codItem, codDepto, codCliEmp.ToInt(), nroContato, valorDaVendaUnitario, ufCliente,
                                             transacaoReal, origem, 0, ref rentabilidadeRetLiquida,
                                             ref valorDeCustoLiquido, ref despesas, ref margemLucroRetLiquida,
                                             ref valorCustoSemImposto, ref novoCalcRent, codCliAnterior, indicadorPresenca, valorICMSST, valFrete, rentabilidadeDesejada, alteraQuantidadeButton, dbTransaction);
                            }
                            else
                            {
                                // This overload fills only rentability, margin and expenses.
                                CalculaRentabilidades(codItem, codDepto, valorDaVendaUnitario, ufCliente, ref rentabilidadeRetLiquida, ref margemLucroRetLiquida, ref despesas, empresa, revenda, dbTransaction);
                            }
                        }
                        // Both outputs start at zero and keep that value unless the called routine
                        // assigns them.
                        retornaDadosRentabilidade.Rentabilidade = rentabilidadeRetLiquida;
                        retornaDadosRentabilidade.Despesas = despesas;
                    }
                    else
                    {
                        retornaDadosRentabilidade.Rentabilidade = 0;
                        retornaDadosRentabilidade.Despesas = despesas;
                    }
                }
                else
                {
                    retornaDadosRentabilidade.Rentabilidade = 0;
                    retornaDadosRentabilidade.Despesas = despesas;
                }
            }
            else
            {
                retornaDadosRentabilidade.Rentabilidade = 0;
                retornaDadosRentabilidade.Despesas = despesas;
            }

            return retornaDadosRentabilidade;
        }

        /// <summary>
        /// Per-unit expense of a counter line. The other-tax, expense and margin percentages are
        /// applied to the net unit price. ICMS and PIS/COFINS are added when the management
        /// condition holds, and ICMS may then be subtracted under the new-calculation parameter.
        /// The result is rounded with RoundToCNP(-4) and multiplied by quantity when
        /// retornarDespesaTotal is set.
        /// </summary>
        public decimal CalculaValorDespesa(PecPecaBalcaoModel item, IdentificadorBaseAtendimentoModel configuracaoOrigem, bool retornarDespesaTotal = false)
        {
            // Net unit price is the unit price after Trunca(2), minus the per-unit share of the
            // line discount; for example 10 − 3/2 = 8.5. Quantidade must be non-zero for this
            // division.
            double valorDesconto = (double)(item.ValUnitario.Trunca(2) - (item.ValDesconto / item.Quantidade));
            int departamentoOrigem = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).DepartamentoOrigem(item.AtendeBalcao);
            string calculoRentabilidade = PecParametroModulo.GetParametroCalculoRentabilidade(item.Empresa, item.Revenda);
            // The client is resolved using the profitability mode, so the mode affects which
            // client's tax rules apply below.
            int codCliente = AchaClienteAtendimento(item.Empresa, item.Revenda, item.AtendeBalcao, calculoRentabilidade);

            PecItemRevendaDadosGrupoDesconto grupoDesconto = new PecItemRevendaModulo().ObtemDadosGrupoDesconto(item.Empresa, item.Revenda, item.ItemEstoque, departamentoOrigem);
            SelPecaPaiPrecoMinimoPctModel percentuais = ObtemPercentuaisPrecoMinimo(configuracaoOrigem: configuracaoOrigem,
                                                                                    dadosGrupoDesconto: grupoDesconto,
                                                                                    codigoCliente: codCliente,
                                                                                    departamento: departamentoOrigem);

            // Taxes enter the expense only when a client was found, or when the origin is the
            // management parts query and the mode is "T".
            bool aplicacaoConsultaGerencial = codCliente > 0 || (SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).AplicacaoConsultaGerencialPeca() && calculoRentabilidade == "T");

            PecItemImpostosModel impostos = new PecItemImpostosModel();

            BaseAliquotaPisCofinsModel impostosPisCofins = CalculaBaseAliquotaPisCofins(item.Empresa, item.Revenda, item.ItemEstoque, aplicacaoConsultaGerencial);

            // Missing PIS/COFINS bases and rates count as zero, so absent data adds no PIS/COFINS.
            double basePis = impostosPisCofins.BasePis ?? 0;
            double baseCofins = impostosPisCofins.BaseCofins ?? 0;
            double aliquotaPis = impostosPisCofins.AliquotaPis ?? 0;
            double aliquotaCofins = impostosPisCofins.AliquotaCofins ?? 0;

            string tipoTransacao = PesquisaTipoTransacao(configuracaoOrigem, item.AtendeBalcao, codCliente);

            int indicadorPresenca = AchaIndicadorDePresenca(item.Empresa, item.Revenda, item.AtendeBalcao);
            int codTributacaoSaidaGratuidade = ObtemCodigoTributacaoSaidaGratuidade(item.Empresa, item.ItemEstoque);
            // The gratuity exit tax code is used when Gratuidade is 0 and that code is
            // non-negative; otherwise the regular exit code is fetched.
            int codTributaoSaida = item.Gratuidade == 0 && codTributacaoSaidaGratuidade >= 0
                                                    ? codTributacaoSaidaGratuidade : ObtemCodigoTributacaoSaida(item.Empresa, item.ItemEstoque);
            long? posicaoFiscal = ObtemPosicaoFiscal(item.Empresa, item.ItemEstoque);
            int codTributacao = GerRetornaCodigoFiscalDeOperacao.AchaCodigoTributacao(item.Empresa, item.Revenda, codCliente, codTributaoSaida, tipoTransacao, indicadorPresenca,
                                            posicaoFiscal != null ? posicaoFiscal.Value.ToString() : "");

            // A reduced code for the client replaces the computed tax code only when the computed
            // code reports "N" for substitution.
            int codigoReduzidoEntrada = ObtemCodigoTributacaoReduzida(item.Empresa, item.Revenda, codCliente);
            if (codigoReduzidoEntrada > 0 && UsaSubstituicaoTributaria(item.Empresa, codTributacao) == "N")
            {
                codTributacao = codigoReduzidoEntrada;
            }

            // retornar estado do revendedor
            string estado = GerRevendaModulo.GetUF(item.Empresa, item.Revenda);

            // The fiscal position is fetched again here and passed in its raw form, whereas the
            // earlier call passed it as a string or "".
            int operFiscalOrigem = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(item.Empresa, item.Revenda, estado, tipoTransacao, codCliente, codTributaoSaida, "P", "", ObtemPosicaoFiscal(item.Empresa, item.ItemEstoque), indicadorPresenca, null, null, 0);

            // The first flag is passed to CalculaImposto as its first argument. excluirICMS
            // decides whether ICMS is taken off the PIS/COFINS base in the gratuity branch below.
            bool ehTransacaoExcluiPisCofins = TransacaoIncluiPisCofins(tipoTransacao);
            bool excluirICMS = TransacaoExcluiICMSBasePisCofins(tipoTransacao);
            // ICMS on the net unit price for the tax code and CFOP; the last flag comes from a
            // parameter compared with "S".
            impostos.Icms = CalculaIcmsReal(configuracaoOrigem: configuracaoOrigem, valorDeVenda: valorDesconto,
                                            codigoTributacao: codTributacao, mcfop: operFiscalOrigem,
                                            lcConsiderarIcmsRent: PecParametroModulo.GetParametroConsiderarIcmsRent(item.Empresa, item.Revenda) == "S");

            var impostosFixosBasePis = CalculaImposto(ehTransacaoExcluiPisCofins, valorDesconto, basePis, aliquotaPis, item.Gratuidade);
            var impostosFixosBaseCofins = CalculaImposto(ehTransacaoExcluiPisCofins, valorDesconto, baseCofins, aliquotaCofins, item.Gratuidade);
            impostos.PisCofins = new ModeloDeImposto();
            impostos.PisCofins.Valor = (impostosFixosBasePis.Valor + impostosFixosBaseCofins.Valor).Trunca(4);

            double retorno = 0;

            // PercentualImpostos is reduced by the PIS and COFINS rates, because their amounts
            // enter separately through impostos.PisCofins; the result is floored at zero. For
            // example 12 − (1.65 + 7.6) = 2.75, while 8 − 9.25 becomes 0.
            double outrosImpostos = percentuais.PercentualImpostos - (aliquotaPis + aliquotaCofins);
            if (outrosImpostos < 0)
            {
                outrosImpostos = 0;
            }

            // Example with net 8.5 and percentages of 2.75, 10 and 5: 0.23375 + 0.85 + 0.425 =
            // 1.50875.
            retorno = (outrosImpostos * valorDesconto / 100);
            retorno += (percentuais.PercentualDespesas * valorDesconto / 100);
            retorno += (percentuais.PercentualMargem * valorDesconto / 100);

            string sql = @" SELECT coalesce(NOVOCALC_RENTABILIDADE, 'N') NovoCalcRentabilidade,                                
                                 coalesce(SOMAR_ICMS, 'N') SomarICMS                              
                            FROM PEC_PARAMETRO
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda";
            // Both flags are chars, and coalesce makes a null column read as 'N'.
            SelPecaPaiRentabilidadeReal parametroPeca = DbContext.Obter<SelPecaPaiRentabilidadeReal>(sql, new { Empresa = item.Empresa, Revenda = item.Revenda });
            if (aplicacaoConsultaGerencial)
            {
                // When other taxes are zero, Gratuidade is 1 and ICMS is excluded, PIS/COFINS are
                // recomputed on the price minus ICMS. For example, net 100, ICMS 18, base 100% and
                // rate 1.65% give 82 × 1 × 0.0165 = 1.353.
                if ((outrosImpostos).IsEqual(0) && item.Gratuidade == 1)
                {
                    if (excluirICMS)
                    {
                        impostosFixosBasePis.Valor = ((valorDesconto - impostos.Icms.Valor) * (basePis / 100)) * (aliquotaPis / 100);
                        impostosFixosBaseCofins.Valor = ((valorDesconto - impostos.Icms.Valor) * (baseCofins / 100)) * (aliquotaCofins / 100);
                        impostos.PisCofins.Valor = (impostosFixosBasePis.Valor + impostosFixosBaseCofins.Valor).Trunca(4);
                        retorno += impostos.Icms.Valor + impostos.PisCofins.Valor;
                    }
                    else
                    {
                        retorno += impostos.Icms.Valor + impostos.PisCofins.Valor;
                    }

                }
                else
                {
                    retorno += impostos.PisCofins.Valor + impostos.Icms.Valor;
                }
            }

            // ICMS is subtracted here whether or not it was added above, so when the management
            // condition is false the result falls below the percentage sum.
            if (parametroPeca.NovoCalcRentabilidade == 'S' && parametroPeca.SomarICMS == 'N')
            {
                retorno -= impostos.Icms.Valor;
            }

            // The total variant multiplies the per-unit value by the item quantity before the same
            // RoundToCNP(-4) rounding.
            if (retornarDespesaTotal)
            {
                return (decimal)CNPUtils.RoundToCNP(retorno * (double)item.Quantidade, -4);
            }
            else
            {
                return (decimal)CNPUtils.RoundToCNP(retorno, -4);

            }
        }

        /// <summary>
        /// Adds five components, so PisCofins, IcmsRetido, Icms and Ipi must all be non-null.
        /// </summary>
        public static double ImpostoTotal(PecItemImpostosModel pecItemImpostosModel)
        {
            double impostos = pecItemImpostosModel.PisCofins.Valor + pecItemImpostosModel.IcmsRetido.Valor +
                            pecItemImpostosModel.Icms.Valor + pecItemImpostosModel.Ipi.Valor + pecItemImpostosModel.ValorImpostoGlobal;
            return impostos;
        }
        /// <summary>
        /// Distributes parametros.Valortotal among ICMS base, exempt and other according to the tax
        /// code's fiscal operation. For substitution entries the ICMS figures move into the
        /// "outros" fields. Retained ICMS comes from a margin-raised base, and PIS/COFINS come from
        /// percentage bases. Throws a warning-status BeltaroException when the CFO has no rates.
        /// </summary>
        public ImpostosNfaAjusteModel CalculaImpostoNfAjuste(int empresa, int revenda, CalculoImpostosNfaAjusteModel parametros, DbTransaction dbTransaction = null)
        {
            bool usaIcmsRetido = false;
            decimal por_icmsRetido;
            char? icmsRetidoSubst;

            double rvOutros = 0;
            double rvIsento = 0;
            double rvBaseIcms = 0;
            double? rvValorIcms = 0;
            double? aliquotaIcms2 = 0;
            double baseICMSOutros = 0;
            double baseICMSRet = 0;
            double? aliquotaICMSOutros = 0;
            double valorICMSOutros = 0;
            double valorICMSRet = 0;
            double basePis = 0;
            double valorPis = 0;
            double baseCofins = 0;
            double valorCofins = 0;

            // busco as informações setadas na aba fiscal
            var aliquotaCodFiscal = new FatCodfiscalOperacaoModulo().BuscaAliquotasNFAAjuste(empresa, revenda,
                    parametros.CodFiscalOper);

            if (aliquotaCodFiscal is null)
            {
                throw new BeltaroException("Aliquota em Codigo Fiscal Operação, Não encontrada.", null, CodigoStatusWarning);
            }

            aliquotaIcms2 = (double)aliquotaCodFiscal.AliquotaIcms;

            por_icmsRetido = aliquotaCodFiscal.IcmsRetido;
            // Retained ICMS applies when any of the three flags on the CFO rates is 'S'.
            if (aliquotaCodFiscal.IcmsRetidoSubst == 'S' ||
                aliquotaCodFiscal.Antecipacao == 'S' ||
                aliquotaCodFiscal.IcmsRetidoRecolher == 'S')
            {
                usaIcmsRetido = true;
            }

            // The flag defaults to a blank, and only fiscal operation '1' loads BcredIsenOut into
            // it.
            icmsRetidoSubst = ' ';

            decimal por_reducao = 0;
            // Without a tax-code record, operation '3' and zero reduction apply, so the whole
            // total ends up in rvOutros.
            char operacaoFiscal = '3';

            GerCodigoTributacaoCompletoModel codTributacaoComp =
                new GerCodigoTributacaoModulo().ObterCodigoTributacao(empresa, parametros.CodTributacao);
            if (codTributacaoComp != null)
            {
                operacaoFiscal = codTributacaoComp.OperacaoFiscal;
                if (operacaoFiscal == '1')
                {
                    icmsRetidoSubst = codTributacaoComp.BcredIsenOut;
                }

                por_reducao = codTributacaoComp.BaseIcm;
            }

            // An ICMS base is computed for operation '1', or for operation '3' on an entry with
            // retained ICMS and the PestPecas_St flag set.
            if (operacaoFiscal == '1' ||
                (operacaoFiscal == '3' && parametros.EntradaSaida == "E" && usaIcmsRetido && parametros.PestPecas_St))
            {
                rvBaseIcms = parametros.Valortotal;

                // A reduction strictly between 0 and 100 shrinks the base. The remainder goes to
                // exempt unless the flag is 'O', in which case it goes to other. For example, a
                // total of 1000 with BaseIcm 60 gives a base of 600 and a remainder of 400.
                if (por_reducao < 100 && por_reducao > 0)
                {
                    double reducao = parametros.Valortotal;
                    rvBaseIcms = CNPUtils.RoundToCNP(reducao * ((double)por_reducao / 100), -2);
                    reducao -= rvBaseIcms;
                    if (icmsRetidoSubst != 'O')
                    {
                        rvIsento = reducao;
                    }
                    else
                    {
                        rvOutros = reducao;
                    }
                }

                // ICMS is computed only for a positive rate; for example 600 × 18% = 108.
                // Otherwise the value stays 0.
                if (aliquotaCodFiscal.AliquotaIcms > 0)
                {
                    rvValorIcms = CNPUtils.RoundToCNP((rvBaseIcms * (aliquotaIcms2 / 100)).Value, -2);
                }
            }

            if (operacaoFiscal == '2')
            {
                rvIsento = parametros.Valortotal;
            }

            // Operation '3' sets rvOutros to the whole total, replacing any remainder assigned by
            // the reduction split above.
            if (operacaoFiscal == '3')
            {
                rvOutros = parametros.Valortotal;
            }

            // For substitution entries, the computed base, rate and value move into the "outros"
            // fields, and the main ICMS fields are zeroed.
            if (usaIcmsRetido && parametros.PestPecas_St && operacaoFiscal == '3' && parametros.EntradaSaida == "E")
            {
                baseICMSOutros = rvBaseIcms;
                aliquotaICMSOutros = aliquotaIcms2;
                valorICMSOutros = (double)rvValorIcms;
                rvBaseIcms = 0;
                aliquotaIcms2 = 0;
                rvValorIcms = 0;
            }

            // Retained ICMS needs a non-zero retained rate and a non-zero margin. For example, a
            // total of 1000 with 40% margin gives a base of 1400; at 18% that is 252, minus the
            // 108 held in valorICMSOutros, giving 144.
            if (parametros.PestPecas_St &&
                (por_icmsRetido > 0 || por_icmsRetido < 0) &&
                (parametros.perMargemLucro > 0 || parametros.perMargemLucro < 0) &&
                parametros.EntradaSaida == "E" &&
                usaIcmsRetido)
            {
                double? margemLucr = parametros.Valortotal + (parametros.Valortotal * (parametros.perMargemLucro / 100));
                baseICMSRet = CNPUtils.RoundToCNP(margemLucr.Value, -2);
                valorICMSRet = CNPUtils.RoundToCNP((baseICMSRet * (double)por_icmsRetido / 100) - valorICMSOutros, -2);
            }

            basePis = 0;
            baseCofins = 0;
            valorPis = 0;
            valorCofins = 0;

            // PIS/COFINS are computed only when calculaPisCofins is "S". A base percent strictly
            // between 0 and 100 scales the total; a percent strictly between 99 and 101 uses the
            // whole total; any other percent leaves base and value at 0. For example, PctPis 50 on
            // 1000 gives a base of 500, and 1.65% of that is 8.25.
            if (parametros.calculaPisCofins == "S")
            {
                if (parametros.PctPis < 100 && parametros.PctPis > 0)
                {
                    double multiplicaBasePis = parametros.Valortotal;
                    basePis = CNPUtils.RoundToCNP(multiplicaBasePis * (parametros.PctPis / 100), -2);
                    if (parametros.PercentPis > 0)
                    {
                        valorPis = CNPUtils.RoundToCNP((basePis * (parametros.PercentPis / 100)).Value, -2);
                    }
                }
                else
                {
                    if (parametros.PctPis > 99 && parametros.PctPis < 101)
                    {
                        basePis = (double)parametros.Valortotal;
                    }

                    if (basePis > 0)
                    {
                        if (parametros.PercentPis > 0)
                        {
                            valorPis = CNPUtils.RoundToCNP((basePis * (parametros.PercentPis / 100)).Value, -2);
                        }
                    }
                }

                // COFINS follows the same rules; for example, 100% of 1000 at 7.6% gives 76.
                if (parametros.PctCofins < 100 && parametros.PctCofins > 0)
                {
                    double multiplicaBaseCofins = parametros.Valortotal;
                    baseCofins = CNPUtils.RoundToCNP(multiplicaBaseCofins * (parametros.PctCofins / 100), -2);
                    if (parametros.PercentCofins > 0)
                    {
                        valorCofins = CNPUtils.RoundToCNP((baseCofins * (parametros.PercentCofins / 100)).Value, -2);
                    }
                }
                else
                {
                    if (parametros.PctCofins > 99 && parametros.PctCofins < 101)
                    {
                        baseCofins = parametros.Valortotal;
                    }

                    if (baseCofins > 0)
                    {
                        if (parametros.PercentCofins > 0)
                        {
                            valorCofins = CNPUtils.RoundToCNP((baseCofins * (parametros.PercentCofins / 100)).Value, -2);
                        }
                    }
                }
            }

            // The rate fields stay nullable. For substitution entries the main ICMS fields are
            // zero and the figures sit in the "outros" fields.
            var resultadoImpostos = new ImpostosNfaAjusteModel()
            {

                Outros = rvOutros,
                Isento = rvIsento,
                BaseIcms = rvBaseIcms,
                ValorIcms = rvValorIcms,
                AliquotaIcms = aliquotaIcms2,
                BaseICMSOutros = baseICMSOutros,
                AliquotaICMSOutros = aliquotaICMSOutros,
                ValorICMSOutros = valorICMSOutros,
                BaseICMSRet = baseICMSRet,
                ValorICMSRet = valorICMSRet,
                BasePis = basePis,
                ValorPis = valorPis,
                BaseCofins = baseCofins,
                ValorCofins = valorCofins,
            };

            return resultadoImpostos;
        }
    }
}
