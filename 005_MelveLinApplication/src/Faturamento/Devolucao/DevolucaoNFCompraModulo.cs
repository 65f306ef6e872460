/*
 * Turns a request to return goods from a purchase invoice into an emitted return fiscal note by
 * driving a counter-sale attendance through its steps. GerarNotaFiscalDevolucao loads the return
 * parameters for the dealer, opens a contact, builds the tax question list, changes the contact's
 * transaction, adjusts part quantities, checks the payment condition, confirms the attendance and
 * finally emits the note. The contact id from AbrirContato is the shared state that every later
 * step receives, and each step tags its calls with the CONSIGNADO_COMPRA origin code. During
 * confirmation and emission, Beltaro errors whose status is not 500 are rethrown with the contact
 * number in the message.
 */
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Model;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.Geral.Modulos;

namespace MelveLin.Application.Faturamento.Devolucao
{
    /// <summary>
    /// Each collaborator below is created once per instance, together with its own dependencies,
    /// when the class is constructed.
    /// </summary>
    public class DevolucaoNFCompraModulo : BaseModulo
    {
        private readonly CompartilhadoPecasCRMModulo compartilhadoPecasCRMModulo = new CompartilhadoPecasCRMModulo(null);
        private readonly AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(new BeltaroPromoMotorAlteraOpcaoModulo(), new BeltaroPromoMotorModulo(), null);
        private readonly TelAtendimentoModulo telAtendimentoModulo = new TelAtendimentoModulo(null);
        private readonly FormasPagamentoModulo formasPagamentoModulo = new FormasPagamentoModulo(new ProcessaFechamentoOsModulo());
        private readonly global::MelveLin.Faturamento.Modulo.EmiteNotaModulo emiteNota = new global::MelveLin.Faturamento.Modulo.EmiteNotaModulo();

        /// <summary>
        /// Each step relies on the ones before it. The contact must exist before its transaction is
        /// changed. Quantities and payment are set on the changed transaction. The payment total
        /// becomes the note value passed to EmiteNF.
        /// </summary>
        public string GerarNotaFiscalDevolucao(GeraDevolucaoDadosNFModel request)
        {
            // These return parameters pick the transaction types, payment conditions, tax flags
            // and department used by every later step.
            var parametros = new FatDevolucaoCompraModulo().ObterFatDevolucaCompraDaRevenda(request.Empresa, request.Revenda, request.Cliente, request.TipoTransacao);

            var contato = AbrirContato(request);

            var perguntas = this.PerguntasTransacao(parametros);

            // The transaction data read for the new contact is needed twice. Its TipoTransacao
            // becomes the "previous" transaction. Its SubtipoTransacao 'T' makes later steps use
            // the transfer variants of the parameters.
            var dadosTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(request.Empresa, request.Revenda, contato, (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA);

            this.AlteraTransacao(request, dadosTransacao, parametros, contato, perguntas);

            this.AtualizaPecas(request, contato);

            decimal total = this.IncluiFormaPagamento(request, dadosTransacao, parametros, contato);

            return this.EmiteNF(request, dadosTransacao, contato, parametros, total);
        }

        private long AbrirContato(GeraDevolucaoDadosNFModel request)
        {
            this.ValidaContatoAberto(request);

            DadosCriaAtendimentoModel dadosAtendimento = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Cliente = request.Cliente,
                Usuario = request.Usuario,
                CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA
            };

            // Returns the id of the newly created contact, which the rest of the flow uses as its
            // key.
            return compartilhadoPecasCRMModulo.CriaContato(dadosAtendimento, false);
        }

