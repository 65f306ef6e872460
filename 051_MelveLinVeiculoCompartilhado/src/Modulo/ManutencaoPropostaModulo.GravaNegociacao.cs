/*
 * Saves and reloads the shared-vehicle proposal's commercial data. GravaNegociacao writes the
 * single negotiation row (always number 1), creating it or updating it. GravaPagamento rebuilds
 * that negotiation's payment rows from the request's payment conditions, plus one row for any
 * financed balance. GravaPedido and AtualizarFormacao attach an order and a formation entry to the
 * proposal. ObterDadosManutencaoProposta reads a contact's proposal back with its payments,
 * financing and accessories, and recomputes the entry, discount and total figures shown for
 * editing.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using static MelveLin.Utils.Extensions.RegexExtensions;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Classe que define as regras de negócio de manipulação de dados para o veiculos compartilhado
    /// </summary>
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Fills the negotiation row of a proposal from the request and saves it, returning the
        /// negotiation number, which is always 1 in this code. Any failure, including one from the
        /// lookup or the save, is rethrown as a BeltaroException whose message starts with "Falha
        /// ao gravar Negociação." and carries the original message.
        /// </summary>
        private int GravaNegociacao(ManterPropostaRequest ManterProposta, int iLcProposta)
        {
            try
            {
                var veiNegociacaoModulo = new VeiNegociacaoModulo();

                //Buscar e alterar a negociação atual se existir.
                VeiNegociacaoPropostaModel veiNegociacaoPropostaModel = veiNegociacaoModulo.GetNegociacaoProposta(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, 1);
                // A Proposta of -1 marks a row that does not exist yet; the branch at the end of
                // the method reads this marker to choose between insert and update.
                if (veiNegociacaoPropostaModel == null)
                    veiNegociacaoPropostaModel = new VeiNegociacaoPropostaModel { Empresa = ManterProposta.Empresa, Revenda = ManterProposta.Revenda, Proposta = -1 };

                veiNegociacaoPropostaModel.Negociacao = 1;

                // Financing company and lien type are kept only while there is a positive balance
                // to finance; a null or zero SaldoFinanciar clears them.
                if ((ManterProposta.SaldoFinanciar ?? 0) > 0)
                {
                    veiNegociacaoPropostaModel.Financeira = ManterProposta.Financiamento.Financeira;
                    veiNegociacaoPropostaModel.Alienacao = ManterProposta.Financiamento.Tipo;
                }
                else
                {
                    veiNegociacaoPropostaModel.Financeira = null;
                    veiNegociacaoPropostaModel.Alienacao = null;
                }

                veiNegociacaoPropostaModel.ValVeiculo = ManterProposta.ValBase;
                // Each save resets status and the three approval flags to 'N' and stamps today's
                // date (without time), so a re-saved negotiation must be approved again.
                veiNegociacaoPropostaModel.Status = 'N';
                veiNegociacaoPropostaModel.DtaNegociacao = DateTime.Now.Date;
                veiNegociacaoPropostaModel.ValFrete = ManterProposta.ValFrete;
                veiNegociacaoPropostaModel.ValSeguro = ManterProposta.ValSeguro;
                veiNegociacaoPropostaModel.ValBonus = ManterProposta.ValBonus;
                veiNegociacaoPropostaModel.ValFinanciado = ManterProposta.SaldoFinanciar ?? 0;
                veiNegociacaoPropostaModel.ValDesconto = ManterProposta.ValDesconto;

                veiNegociacaoPropostaModel.AprFinanciamento = 'N';
                veiNegociacaoPropostaModel.AprGerencial = 'N';
                veiNegociacaoPropostaModel.AprFinanceira = 'N';
                // Consortium fields are cleared first, so they stay null unless a payment
                // condition below is a consortium condition.
                veiNegociacaoPropostaModel.GrupoConsorcioNegoc = null;
                veiNegociacaoPropostaModel.CotaConsorcioNegoc = null;
                veiNegociacaoPropostaModel.AdministradoraConsorcioNegoc = null;

                // Each condition is checked in order. When several are consortium conditions, the
                // last one's group, quota and administrator win, because each match overwrites the
                // fields.
                foreach (var condicao in ManterProposta.CondicoesPagamento)
                {
                    if (FatCondicoesPagamentoModulo.CondicaoConsorcio(ManterProposta.Empresa, condicao.Condicao))
                    {
                        veiNegociacaoPropostaModel.GrupoConsorcioNegoc = condicao.Consorcio.GrupoConsorcioNegoc;
                        veiNegociacaoPropostaModel.CotaConsorcioNegoc = condicao.Consorcio.CotaConsorcioNegoc;
                        veiNegociacaoPropostaModel.AdministradoraConsorcioNegoc = condicao.Consorcio.AdministradoraConsorcioNegoc;
                    }
                }

                // The detailed financing figures need both a Financiamento object and a positive
                // balance; otherwise they are zeroed, with empty table codes and a null Codigo, so
                // old financing values do not survive a switch to cash.
                if (ManterProposta.Financiamento != null && (ManterProposta.SaldoFinanciar ?? 0) > 0)
                {
                    veiNegociacaoPropostaModel.QtdParcelas = ManterProposta.Financiamento.Prazo;
                    veiNegociacaoPropostaModel.ValParcelas = ManterProposta.Financiamento.ValParcelas;
                    veiNegociacaoPropostaModel.ValRetornoFinanc = ManterProposta.Financiamento.Retorno;
                    veiNegociacaoPropostaModel.ValOutrosRetFin = ManterProposta.Financiamento.ValOutros;
                    veiNegociacaoPropostaModel.ValComissaoFin = ManterProposta.Financiamento.ValComissaoVendedor;
                    veiNegociacaoPropostaModel.ValRetTacFin = ManterProposta.Financiamento.ValRetTac;
                    veiNegociacaoPropostaModel.ValPlusFin = ManterProposta.Financiamento.ValPlus;
                    veiNegociacaoPropostaModel.ValSeguroFin = ManterProposta.Financiamento.ValSeguro;
                    veiNegociacaoPropostaModel.TabelaRetorno = ManterProposta.Financiamento.TabelaRetorno;
                    veiNegociacaoPropostaModel.TaxaFinanc = ManterProposta.Financiamento.TaxaPrestacoes;
                    veiNegociacaoPropostaModel.FatorParcela = ManterProposta.Financiamento.FatorParcela;
                    veiNegociacaoPropostaModel.CodTabelaFin = ManterProposta.Financiamento.CodTabelaFin;
                    veiNegociacaoPropostaModel.Codigo = ManterProposta.Financiamento.Codigo;
                    veiNegociacaoPropostaModel.TaxaRetorno = ManterProposta.Financiamento.TaxaRetorno;
                }
                else
                {
                    veiNegociacaoPropostaModel.QtdParcelas = 0;
                    veiNegociacaoPropostaModel.ValParcelas = 0;
                    veiNegociacaoPropostaModel.ValRetornoFinanc = 0;
                    veiNegociacaoPropostaModel.ValOutrosRetFin = 0;
                    veiNegociacaoPropostaModel.ValComissaoFin = 0;
                    veiNegociacaoPropostaModel.ValRetTacFin = 0;
                    veiNegociacaoPropostaModel.ValPlusFin = 0;
                    veiNegociacaoPropostaModel.ValSeguroFin = 0;
                    veiNegociacaoPropostaModel.TabelaRetorno = "";
                    veiNegociacaoPropostaModel.TaxaFinanc = 0;
                    veiNegociacaoPropostaModel.FatorParcela = 0;
                    veiNegociacaoPropostaModel.CodTabelaFin = "";
                    veiNegociacaoPropostaModel.Codigo = null;
                    veiNegociacaoPropostaModel.TaxaRetorno = 0;
                }

                // The proposal number is set only on the new-row path and only right before the
                // insert; an existing row keeps the key it was read with.
                if (veiNegociacaoPropostaModel.Proposta == -1)
                {
                    veiNegociacaoPropostaModel.Proposta = iLcProposta;
                    veiNegociacaoModulo.PostVeiNegociacao(veiNegociacaoPropostaModel);
                }
                else
                    veiNegociacaoModulo.PutVeiNegociacao(veiNegociacaoPropostaModel);

                return veiNegociacaoPropostaModel.Negociacao;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao gravar Negociação. " + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Replaces every payment of negotiation 1 of the proposal. The old rows are read first,
        /// then all are deleted, then each condition with a non-zero value is posted again,
        /// followed by a financing row when a balance is financed. Errors are rethrown as a
        /// BeltaroException prefixed "Falha ao gravar Pagamento.", and that includes the
        /// advance-shortfall error raised inside the loop.
        /// </summary>
        private void GravaPagamento(ManterPropostaRequest ManterProposta, int iLcProposta)
        {
            try
            {
                int NumeroPagamento = 0;

                // The old rows are kept in memory before the delete so bank-slip payments can take
                // back the title data they had (see the "B" branch below).
                List<VeiPagamentoModel> pagamentosAntigos = veiPagamentoModulo.ObterVeiPagamentos(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, 1);
                veiPagamentoModulo.DeleteVeiPagamento(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, 1);

                VeiAvaliacaoPropostaModulo veiAvaliacaoPropostaModulo;
                AdiantamentoModulo adiantamentoModulo;

                if (ManterProposta.CondicoesPagamento != null && ManterProposta.CondicoesPagamento.Count > 0)
                {
                    veiAvaliacaoPropostaModulo = new VeiAvaliacaoPropostaModulo();
                    adiantamentoModulo = new AdiantamentoModulo();

                    foreach (var condicao in ManterProposta.CondicoesPagamento)
                    {
                        // The counter moves forward before the zero-value check, so skipped
                        // conditions still use a number. Example: three conditions worth 500, 0
                        // and 300 are saved as payments 1 and 3, and a financed balance then
                        // becomes payment 4.
                        NumeroPagamento++;

                        if (condicao.ValPagamento == 0)
                            continue;

                        // A missing description is filled from the condition's description only
                        // for non-appraisal payments. Appraisal payments get their own text
                        // further down.
                        if (string.IsNullOrEmpty(condicao.DesPagamento))
                            if ((condicao.Avaliacao ?? 0) <= 0)
                                condicao.DesPagamento = condicao.DesCondicao;

                        VeiPagamentoModel veiPagamentoModel = new VeiPagamentoModel
                        {
                            Empresa = ManterProposta.Empresa,
                            Revenda = ManterProposta.Revenda,
                            Proposta = iLcProposta,
                            Negociacao = 1,
                            NumeroPagamento = NumeroPagamento,
                            Condicao = condicao.Condicao,
                            Identificacao = "AUT",
                            ValPagamento = condicao.ValPagamento,
                            DtaVencimento = (condicao.DtaVencimento ?? new FatCondicaoDiasModulo().CalculaDataVencimento(ManterProposta.Empresa, condicao.Condicao)).Date,
                            DesPagamento = condicao.DesPagamento,
                            Situacao = 'N'
                        };

                        // Comando 'T' asks for the payment type code. The branches below react to
                        // it: types matching A|H|R draw on an advance, and type "B" reuses a
                        // previous title.
                        string tipoPagamento = fatCondicoesPagamentoModulo.ObterTipoPagto(ManterProposta.Empresa, condicao.Condicao, Comando: 'T');

                        // Advance-backed payments are checked only for positive values. The link
                        // keys are copied onto condicao.Adiantamento before the available balance
                        // is asked for, so the check sees which payment the advance is being used
                        // for.
                        if (tipoPagamento.Match("A|H|R").Success && condicao.ValPagamento > 0)
                        {
                            condicao.Adiantamento.EmpresaPagamento = veiPagamentoModel.Empresa;
                            condicao.Adiantamento.RevendaPagamento = veiPagamentoModel.Revenda;
                            condicao.Adiantamento.Proposta = veiPagamentoModel.Proposta;
                            condicao.Adiantamento.Negociacao = veiPagamentoModel.Negociacao;
                            condicao.Adiantamento.NumeroPagamento = veiPagamentoModel.NumeroPagamento;

                            decimal ValorDisponivel = adiantamentoModulo.ValorDisponivelAdiantamento(condicao);

                            // Example: an advance with 1,000 available cannot pay 1,200. The
                            // exception stops the whole rebuild, after the old rows have already
                            // been deleted and any earlier payments in this loop posted.
                            if (ValorDisponivel < condicao.ValPagamento)
                            {
                                string error = $"Valor do Adiantameto disponível [{ValorDisponivel}] menor que valor do pagamento [{condicao.ValPagamento}].";

                                throw new BeltaroException(error);
                            }

                            // The advance's title, duplicate, title dealership, client and type
                            // are copied so the payment row points at the financial title it
                            // consumes.
                            veiPagamentoModel.Titulo = condicao.Adiantamento.Titulo;
                            veiPagamentoModel.Duplicata = condicao.Adiantamento.Duplicata;
                            veiPagamentoModel.RevendaTitulo = condicao.Adiantamento.RevendaTitulo;
                            veiPagamentoModel.Cliente = condicao.Adiantamento.Cliente;
                            veiPagamentoModel.Tipo = condicao.Adiantamento.Tipo;
                        }

                        // For type "B", an old payment with the same condition, value and due date
                        // and an existing title (Titulo > 0) passes its title data to the new row.
                        // This keeps an already issued title linked when the payments are rebuilt
                        // unchanged.
                        if (tipoPagamento == "B" && pagamentosAntigos != null && pagamentosAntigos.Count > 0)
                        {
                            int NumeroPagamentoAnt = 0;
                            foreach (VeiPagamentoModel pagamentoAntigo in pagamentosAntigos)
                            {
                                if (pagamentoAntigo.Condicao == veiPagamentoModel.Condicao
                                    && pagamentoAntigo.ValPagamento == veiPagamentoModel.ValPagamento
                                    && pagamentoAntigo.DtaVencimento == veiPagamentoModel.DtaVencimento
                                    && pagamentoAntigo.Titulo > 0)
                                {
                                    veiPagamentoModel.Titulo = pagamentoAntigo.Titulo;
                                    veiPagamentoModel.Duplicata = pagamentoAntigo.Duplicata;
                                    veiPagamentoModel.Cliente = pagamentoAntigo.Cliente;
                                    veiPagamentoModel.Tipo = pagamentoAntigo.Tipo;
                                    veiPagamentoModel.RevendaTitulo = pagamentoAntigo.RevendaTitulo;
                                    NumeroPagamentoAnt = pagamentoAntigo.NumeroPagamento;
                                    break;
                                }
                            }
                            // The matched old payment is removed from the list so it cannot be
                            // matched again. With two equal installments, each new row then takes
                            // a different old title.
                            if (NumeroPagamentoAnt > 0)
                            {
                                var index = pagamentosAntigos.FindIndex(x => x.NumeroPagamento == NumeroPagamentoAnt);
                                pagamentosAntigos.RemoveAt(index);
                            }
                        }

                        // An appraised vehicle used as payment: the appraisal is marked as
                        // selected for this proposal, and the row is identified by the appraisal
                        // number padded to seven digits. Example: appraisal 123 gives
                        // "AV.0000123".
                        if ((condicao.Avaliacao ?? 0) > 0)
                        {
                            new VeiAvaliacaoModulo().ConfirmaSelecao(veiPagamentoModel.Empresa, veiPagamentoModel.Revenda, condicao.Avaliacao.Value, iLcProposta);
                            veiPagamentoModel.Identificacao = $"AV.{condicao.Avaliacao.Value.ToString().PadLeft(7, '0')}";
                            veiPagamentoModel.IdentificacaoFord = $"AV.{condicao.Avaliacao.Value.ToString().PadLeft(7, '0')}";
                            if (string.IsNullOrEmpty(condicao.DesPagamento))
                                veiPagamentoModel.DesPagamento = $"AVALIAÇÃO [{condicao.Avaliacao.Value.ToString().PadLeft(7, '0')}]";
                            // Without an explicit due date, an appraisal payment is due on the
                            // appraisal's validity date. This replaces the condition-based date
                            // set when the row was built.
                            veiPagamentoModel.DtaVencimento = (condicao.DtaVencimento ?? new VeiAvaliacaoModulo()
                                .ObterDtaValidade(ManterProposta.Empresa, condicao.Avaliacao.Value)).Date;
                            veiPagamentoModel.Avaliacao = condicao.Avaliacao.Value;
                            veiPagamentoModel.EmpresaAvaliacao = veiPagamentoModel.Empresa;
                            veiPagamentoModel.DtaVinculoAvaliacao = DateTime.Now;

                            // The proposal–appraisal link is inserted only if it is not there yet,
                            // so saving the same proposal again does not add duplicate links.
                            if (!veiAvaliacaoPropostaModulo.ExisteAvaliacaoProposta(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, condicao.Avaliacao.Value))
                            {
                                VeiAvaliacaoPropostaModel veiAvaliacaoPropostaModel = new VeiAvaliacaoPropostaModel
                                {
                                    Empresa = ManterProposta.Empresa,
                                    Revenda = ManterProposta.Revenda,
                                    Proposta = iLcProposta,
                                    Avaliacao = condicao.Avaliacao.Value
                                };

                                veiAvaliacaoPropostaModulo.PostVeiAvaliacaoProposta(veiAvaliacaoPropostaModel);
                            }
                        }

                        veiPagamentoModulo.PostVeiPagamento(veiPagamentoModel);
                    }
                }

                // The financed balance becomes one more payment numbered after the last condition,
                // due today. Its condition comes from the financing data or, when that is null,
                // from the parameter's default financing condition (or zero when the parameter is
                // unset).
                if ((ManterProposta.SaldoFinanciar ?? 0) > 0)
                {
                    NumeroPagamento++;

                    VeiPagamentoModel veiPagamentoModel = new VeiPagamentoModel
                    {
                        Empresa = ManterProposta.Empresa,
                        Revenda = ManterProposta.Revenda,
                        Proposta = iLcProposta,
                        Negociacao = 1,
                        NumeroPagamento = NumeroPagamento,
                        Condicao = ManterProposta.Financiamento.Condicao ?? VeiParametros.CondicaoFinanciamento.GetValueOrDefault(),
                        Identificacao = "AUT",
                        ValPagamento = ManterProposta.SaldoFinanciar ?? 0,
                        Situacao = 'N',
                        DtaVencimento = DateTime.Now.Date,
                        DesPagamento = "FINANCIAMENTO"
                    };

                    veiPagamentoModulo.PostVeiPagamento(veiPagamentoModel);
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao gravar Pagamento. " + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// A Sequencia of zero means no formation entry, and nothing is done. Otherwise the
        /// contact's current formation link is cleared before the given sequence is tied to the
        /// contact and proposal, so the contact ends up with only the new link.
        /// </summary>
        private void AtualizarFormacao(int Empresa, int Revenda, int Sequencia, int Contato, int Proposta)
        {
            if (Sequencia != 0)
            {
                var formacaoModulo = new VeiFormacaoModulo();
                formacaoModulo.PutVeiFormacaoLimparProposta(Empresa, Revenda, Contato);
                formacaoModulo.PutVeiFormacaoProposta(Sequencia, Contato, Proposta);
            }
        }

        /// <summary>
        /// Creates an order only for firm-order proposals. The request must then carry manufacture
        /// and model years, because .Value on a null nullable throws. Pedido 0 and Situacao 0 go
        /// into the new order; the number returned by PostVeiPedido is the one written back onto
        /// the proposal. ForcaNovoPedido is passed through unchanged.
        /// </summary>
        private void GravaPedido(ManterPropostaRequest ManterProposta, int iLcProposta, bool ForcaNovoPedido = false)
        {
            if (ManterProposta.PropostaFirmOrder)
            {
                VeiPedidoModulo veiPedidoModulo = new VeiPedidoModulo();

                // Order, validation and revalidation dates are worked out for the model at this
                // company and dealership, starting from an all-null date set.
                var pendDtasValRev = veiPedidoModulo.ObterDatasValidacao(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Modelo, new PedidoDtasValRev(null, null, null));

                VeiPedidoModel veiPedidoModel = new VeiPedidoModel
                {
                    Empresa = ManterProposta.Empresa,
                    RevendaOrigem = ManterProposta.Revenda,
                    Pedido = 0,
                    Situacao = 0,
                    TipoPedido = "F",
                    Modelo = ManterProposta.Modelo,
                    AnoFabricacao = ManterProposta.AnoFabrica.Value,
                    AnoModelo = ManterProposta.AnoModelo.Value,
                    Cor = ManterProposta.CorExterna,
                    CorInterna = ManterProposta.CorInterna,
                    Combustivel = ManterProposta.Combustivel.ToString().ToUpper(),
                    DtaPedido = pendDtasValRev.DtaPedido,
                    DtaValidacao = pendDtasValRev.DtaValidacao,
                    DtaRevalidacao = pendDtasValRev.DtaRevalidacao
                };

                int NumeroPedido = veiPedidoModulo.PostVeiPedido(veiPedidoModel, iLcProposta, ForcaNovoPedido);
                veiPedidoModulo.GravaPedidoProposta(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, NumeroPedido);
            }
        }

        /// <summary>
        /// Returns the text of one standard observation for the company and dealership as a single
        /// scalar value. The maintenance read below strips this text out of the proposal's
        /// observation.
        /// </summary>
        public string ObterObservacaoPadrao(int Empresa, int Revenda, int ObservacaoPadrao)
        {
            string sql = $" select OBSERVACAO from GER_OBSERVACAO_PADRAO where EMPRESA = {Empresa} and REVENDA = {Revenda} and OBSERVACAO_PADRAO = {ObservacaoPadrao}";

            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// Reads the contact's department as an int scalar, keyed by company, dealership and
        /// contact.
        /// </summary>
        private int ObterCacContatoDepartamento(int Empresa, int Revenda, int Contato)
        {
            string sql = @$"select DEPARTAMENTO from CAC_CONTATO where EMPRESA = {Empresa} and REVENDA = {Revenda} and CONTATO = {Contato}";

            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        /// <summary>
        /// Sets the department of one contact. Failures are rethrown as a BeltaroException that
        /// keeps the original message.
        /// </summary>
        private void AtualizarCacContatoDepartamento(int Empresa, int Revenda, int Contato, int Departamento)
        {
            try
            {
                string sqlCacContato = $@"UPDATE CAC_CONTATO SET DEPARTAMENTO = {Departamento}
                              WHERE EMPRESA = {Empresa}
                                AND REVENDA = {Revenda}
                                AND CONTATO = {Contato}";

                Conexao.GetInstance().ManipulasiData(sqlCacContato);

            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao atualizar departamento CAC_CONTATO. " + e.Message);
            }
        }

        /// <summary>
        /// Loads the proposal tied to a contact for editing. The payment, observation, percentage
        /// and total work runs only when a proposal exists (Proposta &gt; 0); otherwise the result
        /// holds just what GetDadosManutencaoProposta returned, possibly null.
        /// </summary>
        public DadosManutencaoPropostaResult ObterDadosManutencaoProposta(int Empresa, int Revenda, int Contato)
        {
            DadosManutencaoPropostaResult result = new DadosManutencaoPropostaResult();
            result.DadosProposta = GetDadosManutencaoProposta(Empresa, Revenda, Contato);

            if (result.DadosProposta != null && result.DadosProposta.Proposta > 0)
            {
                // Payments and financing are read for the proposal's own negotiation number, not a
                // fixed one.
                var condicoesPagamentoFinanciamento = GetPagamentos(Empresa, Revenda, result.DadosProposta.Proposta, result.DadosProposta.Negociacao);

                // CondicoesPagamento stays null when there are no payment rows, and the entry
                // total then falls to zero below.
                if (condicoesPagamentoFinanciamento.CondicoesPagamento != null && condicoesPagamentoFinanciamento.CondicoesPagamento.Count > 0)
                {
                    result.CondicoesPagamento = new List<PropostaCondicaoPagamentoResult>();
                    result.CondicoesPagamento.AddRange(condicoesPagamentoFinanciamento.CondicoesPagamento);
                }

                if (condicoesPagamentoFinanciamento.Financiamento != null)
                {
                    result.Financiamento = new FinanciamentoModel();
                    result.Financiamento = condicoesPagamentoFinanciamento.Financiamento;
                }
                

                // The parameters must be loaded for the proposal's company and dealership before
                // VeiParametros is read. The two configured standard observations are then removed
                // from the stored text, and Replace drops every occurrence, so only the free text
                // reaches the screen.
                if (!string.IsNullOrEmpty(result.DadosProposta.Observacao))
                {
                    CarregarVeiParametros(result.DadosProposta.Empresa, result.DadosProposta.Revenda);
                    string observacaoPadrao = "";

                    // -1 stands in for an unset parameter, so a null ObservacaoProposta skips the
                    // lookup.
                    if (VeiParametros.ObservacaoProposta.GetValueOrDefault(-1) != -1)
                    {
                        observacaoPadrao = ObterObservacaoPadrao(VeiParametros.Empresa, VeiParametros.Revenda, VeiParametros.ObservacaoProposta.Value);
                    }

                    if (!string.IsNullOrEmpty(observacaoPadrao))
                    {
                        result.DadosProposta.Observacao = result.DadosProposta.Observacao.Replace(observacaoPadrao, "");
                    }

                    observacaoPadrao = "";
                    if (VeiParametros.ObservacaoProposta1.GetValueOrDefault(-1) != -1)
                    {
                        observacaoPadrao = ObterObservacaoPadrao(VeiParametros.Empresa, VeiParametros.Revenda, VeiParametros.ObservacaoProposta1.Value);
                    }

                    if (!string.IsNullOrEmpty(observacaoPadrao))
                    {
                        result.DadosProposta.Observacao = result.DadosProposta.Observacao.Replace(observacaoPadrao, "");
                    }
                }

                // The entry is the sum of all payment values read back. Example: payments of
                // 10,000 and 10,000 give a TotalEntrada of 20,000.
                if (result.CondicoesPagamento != null && result.CondicoesPagamento.Count > 0)
                {
                    result.DadosProposta.TotalEntrada = result.CondicoesPagamento.Sum(x => x.ValPagamento);
                }
                else
                {
                    result.DadosProposta.TotalEntrada = 0;
                }

                result.DadosProposta.ValEntrada = result.DadosProposta.TotalEntrada;  //Entrada  é o mesmo que TotalEntrada

                // The entry percentage is measured against the subtotal after discount. Example:
                // entry 20,000, SubTotal 105,000 and discount 5,000 give 20,000 × 100 / 100,000 =
                // 20 before rounding. It stays 0 when either the entry or the subtotal is not
                // positive.
                if (result.DadosProposta.ValEntrada > 0 && result.DadosProposta.SubTotal > 0)
                    result.DadosProposta.PerEntrada = CNPUtils.RoundToCNP((double)((result.DadosProposta.ValEntrada * 100) / (result.DadosProposta.SubTotal - (result.DadosProposta.ValDesconto ?? 0))), -2);
                else
                    result.DadosProposta.PerEntrada = 0;

                // The discount percentage uses the subtotal before discount. Example: discount
                // 5,000 on SubTotal 100,000 gives 5 before rounding.
                if ((result.DadosProposta.ValDesconto ?? 0) > 0 && result.DadosProposta.SubTotal > 0)
                    result.DadosProposta.PerDesconto = CNPUtils.RoundToCNP((double)(((result.DadosProposta.ValDesconto ?? 0) * 100) / result.DadosProposta.SubTotal), -2);
                else
                    result.DadosProposta.PerDesconto = 0;


                NegociacaoFaaModulo negociacaoFaaModulo = new NegociacaoFaaModulo();

                var veiAcessorioNegociacaoModulo = new VeiAcessorioNegociacaoModulo();

                // Accessories are read for the same proposal and negotiation, and their sum is the
                // proposal's accessories value.
                result.Acessorios = veiAcessorioNegociacaoModulo.ObterObjetosVeiAcessorioNegociacaoModel(result.DadosProposta.Empresa, result.DadosProposta.Revenda, result.DadosProposta.Proposta, result.DadosProposta.Negociacao, null);

                ParametrosSomaSubTotal<ObjetoAcessorioModel> parametrosSomaSubTotal = new ParametrosSomaSubTotal<ObjetoAcessorioModel>()
                {
                    Empresa = result.DadosProposta.Empresa,
                    Revenda = result.DadosProposta.Revenda,
                    Opcionais = new List<ParametrosOpcionaisModel>(),
                    Acessorios = result.Acessorios
                };

                result.DadosProposta.ValAcessorios = negociacaoFaaModulo.SomaSubTotal<ObjetoAcessorioModel>(parametrosSomaSubTotal).SubTotal;

                // Example: SubTotal 100,000 + freight 1,000 + insurance 500 + accessories 2,000 −
                // bonus 0 − discount 5,000 = 98,500. Null amounts count as zero.
                result.DadosProposta.ValTotal = result.DadosProposta.SubTotal + result.DadosProposta.ValFrete.GetValueOrDefault()
                    + result.DadosProposta.ValSeguro.GetValueOrDefault() + result.DadosProposta.ValAcessorios.GetValueOrDefault()
                    - result.DadosProposta.ValBonus.GetValueOrDefault() - result.DadosProposta.ValDesconto.GetValueOrDefault();

            }

            return result;
        }
    }
}
