/*
 * Supports the closing of a workshop service order (OS). It builds the tab setup for the closing
 * screen and changes an OS's transaction type, optionally repricing every requested part. It also
 * returns a client address, computes a profitability percentage over the OS parts, and writes part
 * discounts with their ICMS-as-discount values. AtualizarTransacao and GravarItens open a database
 * transaction only when the caller passes none, and commit or roll back only that one.
 * CalcularRentabilidade sums per-item figures through the ref totals of
 * CalculaRentabilidadePorItem. GravarItens writes part discounts before service discounts.
 */
using System;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Enums;
using System.Data;
using MelveLin.DTO.Interfaces;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Geral;
using MelveLin.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Faturamento;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {
        /// <summary>
        /// Loads the OS and throws when it is missing. The address tab follows the revenda setting.
        /// It then adds five tabs in fixed order (E, I, G, R, F), each showing or hiding according
        /// to the matching OS field.
        /// </summary>
        public ParametrosTelaFechamentoOS InicializarTela(int empresa, int revenda, int nroOS)
        {
            OfiOrdemServicoComSolicitacaoModel os = ofiOrdemServicoModulo.ObterOrdemServico(empresa, revenda, nroOS);

            if (os == null)
            {
                throw new BeltaroException("Ordem de Serviço não encontrada.");
            }

            ParametrosTelaFechamentoOS parametrosTelaOS = new ParametrosTelaFechamentoOS();

            parametrosTelaOS.HabilitarAbaEnderecos = gerRevendaModulo.PermiteAlterarEnderecoNF(empresa, revenda);

            parametrosTelaOS.ConfiguracaoAbas = new List<ParametroConfiguracaoAbaModel>();

            parametrosTelaOS.ConfiguracaoAbas.Add(RetornaConfiguracao('E', "Externa", os.ServicoExterno));
            parametrosTelaOS.ConfiguracaoAbas.Add(RetornaConfiguracao('I', "Interna", os.ServicoInterno));
            parametrosTelaOS.ConfiguracaoAbas.Add(RetornaConfiguracao('G', "Garantia", os.ServicoGarantia));
            parametrosTelaOS.ConfiguracaoAbas.Add(RetornaConfiguracao('R', "Revisão", os.ServicoRevisao));
            parametrosTelaOS.ConfiguracaoAbas.Add(RetornaConfiguracao('F', "Franquia", os.SituacaoFranquia));

            return parametrosTelaOS;
        }

        /// <summary>
        /// Only a situacao of exactly 1 makes the tab visible. For example, 0, 2 or a negative
        /// value all hide it. Value and Label are copied unchanged.
        /// </summary>
        public ParametroConfiguracaoAbaModel RetornaConfiguracao(char valor, string label, int situacao)
        {
            ParametroConfiguracaoAbaModel parametroConfiguracao = new ParametroConfiguracaoAbaModel();

            parametroConfiguracao.Value = valor;
            parametroConfiguracao.Label = label;
            if (situacao == 1)
            {
                parametroConfiguracao.Visible = true;
            }
            else
            {
                parametroConfiguracao.Visible = false;
            }

            return parametroConfiguracao;
        }

        /// <summary>
        /// Checks run in order: OS exists, OS not sent to the cashier, confirmation answered,
        /// solicitations found. All of them run before any database transaction is opened, so a
        /// failed check writes nothing.
        /// </summary>
        public void AtualizarTransacao(AlteraTransacaoRequest request, IFuncoesGeraisOficinaApplicationModulo oficina = null, DbTransaction dbTransaction = null)
        {
            OfiOrdemServicoComSolicitacaoModel os = ofiOrdemServicoModulo.ObterOrdemServico(request.Empresa, request.Revenda, request.NroOS);

            if (os == null)
            {
                throw new BeltaroException("Ordem de Serviço não encontrada.");
            }

            if (ofiOrdemServicoModulo.OSEnviadaFrenteCaixa(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS) == true)
            {
                throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa");
            }

            // An empty answer turns the call into a confirmation round trip. It throws with code
            // 208 and a yes/no dialog, and the caller is expected to resend the request with
            // PerguntaExecutaValorizacao filled in.
            if (string.IsNullOrEmpty(request.PerguntaExecutaValorizacao))
            {
                var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(@"Valorizar os itens considerando o tipo de valorização definido na transação ?(Todos os itens serão recalculados)");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
            }

            List<OfiSolicitacaoResultModel> solicitacaoLista = ofiSolicitacaoModulo.ObterListaSolicitacaoPorTipoServico(request.Empresa, request.Revenda, os.Contato, request.TipoServicoOS);

            // Only null stops the call. An empty list passes, which means no parts are repriced,
            // but the reference and transaction-type updates below still run.
            if (solicitacaoLista == null)
            {
                throw new BeltaroException("Não foi encontrada uma solicitação na O.S. com o mesmo tipo de serviço informado.");
            }

            string valoriza = fatTipoTransacaoModulo.ObterValorizacao(request.NovaTransacao);
            var transacoes = ofiAtendimentoModulo.BuscaDepartamentoTiposTransacao(request.Empresa, request.Revenda, os.Contato);
            bool utilizaPoliticaPreco = moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(request.Empresa, request.Revenda);
            TipoServicoOficinaEnum tipoServico = TipoServicoOficinaEnum.Balcao;
            // Maps the new transaction's valorization code to the service type used for pricing. G
            // and R both give Garantia, M gives Mecanico, and E or any other code keeps the Balcao
            // default.
            switch (valoriza)
            {
                case "G":
                    tipoServico = TipoServicoOficinaEnum.Garantia;
                    break;
                case "M":
                    tipoServico = TipoServicoOficinaEnum.Mecanico;
                    break;
                case "R":
                    tipoServico = TipoServicoOficinaEnum.Garantia;
                    break;
                case "E":
                    tipoServico = TipoServicoOficinaEnum.Balcao;
                    break;
            }

            // The flag is set when this method opened the transaction itself, despite its name.
            // Commit and rollback are done only in that case, so a transaction passed in by the
            // caller stays under the caller's control.
            bool transacaoDefinidaExternamente = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoDefinidaExternamente = true;
            }
            try
            {
                // The comparison is case-sensitive. Any answer other than "S", such as "N" or "s",
                // skips repricing but still updates the references and the transaction type.
                if (request.PerguntaExecutaValorizacao.Equals("S"))
                {
                    foreach (var solicitacao in solicitacaoLista)
                    {
                        // Parts are read inside the same transaction, so rows written by earlier
                        // loop passes are visible to later reads.
                        var itens = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(solicitacao.Empresa, solicitacao.Revenda, solicitacao.Contato, solicitacao.NroSolicitacao, false, dbTransaction);
                        
                        foreach(var peca in itens)
                        {
                            // The unit price is looked up again for the new transaction, the
                            // department of the OS contact and the solicitation's price policy.
                            // ItemEstoque and PoliticaPrecoPeca must have values here, or .Value
                            // throws.
                            decimal vlrPecaUnitario = oficina.BuscaPrecoPeca(peca.Empresa, peca.Revenda, peca.ItemEstoque.Value, tipoServico, valoriza, null, null, null, request.NovaTransacao, null, 0, null, 
                                                                             transacoes.Departamento, false, null, null, null, null, solicitacao.PoliticaPrecoPeca.Value);

                            decimal? percDesconto = peca.PerDesconto;
                            decimal vlrDescontoItem = 0;

                            // With a price policy, both the discount percent and the discount
                            // value are cleared. Otherwise the stored percent is kept and the
                            // value is recomputed on the new price. For example, a unit price of
                            // 50, quantity 2 and 10% give a discount of 10. A null or zero percent
                            // leaves the value at 0.
                            if (utilizaPoliticaPreco)
                            {
                                percDesconto = 0;
                                vlrDescontoItem = 0;
                            }
                            else if ( (percDesconto > 0) )
                            {
                                vlrDescontoItem = (vlrPecaUnitario * (decimal)peca.Quantidade) * (decimal)(percDesconto / 100);
                            }

                            // The same price, discount value and percent are written to the
                            // solicited-part row and then to the OS-part row, the latter converted
                            // to double. This keeps both records matching for the same launch.
                            ofiPecaSolicitadaModulo.AlterarValores(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao, peca.NroLancamento, vlrPecaUnitario,
                                                                    vlrDescontoItem, (decimal)percDesconto, dbTransaction);

                            ofiPecaOSModulo.AtualizarValorPeloIdAtendimento(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao, peca.NroLancamento, (double)vlrPecaUnitario, (double)vlrDescontoItem,
                                                                              (double)percDesconto, dbTransaction);
                        }
                    }
                }
                
                // The reference updates and the transaction-type change run whether or not
                // repricing happened, all inside the same transaction.
                ofiPecaSolicitadaModulo.AtualizarReferencial(request.Empresa, request.Revenda, os.Contato, dbTransaction);
                ofiPecaOSModulo.AtualizarReferencial(request.Empresa, request.Revenda, os.Contato, dbTransaction);
                ofiOrdemServicoModulo.AtualizaTipoTransacao(request.Empresa, request.Revenda, request.NroOS, request.TipoServicoOS, request.NovaTransacao, dbTransaction);

                
                if (transacaoDefinidaExternamente)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (transacaoDefinidaExternamente)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Throws when no address matches the client and address number. Otherwise it copies the
        /// address fields and replaces the street-type code with its description.
        /// </summary>
        public EnderecoClienteOS ObterEnderecoCliente(int cliente, int nroEndereco)
        {
            var endereco = fatClienteEnderecoModulo.ObterClienteEndereco(cliente, nroEndereco);

            if (endereco == null)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }

            return new EnderecoClienteOS
            {
                NroEndereco = endereco.Numero,
                TipoVia = gerTipoviaModulo.ObterDescricaoTipoVia(endereco.TipoVia),
                Logradouro = endereco.Logradouro,
                Bairro = endereco.Bairro,
                Municipio = endereco.Municipio,
                UF = endereco.Uf,
                InscricaoEstadual = endereco.InscricaoEstadual
            };
        }

        /// <summary>
        /// Returns the margin percentage for the OS parts of one service type, rounded to two
        /// decimals. It covers all parts when ItemEstoque is null or 0, and a single item
        /// otherwise.
        /// </summary>
        public double CalcularRentabilidade(ObterRetabilidadeModel request)
        {
            var ordemServico = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);

            if (ordemServico == null)
            {
                throw new BeltaroException("Ordem de Serviço não encontrada.");
            }

            long contato = ofiOrdemServicoModulo.ObterContato(request.Empresa, request.Revenda, request.NroOs);
            int cliente = ofiAtendimentoModulo.ObterClienteContato(request.Empresa, request.Revenda, contato);
            int departamento = ofiAtendimentoModulo.ObterDepartamentoAtendimento(request.Empresa, request.Revenda, contato);
            // A department of 0 or less on the attendance falls back to the requesting user's
            // seller department.
            departamento = departamento > 0 ? departamento : fatVendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);
            string clienteUF = fatClienteModulo.RetornaUF(cliente);
            // When the client has no UF, the revenda's UF is used, so tax lookups always get a
            // state.
            clienteUF = string.IsNullOrEmpty(clienteUF) ? GerRevendaModulo.GetUF(request.Empresa, request.Revenda) : clienteUF;
            List<DtsConPecasOSModel> pecasos = ofiPecaOSModulo.ObterdtsConPecasOs(request.Empresa, request.Revenda, request.NroOs, request.TipoServicoOs);
            double totalPrecVenda = Convert.ToDouble(ofiPecaOSModulo.ObterTotalPecasOSPorTipoServico(request.Empresa, request.Revenda, request.NroOs, request.TipoServicoOs));
            PecParametroParaCalculoImpostoModel parametroPeca = PecParametroModulo.GetPecParametroParaCalculoImposto(request.Empresa, request.Revenda);
            double vTaxa = 0;
            double vPrecoVenda, vTaxas = 0, vRemuneracoes = 0, vImpostosNC = 0, ctotal = 0;
            string vladi = string.Empty;
            // A missing presence indicator is treated as 0.
            int IndicadorPresenca = fatDadoAdicionalModulo.RetornaIndicadorPresencaOrigem(request.Empresa, request.Revenda, contato, request.TipoServicoOs.ToChar()) ?? 0;

            double vTRTotalPrecVenda = 0, vTRTotalCusto = 0, vTRTotalDespesas = 0;
            if (request.ItemEstoque.GetValueOrDefault() == 0)
            {
                foreach (DtsConPecasOSModel itens in pecasos)
                {
                    //Para itens em kit o desconto nao interfere na rentabilidade
                    vPrecoVenda = Convert.ToDouble(itens.ValUnitario * itens.Quantidade - itens.ValDesconto);// > 0
                    // The cast to int throws if the part's ItemEstoque is null.
                    int itemEstoque = (int)itens.ItemEstoque;
                    vTaxa = 0;
                    // The threshold keeps the proportional fee from dividing by a zero or
                    // near-zero total. vTaxa is reset for every part so no value carries over.
                    if (totalPrecVenda > 0.0009)
                    {
                        vTaxa = (vPrecoVenda / totalPrecVenda) * vTaxas;
                    }

                    // Turns the net line value into a net unit price. For example, a unit price of
                    // 20, quantity 3 and a discount of 6 give 54, and 54 / 3 = 18 per unit.
                    vPrecoVenda = vPrecoVenda / Convert.ToDouble(itens.Quantidade);


                    var calculoRentabilidadePorItem = new CalculoRentabilidadePorItemModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        ItemEstoque = itemEstoque,
                        Cliente = cliente,
                        UfCliente = clienteUF,
                        IndicadorPresenca = IndicadorPresenca,
                        Contato = contato,
                        Departamento = departamento,
                        TipoCalculoRentabilidade = parametroPeca.CalculoRentabilidade,
                        PrecoVenda = vPrecoVenda,
                        Quantidade = Convert.ToDouble(itens.Quantidade),
                        ValorTaxa = vTaxa
                    };

                    // The four totals are passed by ref and grow with every part. The final
                    // percentage below is computed from these sums, not from per-item percentages.
                    CalculaRentabilidadePorItem(calculoRentabilidadePorItem, ref vTRTotalCusto, ref vTRTotalPrecVenda, ref vTRTotalDespesas, ref vImpostosNC);
                }
            }
            else // Rentabilidade para um unico item
            {
                // Find returns the first part with that item. If there is none, the totals stay 0
                // and the method returns 0. vTaxa stays at its initial 0 on this path.
                DtsConPecasOSModel item = pecasos.Find(item => item.ItemEstoque == request.ItemEstoque);

                if (item != null)
                {
                    vPrecoVenda = Convert.ToDouble(item.ValUnitario * item.Quantidade - item.ValDesconto);// > 0
                    vPrecoVenda = vPrecoVenda / Convert.ToDouble(item.Quantidade);

                    int itemEstoque = (int)request.ItemEstoque;

                    var calculoRentabilidadePorIten = new CalculoRentabilidadePorItemModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        ItemEstoque = itemEstoque,
                        Cliente = cliente,
                        UfCliente = clienteUF,
                        IndicadorPresenca = IndicadorPresenca,
                        Contato = contato,
                        Departamento = departamento,
                        TipoCalculoRentabilidade = parametroPeca.CalculoRentabilidade,
                        PrecoVenda = vPrecoVenda,
                        Quantidade = Convert.ToDouble(item.Quantidade),
                        ValorTaxa = vTaxa,
                    };

                    CalculaRentabilidadePorItem(calculoRentabilidadePorIten, ref vTRTotalCusto, ref vTRTotalPrecVenda, ref vTRTotalDespesas, ref vImpostosNC);
                }
            }

            // With no sale total, ctotal stays 0, which avoids dividing by zero. The local vladi
            // is never set here, so the margin formula applies. For example, sales of 1000, cost
            // of 600 and expenses of 150 give 250, which is 25%.
            if (vTRTotalPrecVenda > 0)
            {
                vRemuneracoes = vTRTotalPrecVenda - (vTRTotalCusto + vTRTotalDespesas);
                ctotal = vladi == "S" ? (1 - (vTRTotalCusto / (vTRTotalPrecVenda - vImpostosNC))) * 100 : ((vRemuneracoes / vTRTotalPrecVenda) * 100);
            }

            // Math.Round on a double uses banker's rounding by default, so a value like 12.345 may
            // round to 12.34.
            return Math.Round(ctotal, 2);
        }

        /// <summary>
        /// Computes one item's unit cost, expenses and ICMS, then adds them, multiplied by
        /// quantity, to the caller's running totals. The ref totals must start at 0 before the
        /// first item.
        /// </summary>
        public void CalculaRentabilidadePorItem(CalculoRentabilidadePorItemModel parametro, ref double tPrecoCusto, ref double tPrecoVenda, ref double tValorDespesas, ref double vImpostosNC)
        {
            // A new selection module is created for each item.
            SelPecaPaiSelectionModulo modPecaPaiSelection = new SelPecaPaiSelectionModulo();
            double vPrecoCusto = 0, vValorDespesas = 0, valorICMS = 0, vVendaRevenda = 0;
            string vladi = string.Empty;

            // The stored calculation type is compared with the character code of CB_GERADO_GED. A
            // match uses the simpler CalculaRentabilidades, and any other value uses
            // CalculaRentabilidadeReal.
            if (parametro.TipoCalculoRentabilidade == (int)TipoCalculoRentabilidadeCondigoBarra.CB_GERADO_GED.ToChar())
            {
                modPecaPaiSelection.CalculaRentabilidades(parametro.ItemEstoque,
                                                          parametro.Departamento,
                                                          parametro.PrecoVenda,
                                                          parametro.UfCliente,
                                                          ref vValorDespesas,
                                                          ref vPrecoCusto,
                                                          ref valorICMS,
                                                          parametro.Empresa,
                                                          parametro.Revenda);
            }
            else
            {
                // This branch receives vImpostosNC, the caller's running total, by ref, and it may
                // return a resale price and the vladi flag. The simpler branch leaves both unset.
                modPecaPaiSelection.CalculaRentabilidadeReal(parametro.Empresa,
                                                            parametro.Revenda,
                                                            parametro.ItemEstoque,
                                                            parametro.Departamento,
                                                            parametro.Cliente,
                                                            parametro.Contato,
                                                            parametro.PrecoVenda,
                                                            parametro.UfCliente,
                                                            "",
                                                            "O",
                                                            0,
                                                            ref vValorDespesas,
                                                            ref vPrecoCusto,
                                                            ref valorICMS,
                                                            ref vVendaRevenda,
                                                            ref vImpostosNC,
                                                            ref vladi,
                                                            parametro.Cliente,
                                                            parametro.IndicadorPresenca);
            }

            // When the real calculation sets vladi to "S", the resale value it returned replaces
            // the sale price before it is added to the totals.
            if (vladi == "S")
            {
                parametro.PrecoVenda = vVendaRevenda;
            }

            // Unit figures are scaled by quantity. For example, a unit cost of 10 and a sale price
            // of 15 at quantity 3 add 30 to cost and 45 to sales.
            tPrecoCusto = tPrecoCusto + vPrecoCusto * Convert.ToDouble(parametro.Quantidade);
            tPrecoVenda = tPrecoVenda + parametro.PrecoVenda * Convert.ToDouble(parametro.Quantidade);
            tValorDespesas = tValorDespesas + vValorDespesas * Convert.ToDouble(parametro.Quantidade);
            // The fee share is added once per item, not multiplied by quantity, because it was
            // already split by line value.
            tValorDespesas = tValorDespesas + parametro.ValorTaxa;
            vImpostosNC = vImpostosNC + valorICMS * Convert.ToDouble(parametro.Quantidade);
        }

        /// <summary>
        /// Writes part discounts and then service discounts in one transaction. The flag marks that
        /// this method opened the transaction, so commit or rollback happens here only in that
        /// case.
        /// </summary>
        public void GravarItens(GravarItensModel gravarItens, DbTransaction dbTransaction = null)
        {
            bool transacaoDefinidaExternamente = false;
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacaoDefinidaExternamente = true;
            }
            try
            {
                GravarDescontoPecas(gravarItens, dbTransaction);

                GravarDescontoServicos(gravarItens, dbTransaction);

                if (transacaoDefinidaExternamente)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (transacaoDefinidaExternamente)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Spreads the requested part discount over every eligible launch and writes each launch's
        /// discount and ICMS-as-discount value. It then sends a final adjustment to one launch so
        /// that the totals can be reconciled.
        /// </summary>
        private void GravarDescontoPecas(GravarItensModel parametro, DbTransaction dbTransaction = null)
        {
            decimal vlrLctoIcmsCmoDescontoAcumulado = 0, percDescontoPeca = 0;
            int nroLctoItemMaiorValAtual = 0;
            decimal totalIcmsDesconto = 0, totalItens = 0, totalDescontos = 0, baseICMSComoDesconto = 0, aliqICMS = 0;


            // The DESCONTO_CFE_GRUPO setting is read once and passed to each launch update.
            string tipoDescontoCFEGrupo = new FuncoesGerais().ObterParametro(parametro.Empresa, parametro.Revenda, "DESCONTO_CFE_GRUPO", "OFI_PARAMETRO");

            // These parameters give the transaction code used to select the parts, plus the data
            // CalcularICMSComoDesconto and ObterDiferencaICMSComoDesconto need.
            CalculoIcmsComoDescontoModel icmsComoDescontoParametro = ObterParametrosCalculoICMSComoDesconto(parametro.Empresa, parametro.Revenda,
                                                            parametro.NroOs, parametro.TipoServicoOs, (int)parametro.ClienteEmissaoNfPecas);

            // atualizar as peças da os
            percDescontoPeca = FENLEMEXUtils.RoundToFENLEMEXDecimal(ObterPercentualDescontoPeca(parametro, dbTransaction), -2);

            List<PecasOSModel> pecasOs = ofiPecaOSModulo.ObterPecasFechamentoOs(parametro.Empresa
                                                                                , parametro.Revenda
                                                                                , parametro.NroOs
                                                                                , parametro.TipoServicoOs
                                                                                , pecParametroDMSModulo.UsaMaisDeUmaTributacao(parametro.Empresa, parametro.Revenda)
                                                                                , icmsComoDescontoParametro.CodigoTransacao
                                                                                , dbTransaction);

            // LiberarDesconto is evaluated for each summary row, so its two checks query again for
            // every part.
            foreach (PecasOSModel itemPecaOs in pecasOs.Where(x => LiberarDesconto(parametro, x.Kit, x.AcrescimoDesconto, x.ItemEstoque)))
            {
                ObterPecaOSPorItemModel itemPeca = new ObterPecaOSPorItemModel
                {
                    Empresa = parametro.Empresa,
                    Revenda = parametro.Revenda,
                    NroOs = parametro.NroOs,
                    ItemEstoque = itemPecaOs.ItemEstoque,
                    TipoServico = itemPecaOs.TipoServico,
                    SecaoOficina = itemPecaOs.SecaoOficina.ToString(),
                    Kit = itemPecaOs.Kit.ToString()
                };

                List<OfiPecaOSModel> pecaOSList = ofiPecaOSModulo.ObterPecaOSPorItem(itemPeca, dbTransaction);

                foreach (OfiPecaOSModel pecaOS in pecaOSList)
                {
                    // Only launches of type 1 whose unit price equals the summary row's price are
                    // updated. Launches at other prices under the same item are left untouched.
                    if (pecaOS.TipoLancamento == 1 && pecaOS.ValUnitario == itemPecaOs.ValUnitario)
                    {
                        // The gross value is unit price times quantity, rounded before the
                        // discount is applied.
                        decimal valor = FENLEMEXUtils.RoundToFENLEMEXDecimal(pecaOS.ValUnitario * pecaOS.Quantidade, -2);

                        // AtualizarLctoPeca fills in the launch's discount and updates the ref
                        // totals and the launch number later used for the adjustment.
                        AtualizarValoresPorLancamentoModel atualizarValoresPorLancamento = AtualizarLctoPeca(pecaOS, tipoDescontoCFEGrupo, Convert.ToDecimal(percDescontoPeca), valor,
                                                                                                             ref totalItens, ref totalDescontos, ref nroLctoItemMaiorValAtual);

                        // This running sum of discounts written is the value passed on as
                        // TotalDescontos and to the final adjustment.
                        vlrLctoIcmsCmoDescontoAcumulado += atualizarValoresPorLancamento.ValDesconto;
                        // ICMS-as-discount is computed on the net value, which is gross minus
                        // discount. The base and rate are passed by ref, so the adjustment uses
                        // the values left by the last launch processed.
                        atualizarValoresPorLancamento.ValIcmsComoDesconto = CalcularICMSComoDesconto(pecaOS, (valor - atualizarValoresPorLancamento.ValDesconto), icmsComoDescontoParametro, ref baseICMSComoDesconto, ref aliqICMS);
                        totalIcmsDesconto += atualizarValoresPorLancamento.ValIcmsComoDesconto.Value;
                        ofiPecaOSModulo.AtualizarValoresPorLancamento(atualizarValoresPorLancamento, dbTransaction);
                    }
                }
            }

            // The adjustment runs only when a discount percent exists and some launch was
            // recorded. When no launch qualified, no correction is written.
            if ((percDescontoPeca > 0) && (nroLctoItemMaiorValAtual > 0))
            {
                var valoresIcmsComoDescontoModel = new ValoresIcmsComoDescontoModel
                {
                    BaseICMSComoDesconto = baseICMSComoDesconto,
                    AliqICMS = aliqICMS,
                    PerDescontoPeca = percDescontoPeca,
                    NroLctoItemMaiorValor = nroLctoItemMaiorValAtual,
                    TotalItens = totalItens,
                    TotalDescontos = vlrLctoIcmsCmoDescontoAcumulado,
                    TotalValICMSComoDesconto = totalIcmsDesconto
                };
                // Computes the leftover ICMS-as-discount difference from the accumulated totals
                // and the full part list.
                decimal difIcmsComoDescontoCFE = ObterDiferencaICMSComoDesconto(parametro, icmsComoDescontoParametro, valoresIcmsComoDescontoModel, pecasOs, dbTransaction);

                OfiPecaOSKeyModel pecaOs = new OfiPecaOSKeyModel
                {
                    Empresa = parametro.Empresa,
                    Revenda = parametro.Revenda,
                    NroOS = parametro.NroOs,
                    NroLancamento = nroLctoItemMaiorValAtual
                };

                // The leftover goes to the single launch recorded in nroLctoItemMaiorValAtual,
                // together with the requested discount value, so that the totals can be reconciled
                // on that launch.
                AtualizarDiferencaDescontoPecas(pecaOs, totalItens, vlrLctoIcmsCmoDescontoAcumulado, percDescontoPeca, parametro.VlrDescontoPeca, difIcmsComoDescontoCFE, dbTransaction);
            }
        }

        /// <summary>
        /// A percentage given by the caller wins. Only when the percentage is 0 and a value is
        /// given is the percentage derived from the parts total. For example, 50 off 400 gives
        /// 12.5. A zero parts total in that case makes the decimal division throw
        /// DivideByZeroException.
        /// </summary>
        private decimal ObterPercentualDescontoPeca(GravarItensModel parametro, DbTransaction dbTransaction = null)
        {
            decimal vlrPecas = ObterTotalPecasPorTipoServico(parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.Usuario, parametro.TipoServicoOs, dbTransaction);
            decimal percDescontoPeca = parametro.PerDescontoPeca;

            if (parametro.VlrDescontoPeca > 0 && parametro.PerDescontoPeca == 0)
            {
                percDescontoPeca = parametro.VlrDescontoPeca * 100 / vlrPecas;
            }

            return percDescontoPeca;
        }

        /// <summary>
        /// A part is released only when AtualizarItem is true for the OS service type and the
        /// discount is allowed. When neither a percent nor a value was requested, the discount
        /// counts as allowed, though PermiteDesconto is still called.
        /// </summary>
        private bool LiberarDesconto(GravarItensModel parametro, int? kit, string acrescimoDesconto, int itemEstoque)
        {
            bool liberarDescontoItem = false;

            bool itemAtualizado = AtualizarItem(parametro.Empresa, parametro.Revenda, parametro.TipoServicoOs);
            bool permiteDesconto = PermiteDesconto(parametro.Empresa, kit, acrescimoDesconto, parametro.Usuario, parametro.Revenda, itemEstoque);

            if (parametro.PerDescontoPeca == 0 && parametro.VlrDescontoPeca == 0)
            {
                permiteDesconto = true;
            }

            if (itemAtualizado && permiteDesconto)
            {
                liberarDescontoItem = true;
            }

            return liberarDescontoItem;
        }
    }
}