        /// <summary>
        /// With validaContato set, looks up the highest open contact ('A') linked to the request's
        /// original operation and deletes each of its parts one by one. It returns that contact id,
        /// or 0 when the flag is false or no contact was found.
        /// </summary>
        private long ValidaContatoAberto(GeraDevolucaoDadosNFModel request, bool validaContato = false)
        {
            long contato = 0;

            if (validaContato)
            {
                // The named parameters are bound from the request object's properties, so the
                // request must expose Empresa, Revenda and FatOperacao.
                string sql = @"select max(CONTATO) contato from CAC_CONTATO where EMPRESA = :Empresa and REVENDA = :Revenda and FATOPERACAO_ORIGINAL_PT = :FatOperacao and SITUACAO = 'A'";

                contato = base.DbContext.ExecuteScalar<long>(sql, request);

                if (contato > 0)
                {
                    DadosAdicionaisBalcaoPecas dadosAdicionaisObter = new()
                    {
                        Contato = contato,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda
                    };

                    var pecas = telAtendimentoModulo.ObterListaAtendimentoBalcaoObterPecas(dadosAdicionaisObter);

                    foreach (var peca in pecas)
                    {
                        ExcluirItemOrcamentoRequest request_exc = new ExcluirItemOrcamentoRequest()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = contato,
                            Usuario = request.Usuario,
                            Cliente = request.Cliente,
                            CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA,
                            ItemEstoque = (int)peca.ItemEstoque,
                            Ordem = peca.Ordem
                        };

                        telAtendimentoModulo.AtendimentoBalcaoExcluirPeca(request_exc, null, -1);
                    }
                }
            }

            return contato;
        }

        /// <summary>
        /// INDUSTRIALIZACAO is always the first answer. The others depend on 'S' flags. For
        /// example, RecalcularIcmsRetido 'N', RecalcularIcms 'S' and SomarIcmsImportacao 'S' give
        /// INDUSTRIALIZACAO, ICMS_VALOR_AGREGADO, SOMA_ICMS_FRETE and SOMA_ICMS_NORMAL.
        /// </summary>
        private List<int> PerguntasTransacao(FatDevolucaoCompraModel parametros)
        {
            var perguntas = new List<int>();

            perguntas.Add((int)PerguntasTransacaoPecasEnum.INDUSTRIALIZACAO);

            if (parametros.RecalcularIcmsRetido.Equals('S'))
            {
                perguntas.Add((int)PerguntasTransacaoPecasEnum.ICMS_RETIDO);
            }

            if (parametros.RecalcularIcms.Equals('S'))
            {
                perguntas.Add((int)PerguntasTransacaoPecasEnum.ICMS_VALOR_AGREGADO);
            }

            // The same RecalcularIcms flag that added ICMS_VALOR_AGREGADO also controls
            // SOMA_ICMS_FRETE.
            if (parametros.RecalcularIcms.Equals('S'))
            {
                perguntas.Add((int)PerguntasTransacaoPecasEnum.SOMA_ICMS_FRETE);
            }

            if (parametros.SomarIcmsImportacao.Equals('S'))
            {
                perguntas.Add((int)PerguntasTransacaoPecasEnum.SOMA_ICMS_NORMAL);
            }

            return perguntas;
        }

        private void AlteraTransacao(GeraDevolucaoDadosNFModel request, TipoTransacaoModel dadosTransacao, FatDevolucaoCompraModel parametros, long contato, List<int> perguntas)
        {
            // Subtype 'T' selects the transfer transaction type. Any other subtype uses the normal
            // return transaction type. IncluiFormaPagamento and EmiteNF repeat the same choice, so
            // all three stay consistent.
            string tipoTransacaoAlterar = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.TipoTransacaoTransf : parametros.TipoTransacao;

            ResultadoSelRegistroTransacao result = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Usuario = request.Usuario,
                TipoTransacao = tipoTransacaoAlterar,
                TipoTransacaoAnterior = dadosTransacao.TipoTransacao,
                ConsiderarCustoFinanceiro = false,
                RespostasPerguntas = perguntas
            };

            var resultValidaAlteracao = atendimentoBalcaoModulo.ValidaAlteracoesTransacao(result);

