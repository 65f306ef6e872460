/*
 * Creates a simplified stock transfer as a counter-service contact, and also rejects one by
 * handing the request straight to PecPedidoTransfSimplificadaModulo. Creation loads the transfer
 * parameters for the Revenda/RevendaPedido pair and validates the request. It then opens a contact
 * for the ordering Revenda's client, switches the contact's transaction type, adds each pending
 * item to the cart and applies the configured payment condition. Those steps must keep this order:
 * every later step needs the contact id, and the payment values depend on the items already in the
 * cart.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Pecas.TransfSimplificada;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using OfiFormaPagamentoModel = MelveLin.DTO.Models.Pecas.Compartilhado.OfiFormaPagamentoModel;

namespace MelveLin.Application.Pecas.TransfSimplificada
{
    public class TransferenciaSimplificadaModulo : BaseModulo
    {
        /// <summary>
        /// Helper modules are built once per instance and reused by every call on it; the counter
        /// and payment modules get their own collaborators injected here.
        /// </summary>
        private readonly CompartilhadoPecasCRMModulo compartilhadoPecasCRMModulo = new();
        private readonly AtendimentoBalcaoModulo atendimentoBalcaoModulo = new(new BeltaroPromoMotorAlteraOpcaoModulo(), new BeltaroPromoMotorModulo());
        private readonly TelAtendimentoModulo telAtendimentoModulo = new();
        private readonly FormasPagamentoModulo formasPagamentoModulo = new(new ProcessaFechamentoOsModulo());
        private readonly PecPedidoTransfSimplificadaModulo pecPedidoTransfSimplificadaModulo = new();

        public string RejeitarTransferenciaSimplificada(RejeitarTransferenciaSimplificadaModel request)
        {
            // Any exception from the delegated call propagates; the fixed message is returned only
            // when it completes.
            pecPedidoTransfSimplificadaModulo.RejeitarTransferenciaSimplificada(request);
            return "Transferência rejeitada.";
        }

        public long CriarAtendimentoTransferencia(TransferenciaSimplificadaModel request)
        {
            PecTransferenciaSimplificadaResponse parametros = new PecTransferenciaSimplificadaModulo().ObterParamPecTransfSimplificadaRevenda(request.Empresa, request.Revenda, request.RevendaPedido);

            // Validation runs before anything is written, so a rejected request leaves no contact
            // behind.
            ValidaDadosRequest(request, parametros);

            // GetValueOrDefault turns a missing client for RevendaPedido into 0, and that 0 is
            // then used as the contact's client and the invoice client.
            int cliente = (int)new GerRevendaModulo().ClienteRevenda(request.Empresa, request.RevendaPedido).GetValueOrDefault();

            long contato = AbrirContato(request, cliente);

            // The answer list depends only on the parameters, so it is built before the
            // transaction change that consumes it.
            List<int> perguntas = PerguntasTransacao(parametros);

            AlteraTransacao(request, parametros, contato, perguntas);

            IncluiPecas(request, contato);

            IncluiFormaPagamento(request, parametros, contato, cliente);

            return contato;
        }

        private void ValidaDadosRequest(TransferenciaSimplificadaModel request, PecTransferenciaSimplificadaResponse parametros)
        {
            // Only the total is checked here; the int cast drops any fraction, so items totalling
            // 0.5 count as zero. Zero-quantity items inside a positive total are skipped later in
            // IncluiPecas.
            if ((int)request.Itens.Sum(x => x.QtdTransf) <= 0)
                throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos("Quantidade para transferência não informada.");

            // A Revenda cannot transfer to itself.
            if (request.Revenda == request.RevendaPedido)
                throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos($"Revenda do pedido [{request.RevendaPedido}] não pode ser a mesma revenda que está gerando a transferência.");

            // This null check must stay before any use of parametros in the later steps, which
            // dereference it without checking.
            if (parametros == null)
                throw new MelveLin.ExceptionManager.BeltaroParametrosRequestInvalidos($"Parâmetros para geração de transferência para a revenda do pedido [{request.RevendaPedido}] não encontrada. Cadastar pelo menu 11500 - Configurações > Parâmetros Autoshop > Aba Estoque.");
        }

        private long AbrirContato(TransferenciaSimplificadaModel request, int cliente)
        {
            DadosCriaAtendimentoModel criaAtendimentoModel = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Cliente = cliente,
                Usuario = request.Usuario,
                CodigoOrigem = (int)enumPecasCRM.Geral.CodigoOrigem.Transferencia_Simplificada
            };

            long contato = compartilhadoPecasCRMModulo.CriaContato(criaAtendimentoModel, false);

            return contato;
        }

        private List<int> PerguntasTransacao(PecTransferenciaSimplificadaResponse parametros)
        {
            // Question 1 is always answered; question 5 is added only when IcmsRetido is 'S'. So
            // 'S' gives [1, 5] and any other value gives [1].
            List<int> perguntas = new() { 1 };
            if (parametros.IcmsRetido.Equals('S'))
                perguntas.Add(5);
            return perguntas;
        }

        private void AlteraTransacao(TransferenciaSimplificadaModel request, PecTransferenciaSimplificadaResponse parametros, long contato, List<int> perguntas)
        {
            // Reads the contact's current transaction type so it can be sent as
            // TipoTransacaoAnterior alongside the new type from the parameters.
            var tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(request.Empresa, request.Revenda, contato, (int)enumPecasCRM.Geral.CodigoOrigem.Transferencia_Simplificada);
            ResultadoSelRegistroTransacao transacaoRequest = new()
            {
                TipoTransacaoAnterior = tipoTransacao.TipoTransacao,
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = contato,
                Usuario = request.Usuario,
                TipoTransacao = parametros.TipoTransacao,
                ConsiderarCustoFinanceiro = false,
                RespostasPerguntas = perguntas
            };
            atendimentoBalcaoModulo.RealizaAlteracaoTransacao(transacaoRequest);
        }

        private void IncluiPecas(TransferenciaSimplificadaModel request, long contato)
        {
            foreach (PedidoTransferenciaSimplificadaModel pedido in request.Itens)
            {
                // Only items with a positive quantity and status '0' are added; all others are
                // left untouched.
                if (pedido.QtdTransf <= 0 || pedido.Status != '0')
                    continue;

                // These assignments change the caller's item objects. The same object is passed as
                // ItemTransferencia, so the cart module receives the stamped date, user and
                // contact.
                pedido.DataTransf = DateTime.Now;
                pedido.UsuarioTransf = request.Usuario;
                pedido.ContatoTransf = contato;

                TelItemCarrinhoRequest telItemCarrinhoRequest = new()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = contato,
                    ItemEstoque = pedido.ItemEstoque,
                    Quantidade = (int)pedido.QtdTransf,
                    CodigoOrigem = (int)enumPecasCRM.Geral.CodigoOrigem.Transferencia_Simplificada,
                    PerDesconto = 0,
                    ItemTransferencia = pedido,
                };
                telAtendimentoModulo.IncluirPecaCarrinho(telItemCarrinhoRequest);
            }
        }

        private void IncluiFormaPagamento(TransferenciaSimplificadaModel request, PecTransferenciaSimplificadaResponse parametros, long contato, int cliente)
        {
            DadosCondicoesPagamentoModel condicoesRequest = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = contato,
                Cliente = cliente,
                TipoTransacao = parametros.TipoTransacao,
                CodigoOrigem = (int)enumPecasCRM.Geral.CodigoOrigem.Transferencia_Simplificada,
                SomaIcmsNormalEmNotaPecaImportada = false,
                ConsiderarCustoFinanceiro = false,
                ValorDescontoGlobal = 0,
                PercentualDescontoGlobal = 0,
            };
            // Conditions are listed after the items are in the cart, so Valores reflects the cart
            // contents.
            FormasPagamentoModel condicoesResponse = formasPagamentoModulo.ListaCondicoesPagamento(condicoesRequest);

            // Find returns null when the configured CondicaoPagamento is not among the listed
            // conditions, and that null is passed on as CondicaoSelecionada.
            OfiFormaPagamentoModel condicaoSelecionada = condicoesResponse.ListaCondicaoPagamento.Find((OfiFormaPagamentoModel condicao) => condicao.Condicao == parametros.CondicaoPagamento);

            ValorPagamentoRequest valorPagamentoRequest = new()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = contato,
                Cliente = cliente,
                CodigoOrigem = (int)enumPecasCRM.Geral.CodigoOrigem.Transferencia_Simplificada,
                ClienteEmissaoNf = cliente,
                NotaDespesa = false,
                NumeroDeDias = parametros.NroDiasPagamento,
                CondicaoSelecionada = condicaoSelecionada,
                Diferenca = 0,
                Percentual = 100,
                Valor = condicoesResponse.Valores.Diferenca,
                TipoOperacao = 'P',
                TipoServicoOS = "B",
                TipoTransacao = parametros.TipoTransacao,
                DataPagamento = parametros.NroDiasPagamento > 0 ? DateTime.Now.AddDays(parametros.NroDiasPagamento - 1) : DateTime.Now
            };
            // Final step of creation; it relies on the contact, cart items and transaction type
            // set up by the earlier steps.
            formasPagamentoModulo.ValidacaoCondicaoPagamento(valorPagamentoRequest);
        }
    }
}
