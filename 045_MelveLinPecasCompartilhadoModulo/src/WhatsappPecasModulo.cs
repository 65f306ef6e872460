/*
 * Builds the WhatsApp link for sending a parts quotation to a customer. GetPagamentos and GetPecas
 * map the counter models into WhatsApp message models, returning an empty list for null input.
 * EnvioPorWhatsApp validates the customer's phone data through WhatsappModulo and assembles the
 * message with those lists. It then returns the URL that WhatsappModulo generates from that
 * message.
 */
using MelveLin.Oficina.Modulo;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;

namespace MelveLin.Pecas.Compartilhado.Modulos
{   public class WhatsappPecasModulo
    {
        internal List<PagamentoWhatsappModel> GetPagamentos(List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> pagamentos)
        {
            var listaRetorno = new List<PagamentoWhatsappModel>();
            if (pagamentos == null)
                return listaRetorno;

            foreach (PecConsultaCondicoesPagamentoAtendimentoBalcaoModel pagamento in pagamentos)
            {
                listaRetorno.Add(new PagamentoWhatsappModel() { Descricao = pagamento.DescricaoPagamento, Valor = pagamento.Valor });
            }
            return listaRetorno;
        }

        internal List<ProdutoServicoWhatsappModel> GetPecas(List<PecPecaBalcaoModel> pecas)
        {
            var listaRetorno = new List<ProdutoServicoWhatsappModel>();
            if (pecas == null)
                return listaRetorno;
            foreach (PecPecaBalcaoModel peca in pecas)
            {
                listaRetorno.Add(new ProdutoServicoWhatsappModel() 
                                { Codigo = peca.ItemEstoquePub, Descricao = peca.DesItemEstoque, 
                                  Quantidade = Convert.ToDouble(peca.Quantidade), ValorDesconto=Convert.ToDouble(peca.ValDesconto), 
                                  ValorUnitario = Convert.ToDouble(peca.ValUnitario), ValorTotal= Convert.ToDouble(peca.ValTotal) });
            }
            return listaRetorno;
        }

        internal RetornoWhatsAppModel EnvioPorWhatsApp(ImpressaoOrcamentoModel orcamentoModel, int codigoCliente, List<ProdutoServicoWhatsappModel> pecas, List<PagamentoWhatsappModel> pagamentos, TelParametroModel parametroTelevendas = null)
        {
            // Validation messages are collected into one ExceptionList, so they are all reported
            // together under PreconditionFailed.
            var exceptionList = new ExceptionList();
            var whatsappModulo = new WhatsappModulo();
            DadosCelularCliente cliente = whatsappModulo.ObtemDadosCelularDoCliente(codigoCliente);
            List<string> listaValidacoesCliente = whatsappModulo.ValidaDadosCliente(cliente);

            if (listaValidacoesCliente.Any())
            {
                exceptionList.AddMessages(listaValidacoesCliente);
                // RaiseBeltaroException is expected to throw; the empty return is only reached if
                // it does not.
                exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
                return new RetornoWhatsAppModel();
            }

            var mensagem = new MensagemWhatsAppModel(cliente);
            var retorno = new RetornoWhatsAppModel();
            mensagem.Pecas = pecas;
            mensagem.Pagamentos = pagamentos;
            // The quotation number is the default title. A non-blank televendas closing message
            // replaces it with a cupom title built from the contact, and sets a greeting made from
            // that message with its reserved words substituted.
            mensagem.Titulo = $"Orçamento: *{orcamentoModel.NumeroOrcamento}*";

            // The null-conditional check also covers a null parametroTelevendas, which is why the
            // block can dereference it without ?.
            if (!string.IsNullOrWhiteSpace(parametroTelevendas?.WhatsappMsgFechamento))
            {
                mensagem.Titulo = $"Cupom: *{orcamentoModel.InfoContato.Contato}*";
                mensagem.Saudacao = new WhatsappAutoshopModulo().SubstituirPalavrasReservadasSaudacao(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, codigoCliente, parametroTelevendas.WhatsappMsgFechamento);
            }

            // Sucesso is set only after the URL is built, and nothing here catches a failure
            // inside GetURLWhatsApp.
            retorno.Url = whatsappModulo.GetURLWhatsApp(mensagem);
            retorno.Sucesso = true;

            return retorno;
        }
    }
}