            // The transaction is changed here only when the validation does not report success. In
            // that case it goes through the entry-invoice path and then through AlteraTransacao
            // with the list of items being returned.
            if (!resultValidaAlteracao.AlteracaoTransacaoSucesso)
            {
                // Carries the original invoice's data. A missing entry date becomes DateTime's
                // default value, and a missing out-of-state tax flag becomes 'N'.
                NotaFiscalEntradaRequest nfRequest = new()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contato,
                    Usuario = request.Usuario,
                    TipoTransacao = tipoTransacaoAlterar,
                    DataNotaFiscal = request.DtaEntradaSaida.GetValueOrDefault(),
                    Cliente = request.Cliente,
                    NumeroNotaFiscal = request.NumeroNotaFiscal,
                    SerieNotaFiscal = request.SerieNotaFiscal,
                    Departamento = parametros.Departamento,
                    TipoTransacaoModalNF = request.TipoTransacao,
                    ImportarImpostosForaUF = parametros.ImpostosForaEstado.GetValueOrDefault('N'),
                    TipoTransacaoAnterior = dadosTransacao.TipoTransacao,
                    ConsiderarCustoFinanceiro = false,
                    RespostasPerguntas = perguntas
                };

                atendimentoBalcaoModulo.AlteraTransacaoComNFEntrada(nfRequest);

                var itensDevolucao = new List<string>();

                int contadorItens = 0;

                // Numbers the items 1 to n in request order by writing OrdemDevolucao onto the
                // request's own items. It also builds "ItemEstoque;Ordem" pairs. For example,
                // items (101, 1) and (205, 3) become "101;1,205;3".
                foreach (var item in request.Itens)
                {
                    contadorItens ++;
                    item.OrdemDevolucao = contadorItens;
                    itensDevolucao.Add($"{item.ItemEstoque};{item.Ordem}");
                }

