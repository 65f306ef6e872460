/*
 * Serves the mobile app's valuation of a workshop service order: it loads the order, lists, adds
 * and removes its payment forms, closes it and issues the vehicle entry note. Each public method
 * creates its response first and wraps its work in try/catch. Any exception, including the
 * BeltaroException thrown by the helpers, therefore comes back as Erro 1 with its message and
 * never reaches the caller. Inputs are resolved the same way everywhere: a strict
 * "empresa.revenda" branch code, a numeric order code, and the order's contact, which the shared
 * workshop routines key on.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Mobile.Modulo
{
    /// <summary>
    /// Valuation of a workshop service order (the former ValorizacaoOs library): loading the
    /// order, its payment forms, closing it and the vehicle entry note. Every call answers with
    /// the shared status block: Erro above 0 and the messages when it fails.
    /// </summary>
    public class ValorizacaoOsDLLModulo : BaseModulo
    {
        /// <summary>
        /// Origin "Fechamento de Ordem de Serviço" of the shared payment-form routines.
        /// </summary>
        private const int CODIGO_ORIGEM_FECHAMENTO_OS = 26;
        /// <summary>
        /// When FranquiaChecked is set, this type replaces the requested service type, both in the
        /// payment-form data and in the closing. The deductible part is then listed, paid and
        /// closed as its own service type.
        /// </summary>
        private const string TIPO_SERVICO_FRANQUIA = "F";

        public ValorizacaoOsDLLModulo() : this(null)
        {
        }

        public ValorizacaoOsDLLModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Issues the vehicle entry note of the order through the workshop's own routine, in the
        /// mode the workshop settings give for the order's customer ("R" a real invoice, any other
        /// a free-description document).
        /// </summary>
        public GeraNotaEntradaVeiculoResponse GeraNotaEntradaVeiculo(GeraNotaEntradaVeiculoRequest request)
        {
            // Created before the try so that every path, failing or not, returns a response with a
            // Resposta.
            var response = new GeraNotaEntradaVeiculoResponse();

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);
                // Throws when the order is not registered, or when its contact has no customer.
                // The catch turns either case into Erro 1 before any note is issued.
                long contato = ObterContatoOs(empresa, revenda, request.CodigoOs);

                int? cliente = new CacContatoModulo(DbContext).ObterCliente(empresa, revenda, contato);
                if (cliente == null)
                {
                    throw new BeltaroException($"Cliente do contato {contato} não encontrado.");
                }

                var fatClienteModulo = new FatClienteModulo(DbContext);
                // The customer's person type, and whether the customer's UF differs from the
                // revenda's UF, select which workshop print setting applies. The same order can
                // therefore get a different mode for another customer.
                bool pessoaJuridica = fatClienteModulo.ObterTipoPessoa(cliente.Value) == TipoPessoaEnum.Juridica;
                bool foraEstado = fatClienteModulo.ObterUf(cliente.Value) != GerRevendaModulo.GetUF(empresa, revenda);

                var config = new OfiParametroModulo(DbContext).ObterImpressaoNFVeiculosOS(empresa, revenda, true, pessoaJuridica, foraEstado);
                // Only an "R" setting stays "R". Any other value, or no configuration at all,
                // becomes "S".
                string geraNFVeiculoOS = config?.ImpressaoNFVeiculosOSBD == "R" ? "R" : "S";

                // The vehicle value is converted to double for this call. The "E" argument, the
                // contact and the user are passed as given.
                new OfiOrdemServicoModulo(DbContext).GeraNotaEntradaVeiculo(empresa, revenda, contato, "E", geraNFVeiculoOS, (double)request.ValorVeiculo, request.Usuario);

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// The order with its requests (each with its parts and services), the customer's address
        /// and phone, the deductible and the retained ICMS of the parts.
        /// </summary>
        public CarregarOsResponse CarregarOS(CarregarOSRequest request)
        {
            var response = new CarregarOsResponse();

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);
                int nroOs = ObterNroOs(request.CodigoOs);

                var ordemServico = new OfiOrdemServicoModulo(DbContext).ObterOrdemServico(empresa, revenda, nroOs);
                // A null list of requests, or of parts within a request, is treated as empty, so
                // an order without them still loads. The flattened parts feed the ICMS totals.
                var solicitacoes = ordemServico.Solicitacoes ?? new List<OfiSolicitacaoOsComItemModel>();
                var pecas = solicitacoes.SelectMany(s => s.Pecas ?? new List<OfiPecaOSModel>()).ToList();

                // A request's responsible is the mechanic of its first service that has one, and a
                // part's description prefers DescricaoItem. Null amounts count as 0. The
                // deductible always has tax 0. The ICMS block puts the sum of retained ICMS over
                // all parts of all requests into both the total and the tax, with discount 0:
                // parts with 1.50 and 2.25 give "3,75" in both fields.
                var detalhe = new OrdemServicoDetalhadaResponse
                {
                    DataEmissao = ordemServico.DtaEmissao.ToString("dd/MM/yyyy"),
                    Reclamacoes = solicitacoes.Select(s => new ReclamacoResponse
                    {
                        NroReclamacao = s.NroSolicitacao.ToString(),
                        DescricaoReclamacao = s.DesSolicitacao,
                        TipoServico = s.TipoServico,
                        ResponsavelServico = s.Servicos?.FirstOrDefault(x => x.Mecanico != null)?.Mecanico?.ToString(),
                        Pecas = (s.Pecas ?? new List<OfiPecaOSModel>()).Select(p => new PecaResponse
                        {
                            Codigo = p.ItemEstoquePub,
                            Descricao = p.DescricaoItem ?? p.Descricao,
                            Quantidade = FormataValor(p.Quantidade),
                            ValorUnitario = FormataValor(p.ValUnitario),
                            PorcentagemDesconto = FormataValor(p.PerDesconto ?? 0),
                            ValorDesconto = FormataValor(p.ValDesconto ?? 0),
                            ValorImposto = FormataValor(p.ValIPI ?? 0),
                            ICMSRetido = FormataValor(p.ValorICMSRetido ?? 0),
                            TotalItem = FormataValor(TotalPeca(p)),
                            Romaneio = p.NroRequisicao?.ToString(),
                            Data = p.DtaRequisicao?.ToString("dd/MM/yyyy"),
                            Solicitante = p.Vendedor.ToString(),
                            TipoServico = p.TipoServico
                        }).ToList(),
                        Servicos = (s.Servicos ?? new List<OfiServicoOSModel>()).Select(x => new ServicoResponse
                        {
                            CodigoServico = x.Servico.ToString(),
                            CodigoServicoPublico = x.MaoDeObra,
                            Descricao = x.Descricao,
                            QuantidadeItem = (double)x.Quantidade,
                            ValorUnitario = FormataValor(x.ValServico)
                        }).ToList()
                    }).ToList(),
                    Franquia = new FranquiaResponse
                    {
                        TotalItem = FormataValor((decimal)(ordemServico.ValFranquia ?? 0)),
                        ValorDesconto = FormataValor((decimal)(ordemServico.DescontoFranquia ?? 0)),
                        ValorImposto = FormataValor(0)
                    },
                    IcmsRetido = new IcmsRetidoResponse
                    {
                        TotalItem = FormataValor(pecas.Sum(p => p.ValorICMSRetido ?? 0)),
                        ValorDesconto = FormataValor(0),
                        ValorImposto = FormataValor(pecas.Sum(p => p.ValorICMSRetido ?? 0))
                    }
                };

                // Address and phone are filled only when the contact has a customer and its data
                // are found. Otherwise they stay null and the load still succeeds.
                int? cliente = new CacContatoModulo(DbContext).ObterCliente(empresa, revenda, ordemServico.Contato);
                if (cliente != null)
                {
                    var fatClienteModulo = new FatClienteModulo(DbContext);
                    var dadosCliente = fatClienteModulo.GetFatCliente(cliente.Value);
                    if (dadosCliente != null)
                    {
                        // Joins only the non-blank delivery fields with ", ", so a missing number,
                        // complement or district leaves no empty slot.
                        detalhe.EnderecoCliente = string.Join(", ", new[] { dadosCliente.LogradouroEntrega, dadosCliente.NumeroEntrega?.ToString(), dadosCliente.ComplementoEntrega,
                                                                            dadosCliente.BairroEntrega, dadosCliente.MunicipioEntrega, dadosCliente.UfEntrega }
                                                                      .Where(x => !string.IsNullOrWhiteSpace(x)));
                    }

                    var contatoCliente = fatClienteModulo.ObterDadosContatoCliente(cliente.Value, null);
                    if (contatoCliente?.Telefone != null)
                    {
                        // With a DDD, the phone reads as the DDD in parentheses, a space and the
                        // number; without one, just the number.
                        detalhe.TelefoneCliente = contatoCliente.DddTelefone != null ? $"({contatoCliente.DddTelefone}) {contatoCliente.Telefone}" : contatoCliente.Telefone.ToString();
                    }
                }

                response.OrdemServicoDetalhada = detalhe;
                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// The payment conditions offered for the order, the forms already chosen for its invoice
        /// (the deductible one when FranquiaChecked), the order total, what is already paid and
        /// the difference, and whether the customer has advances.
        /// </summary>
        public BuscarFormasPagamentoResponse BuscarFormasPagamento(BuscarFormasPagamentoRequest request)
        {
            var response = new BuscarFormasPagamentoResponse();

            try
            {
                // Throws for a bad branch, a non-numeric order or an unregistered order. A contact
                // without a customer goes on with customer 0.
                var dados = MontaDadosCondicoesPagamento(request.Filial, request.CodigoOs, request.TipoServico, request.FranquiaChecked, request.Usuario);
                var formasPagamentoModulo = new FormasPagamentoModulo(DbContext, new ProcessaFechamentoOsModulo(DbContext));

                // The offered conditions and the totals below both come from this one call.
                var formas = formasPagamentoModulo.ListaCondicoesPagamento(dados, null, new FuncoesGeraisOficinaApplicationModulo(DbContext));

                // Only 'S' sets the credit-block and approval flags. Due dates are enabled only
                // when the condition has at least one payment, so a missing count disables them.
                response.FormasDisponiveis = (formas.ListaCondicaoPagamento ?? new List<DTO.Models.Pecas.Compartilhado.OfiFormaPagamentoModel>()).Select(c => new FormasDisponiveisResponse
                {
                    Condicao = c.Condicao,
                    Descricao = c.DescricaoPagamento,
                    Tipo = c.TipoPagamento.ToString(),
                    Parcelas = c.NumeroPagamentos?.ToString(),
                    DataBasePag = c.DataBasePagamento?.ToString(),
                    BloqCredito = c.BloqueiaCredito == 'S',
                    SolicitaAprov = c.SolicitaAprovacao == 'S',
                    HabilitaVencimento = (c.NumeroPagamentos ?? 0) > 0
                }).ToList();

                // The counter is derived from the service type, "F" for the deductible included.
                // It selects which of the contact's saved forms come back.
                int contador = OfiFormaPagamentoModulo.ContadorPorTipoServico(dados.TipoServicoOS);
                response.FormasSelecionadas = new OfiFormaPagamentoModulo(DbContext).ObterFormaPagamentoAtendimento(dados.Empresa, dados.Revenda, dados.Contato, contador)
                    .Select(f => new FormasSelecionadasResponse
                    {
                        Condicao = f.Condicao,
                        NroDias = f.NroDias,
                        Valor = Convert.ToInt32(f.Valor),
                        Descricao = f.DescricaoCondicao
                    }).ToList();

                var valores = formas.Valores;
                // Convert.ToInt32 rounds these amounts, like the chosen forms' values above, to
                // whole units with ties to even, so the cents are lost: 1234.56 gives 1235, 10.5
                // gives 10 and 11.5 gives 12.
                response.ValorItens = Convert.ToInt32(valores.Total);
                response.Pagamentos = Convert.ToInt32(valores.Pagamentos);
                response.Diferenca = Convert.ToInt32(valores.Diferenca);
                // True when the check returns any positive count.
                response.PossuiAdiantamento = formasPagamentoModulo.VerificaSePossuiAdiantamento(dados) > 0;

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// Adds the chosen condition to the order's payment forms through the shared validation
        /// and insertion of payment conditions.
        /// </summary>
        public SelecionarFormaPagamentoResponse SelecionarFormaPagamento(SelecionarFormaPagamentoRequest request)
        {
            var response = new SelecionarFormaPagamentoResponse
            {
                SolicitacoesAprovacao = new List<SolicitacoesAprovacaoResponse>(),
                Adiantamentos = new List<DTO.Responses.Mobile.AdiantamentoResponse>()
            };

            try
            {
                var dados = MontaDadosCondicoesPagamento(request.Filial, request.CodigoOs, request.TipoServico, request.FranquiaChecked, request.Usuario);
                var formasPagamentoModulo = new FormasPagamentoModulo(DbContext, new ProcessaFechamentoOsModulo(DbContext));

                // The condition must be among those offered for the order right now. A code that
                // is not in the list, or a missing list, throws before anything is validated or
                // saved.
                var condicao = formasPagamentoModulo.ListaCondicoesPagamento(dados, null, new FuncoesGeraisOficinaApplicationModulo(DbContext))
                                                    .ListaCondicaoPagamento?.FirstOrDefault(c => c.Condicao == request.Condicao);
                if (condicao == null)
                {
                    throw new BeltaroException($"Condição de pagamento {request.Condicao} não disponível para a ordem de serviço.");
                }

                // The amount still unpaid, read before the insertion so that the percentage below
                // refers to it.
                decimal diferenca = formasPagamentoModulo.ObterValorDiferenca(dados);

                // Validation and insertion happen in this single call. The percentage is the
                // requested value over the remaining difference: 250 of 1000 gives 25. A zero
                // difference gives 0 instead of a division by zero.
                formasPagamentoModulo.ValidacaoCondicaoPagamento(new ValorPagamentoRequest
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Usuario = dados.Usuario,
                    CodigoOrigem = dados.CodigoOrigem,
                    Contato = dados.Contato,
                    NroOs = dados.NroOs,
                    TipoServicoOS = dados.TipoServicoOS,
                    Cliente = dados.Cliente,
                    TipoOperacao = (char)TipoOperacaoType.Venda,
                    Diferenca = diferenca,
                    CondicaoSelecionada = condicao,
                    NumeroDeDias = request.NroDias,
                    Valor = request.Valor,
                    Percentual = diferenca != 0 ? (double)(request.Valor / diferenca * 100) : 0
                });

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// Removes a chosen payment form of the order through the shared removal of conditions.
        /// </summary>
        public RemoverFormaPagamentoResponse RemoverFormaPagamento(RemoverFormaPagamentoRequest request)
        {
            var response = new RemoverFormaPagamentoResponse();

            try
            {
                var dados = MontaDadosCondicoesPagamento(request.Filial, request.CodigoOs, request.TipoServico, request.FranquiaChecked, request.Usuario);

                // The form to remove is identified by its condition, its number of days, its value
                // and the counter derived from the service type. That counter is the same one
                // BuscarFormasPagamento uses to list the chosen forms.
                new FormasPagamentoModulo(DbContext, new ProcessaFechamentoOsModulo(DbContext)).RemoverCondicao(new DadosRemocaoCondicaoModel
                {
                    Empresa = dados.Empresa,
                    Revenda = dados.Revenda,
                    Usuario = dados.Usuario,
                    CodigoOrigem = dados.CodigoOrigem,
                    Contato = dados.Contato,
                    NroOs = dados.NroOs,
                    TipoServicoOS = dados.TipoServicoOS,
                    Condicao = request.Condicao,
                    Contador = OfiFormaPagamentoModulo.ContadorPorTipoServico(dados.TipoServicoOS),
                    NumeroDeDias = request.NroDias,
                    Valor = request.Valor
                });

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// Closes the order (or its deductible part when FranquiaChecked) through the workshop
        /// closing routine, which sends it to the cashier.
        /// </summary>
        public EncerrarOsResponse EncerrarOs(EncerrarOsRequest request)
        {
            var response = new EncerrarOsResponse();

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);
                int nroOs = ObterNroOs(request.CodigoOs);
                long contato = ObterContatoOs(empresa, revenda, request.CodigoOs);
                // The type must be non-empty because its first character is sent as TipoServicoOs.
                // With FranquiaChecked the type is always "F", so this check cannot fail.
                string tipoServicoOs = request.FranquiaChecked ? TIPO_SERVICO_FRANQUIA : request.TipoServico;

                if (string.IsNullOrEmpty(tipoServicoOs))
                {
                    throw new BeltaroException("Tipo de serviço da ordem de serviço não informado.");
                }

                // ClienteNf is null when the contact has no customer. A Reinf code that is missing
                // or not an integer is sent as null. The final false goes to the closing routine
                // as given.
                new ProcessaFechamentoOsModulo(DbContext).ProcessaFechamentoOS(new ProcessaFechamentoOsRequest
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = request.Usuario,
                    NroOs = nroOs,
                    Contato = contato,
                    TipoOs = tipoServicoOs,
                    TipoServicoOs = tipoServicoOs[0],
                    ClienteNf = new CacContatoModulo(DbContext).ObterCliente(empresa, revenda, contato),
                    CodigoPagtoPccReinf = int.TryParse(request.CodigoPagtoPCCReinf, out int codigoPcc) ? codigoPcc : null,
                    CodigoPagtoIrReinf = int.TryParse(request.CodigoPagtoIRReinf, out int codigoIr) ? codigoIr : null
                }, false);

                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// Shared by the three payment-form methods so that they work on identical data. The order
        /// code is parsed twice, here and again inside ObterContatoOs. A missing customer becomes 0
        /// rather than failing, and AplicaValorFranquia mirrors FranquiaChecked.
        /// </summary>
        private DadosCondicoesPagamentoModel MontaDadosCondicoesPagamento(FilialRequest filial, string codigoOs, string tipoServico, bool franquiaChecked, int usuario)
        {
            ObterFilial(filial, out int empresa, out int revenda);
            int nroOs = ObterNroOs(codigoOs);
            long contato = ObterContatoOs(empresa, revenda, codigoOs);
            int? cliente = new CacContatoModulo(DbContext).ObterCliente(empresa, revenda, contato);

            return new DadosCondicoesPagamentoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                CodigoOrigem = CODIGO_ORIGEM_FECHAMENTO_OS,
                Contato = contato,
                NroOs = nroOs,
                TipoServicoOS = franquiaChecked ? TIPO_SERVICO_FRANQUIA : tipoServico,
                Cliente = cliente ?? 0,
                AplicaValorFranquia = franquiaChecked
            };
        }

        /// <summary>
        /// Quantity times unit price, minus the discount, plus IPI and retained ICMS, with missing
        /// amounts counted as 0: 2 × 50.00 − 10.00 + 5.00 + 3.00 = 98.00.
        /// </summary>
        private static decimal TotalPeca(OfiPecaOSModel peca)
        {
            return peca.Quantidade * peca.ValUnitario - (peca.ValDesconto ?? 0) + (peca.ValIPI ?? 0) + (peca.ValorICMSRetido ?? 0);
        }

        /// <summary>
        /// Two decimals with Brazilian separators, so 1234.5 becomes "1.234,50". This differs from
        /// the invariant format that MobileCheckinOficinaModulo returns.
        /// </summary>
        private static string FormataValor(decimal valor)
        {
            return valor.ToString("N2", CultureInfo.GetCultureInfo("pt-BR"));
        }

        /// <summary>
        /// Any non-numeric, empty or out-of-range code throws, quoting the code as received.
        /// </summary>
        private static int ObterNroOs(string codigoOs)
        {
            if (!int.TryParse(codigoOs, out int nroOs))
            {
                throw new BeltaroException($"Ordem de serviço inválida: [{codigoOs}].");
            }

            return nroOs;
        }

        /// <summary>
        /// CodigoFilial is "empresa.revenda", as the callers build it.
        /// </summary>
        private static void ObterFilial(FilialRequest filial, out int empresa, out int revenda)
        {
            // Requires exactly two integer parts. "1.2" passes, while "1", "1.2.3", "a.2" and a
            // null branch all throw with the code quoted.
            var partes = (filial?.CodigoFilial ?? string.Empty).Split('.');

            if (partes.Length != 2 || !int.TryParse(partes[0], out empresa) || !int.TryParse(partes[1], out revenda))
            {
                throw new BeltaroException($"Filial inválida: [{filial?.CodigoFilial}].");
            }
        }

        private long ObterContatoOs(int empresa, int revenda, string codigoOs)
        {
            int nroOs = ObterNroOs(codigoOs);

            long contato = new OfiOrdemServicoModulo(DbContext).ObterContato(empresa, revenda, nroOs);
            // A contact of 0 or less means the order is not registered, and the message carries
            // the parsed order number.
            if (contato <= 0)
            {
                throw new BeltaroException(string.Format("[Erro 2572] Ordem de serviço [{0}] não cadastrada.", nroOs));
            }

            return contato;
        }

        private static RespostaResponse RespostaSucesso()
        {
            return new RespostaResponse { Erro = 0, Mensagens = new List<object>() };
        }

        /// <summary>
        /// Only the top-level exception message is kept, and Erro is 1 for every kind of failure.
        /// </summary>
        private static RespostaResponse RespostaErro(Exception ex)
        {
            return new RespostaResponse { Erro = 1, Mensagens = new List<object> { ex.Message } };
        }
    }
}