                atendimentoBalcaoModulo.AlteraTransacao(nfRequest, true, string.Join(",", itensDevolucao));
            }            
        }

        private void AtualizaPecas(GeraDevolucaoDadosNFModel request, long contato)
        {
            // Only partially returned items are passed on. An item with Quantidade 5 and
            // QuantidadeDevolucao 2 is included, while one returning all 5 is not. The Select is
            // an identity projection.
            var pecasDevolucao = request.Itens.Where(x => x.QuantidadeDevolucao < x.Quantidade).Select(x=>x).ToList();

            QuantidadeItemOrcamentoRequest request_qtd = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Usuario = request.Usuario,
                Cliente = request.Cliente,
                CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA
            };

            telAtendimentoModulo.AtendimentoBalcaoAlterarQuantidadePecasDevolucao(request_qtd, pecasDevolucao, null);
        }

        /// <summary>
        /// Lists the payment conditions available to the contact and picks the configured return
        /// condition, or its transfer variant. It then validates paying the whole outstanding
        /// difference with that condition and returns that difference as the note total.
        /// </summary>
        private decimal IncluiFormaPagamento(GeraDevolucaoDadosNFModel request, TipoTransacaoModel dadosTransacao, FatDevolucaoCompraModel parametros, long contato)
        {
            string tipoTransacaoAlterar = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.TipoTransacaoTransf : parametros.TipoTransacao;

            var condicaoPagamento = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.CondicaoPagamentoTransf : parametros.CondicaoPagamento;

            var numeroDias = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.NroDiasPagamentoTransf : parametros.NroDiasPagamento;

            DadosCondicoesPagamentoModel condicoesPagamento = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = contato,
                Cliente = request.Cliente,
                TipoTransacao = tipoTransacaoAlterar,
                CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA,
                SomaIcmsNormalEmNotaPecaImportada = parametros.SomarIcmsImportacao.Equals('S'),
                ConsiderarCustoFinanceiro = false,
                ValorDescontoGlobal = 0,
                PercentualDescontoGlobal = 0
            };

            var dadosCondPgto = formasPagamentoModulo.ListaCondicoesPagamento(condicoesPagamento);

            // Find returns null when no listed condition matches the configured code, which leads
            // to the exception below.
            var condPgto = dadosCondPgto.ListaCondicaoPagamento.Find(condicao => condicao.Condicao == condicaoPagamento);

            if (condPgto is null)
            {
                throw new BeltaroParametrosRequestInvalidos("Condição de pagamento parametrizada para devolução não está cadastrada para a transação utilizada ou para o cliente.");
            }

            ValorPagamentoRequest request_pgto = new ValorPagamentoRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = contato,
                CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA,
                Cliente = request.Cliente,
                ClienteEmissaoNf = request.Cliente,
                NotaDespesa = false,
                NumeroDeDias = numeroDias.GetValueOrDefault(),
                DataPagamento = (numeroDias.GetValueOrDefault() > 0) ? DateTime.Now.AddDays(numeroDias.GetValueOrDefault() - 1) : DateTime.Now,
                CondicaoSelecionada = condPgto,
                Diferenca = 0,
                Percentual = 100,
                Valor = dadosCondPgto.Valores.Diferenca,
                TipoOperacao = 'P',
                TipoServicoOS = "B",
                TipoTransacao = tipoTransacaoAlterar
            };

            formasPagamentoModulo.ValidacaoCondicaoPagamento(request_pgto);

            // This is the difference read when the conditions were listed, before validation ran.
            // EmiteNF uses it as ValorTotal.
            return dadosCondPgto.Valores.Diferenca;
        }

        /// <summary>
        /// Builds the confirmation request and validates it. It then sends the attendance to the
        /// cashier or to expedition and checks the returned messages. The fiscal note is generated
        /// only when none of these checks ends the flow early.
        /// </summary>
        private string EmiteNF(GeraDevolucaoDadosNFModel request, TipoTransacaoModel dadosTransacao, long contato, FatDevolucaoCompraModel parametros, decimal totalNota)
        {
            string tipoTransacaoAlterar = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.TipoTransacaoTransf : parametros.TipoTransacao;

            DadosConfirmacaoAtendimento request_conf = new()
            {
                RetornaModalCondicaoPagamento = false,
                Contato = contato,
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = (int)CodigoOrigemAberturaBalcaoPecas.CONSIGNADO_COMPRA,
                ConsiderarCustoFinanceiro = false,
                SomaIcmsNormalEmNotaPecaImportada = parametros.SomarIcmsImportacao.Equals('S'),
                Cliente = request.Cliente,
                ClienteNotaFiscal = request.Cliente,
                AjusteEstorno = 'N',
                DadosNotaFiscal = new FatMovimentoCapaResponse
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NumeroNotaFiscal = request.NumeroNotaFiscal,
                    SerieNotaFiscal = request.SerieNotaFiscal,
                    TipoTransacao = request.TipoTransacao,
                    Contador = request.Contador,
                    CodigoModeloNFUsoFiscal = request.CodigoModeloNFUsoFiscal,
                    NotaFiscalChaveAcesso = request.NfeChaveAcesso,
                    Cliente = request.Cliente
                },
                TipoTransacao= tipoTransacaoAlterar,
                TipoVenda = 'V',
                ValorTotal = totalNota,
                RefereOutraNotaFiscal = 'N'
            };

            CompartilhadoPecasFaturamentoModulo compartilhadoFaturamento = new CompartilhadoPecasFaturamentoModulo();

            ConfirmacaoAtendimentoModel confirmarAtendimento = new ConfirmacaoAtendimentoModel();

            try
            {
                new ValidacoesConfirmarAtendimentoModulo().ValidaSePodeConfirmar(request_conf);

                // SomarIpiTotalNF 'S' is passed as true.
                confirmarAtendimento = compartilhadoFaturamento.InsereFrenteCaixaOuExpedicao(request_conf, 0, parametros.SomarIpiTotalNF.Equals('S'), null, new BeltaroPromoMotorModulo());

                // Items that need a purchase request because they lack stock stop the return.
                // Their descriptions are listed in the message.
                if (confirmarAtendimento.ItensParaSolicitarProvidencia.IsAny())
                {
                    throw new BeltaroParametrosRequestInvalidos($"Iten(s) [{string.Join(", ", confirmarAtendimento.ItensParaSolicitarProvidencia.Select(x => x.DescricaoItemEstoque).ToList())}] sem quantidade de estoque, necessário solicitar providência de compra.");
                }

                // When the items went to expedition, the success message is returned at once and
                // no fiscal note is emitted in this call.
                if (!string.IsNullOrEmpty(confirmarAtendimento.MensagemSucesso) && confirmarAtendimento.MensagemSucesso.Contains("Itens enviados para expedição"))
                {
                    return confirmarAtendimento.MensagemSucesso;
                }

                if (!string.IsNullOrEmpty(confirmarAtendimento.MensagemErro))
                {
                    var erro = confirmarAtendimento.MensagemErro;

                    // Adds a hint pointing to the parameter screen for packing-list control when
                    // the error is about packing lists that were not printed.
                    if (confirmarAtendimento.MensagemErro.Contains("Existem itens cujo romaneio não foi impresso."))
                    {
                        erro += " Revenda trabalha com controle de romaneio [Menu: Peças > Parâmetros > Sub-aba Peças > Checkbox: Controlar Romaneio]";
                    }

                    throw new BeltaroParametrosRequestInvalidos(erro);
                }
            }
            catch (BeltaroException ex) when (ex.GetStatusCode() != 500)
            {
                throw new BeltaroParametrosRequestInvalidos($"Devolução automática de NF-Compra não pode ser finalizada, continue o processo pelo menu 81000 Peças > Atendimento Balcão informando o contato [{contato}]. Motivo [{ex.Message}]");
            }

            // Reached only when confirmation neither returned early nor raised an error. The same
            // faturamento instance is passed along for the adjudication step.
            return this.GeraNotaFiscal(request, contato, parametros, confirmarAtendimento, compartilhadoFaturamento);
        }

        /// <summary>
        /// Emits the note for the confirmed contact and builds a message with its number, series
        /// and transaction. When the confirmation asked for tax adjudication, the adjudication
        /// result is appended.
        /// </summary>
        private string GeraNotaFiscal(GeraDevolucaoDadosNFModel request, long contato, FatDevolucaoCompraModel parametros, ConfirmacaoAtendimentoModel mensagem, CompartilhadoPecasFaturamentoModulo compartilhadoFaturamento)
        {
            string mensEmitirNota = "";

            try
            {
                // DataProcessamento keeps only the date part. Marca is read from the dealer's
                // "MARCA" setting.
                EmiteNotaFrenteCaixaModel emitirNotaRequest = new()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Usuario = request.Usuario,
                    Contato = contato,
                    DataProcessamento = DateTime.Now.Date,
                    HabilitaMonitor = "S",
                    EmiteClienteSemEmail = "S",
                    Marca = GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "MARCA"),
                    NotaSeparada = "N"
                };

                var result = emiteNota.EmiteNotaFiscal(emitirNotaRequest);

                // This status is turned into a Beltaro exception with status 412 instead of 500.
                if (result.status == (int)EmiteNotaRetornoStatus.EMITIDA_INUTILIZADA_REJEITADA_VALIDACAO_NAO_CONCLUIDA)
                {
                    throw new BeltaroException(result.mensagem, result.processamento, 412);
                }

                // Only the first emitted note goes into the message. With no notes, the message
                // stays empty unless adjudication adds text.
                var nota = result.notas.FirstOrDefault();

                if (nota is not null)
                {
                    mensEmitirNota = $"Nota fiscal de devolução de Compra emitida - Nro.[{nota.numero}] Série[{nota.serie}] Transação[{nota.tipotransacao}]";
                }

                // The adjudication flag comes from the confirmation result. The two notes use the
                // first and second adjudication transaction types from the return parameters.
                if (mensagem.IniciarFluxoAdjudicacao)
                {
                    var adjudicacaoRequest = new CriaAdjudicacaoImpostosRequest()
                    {
                        Cliente = request.Cliente,
                        Contato = contato,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        TipoTransacaoNota1 = parametros.TipoTransacaoAdjPri,
                        TipoTransacaoNota2 = parametros.TipoTransacaoAdjSeg
                    };

                    mensEmitirNota += compartilhadoFaturamento.CriaAdjudicacaoImpostos(adjudicacaoRequest);
                }
            }
            catch (BeltaroException ex) when (ex.GetStatusCode() != 500)
            {
                throw new BeltaroParametrosRequestInvalidos($"Devolução automática de NF-Compra não pode ser finalizada, continue o processo pelo Frente de caixa, contato [{contato}]. Motivo [{ex.Message}]");
            }

            return mensEmitirNota;
        }
    }
}
