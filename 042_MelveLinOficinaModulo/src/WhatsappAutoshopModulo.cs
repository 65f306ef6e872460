/*
 * Builds a WhatsApp link for a workshop document: an attendance, a quote, a service order or a
 * sales coupon. Callers first turn their quote or service-order parts, services and payments into
 * the shared WhatsApp models through GetPecas, GetServicos and GetPagamentos. They also call
 * SetSaudacao, which loads a greeting template, fills its placeholders from the database and keeps
 * the result on the instance. EnvioPorWhatsApp then checks the client's phone data, builds the
 * message from the stored greeting and a title chosen by document type, and asks WhatsappModulo
 * for the URL. SetSaudacao must therefore run first on the same instance, or the greeting sent is
 * null.
 */
#region

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.DTO.Models.Televendas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Model;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

#endregion

namespace MelveLin.Oficina.Modulo
{
    public class WhatsappAutoshopModulo : BaseModulo
    {
        /// <summary>
        /// Regex alternation used only to detect whether either company placeholder appears; the
        /// actual replacement uses the two single-name constants below.
        /// </summary>
        private const string saudacaoVariaveisEmpresa = "RAZAO_SOCIAL_EMPRESA|NOME_FANTASIA_EMPRESA";
        private const string saudacaoVariavelNomeCompletoCliente = "NOME_COMPLETO_CLIENTE";
        private const string saudacaoVarialRazaoSocialEmpresa = "RAZAO_SOCIAL_EMPRESA";
        private const string saudacaoVarialNomeFantasiaEmpresa = "NOME_FANTASIA_EMPRESA";
        /// <summary>
        /// Wraps a substituted value in bold and italic WhatsApp markers, e.g. "ACME" becomes
        /// "*_ACME_*".
        /// </summary>
        private const string formatacaoVariavel = "*_{0}_*";

        /// <summary>
        /// Holds the greeting after placeholder substitution, from SetSaudacao until
        /// EnvioPorWhatsApp reads it through GetSaudacao; null until SetSaudacao runs.
        /// </summary>
        private string _saudacao { get; set; }

        /// <summary>
        /// Validates the client's mobile data through WhatsappModulo, builds the message from the
        /// given lists and the stored greeting, titles it by document type and returns the
        /// generated URL with Sucesso set to true.
        /// </summary>
        public RetornoWhatsAppModel EnvioPorWhatsApp(TipoEnvioWhatsappAutoshop _tipo, long? numeroDocumento, int cliente, List<ProdutoServicoWhatsappModel> pecas, List<ProdutoServicoWhatsappModel> servicos, List<PagamentoWhatsappModel> pagamentos, int empresa, int revenda, long contato)
        {
            ExceptionList exceptionList = new ExceptionList();

            WhatsappModulo whatsappModulo = new WhatsappModulo(empresa, revenda, contato);
            DadosCelularCliente dadosCelularCliente = whatsappModulo.ObtemDadosCelularDoCliente(cliente);
            List<string> messages = whatsappModulo.ValidaDadosCliente(dadosCelularCliente);

            // Any validation message is collected and raised with PreconditionFailed before a
            // message model is built.
            if (messages.Any())
            {
                exceptionList.AddMessages(messages);
                exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
                return new RetornoWhatsAppModel();
            }

            MensagemWhatsAppModel whatsAppAutoShopModel = new MensagemWhatsAppModel(dadosCelularCliente)
            {
                Pecas = pecas,
                Servicos = servicos,
                Pagamentos = pagamentos,
                Saudacao = GetSaudacao()
            };

            RetornoWhatsAppModel retornoWhatsAppAutoShopModel = new RetornoWhatsAppModel();

            // There is no default branch, so a type outside these four leaves Titulo unset. A null
            // numeroDocumento interpolates as empty text: OrdemServico with 1234 gives "OS:
            // *1234*", and with null gives "OS: **".
            switch (_tipo)
            {
                case TipoEnvioWhatsappAutoshop.Atendimento:
                    whatsAppAutoShopModel.Titulo = $"Atendimento: *{numeroDocumento}*";
                    break;

                case TipoEnvioWhatsappAutoshop.Orcamento:
                    whatsAppAutoShopModel.Titulo = $"Orçamento: *{numeroDocumento}*";
                    break;

                case TipoEnvioWhatsappAutoshop.OrdemServico:
                    whatsAppAutoShopModel.Titulo = $"OS: *{numeroDocumento}*";
                    break;

                case TipoEnvioWhatsappAutoshop.Televendas:
                    whatsAppAutoShopModel.Titulo = $"Cupom: *{numeroDocumento}*";
                    break;
            }

            retornoWhatsAppAutoShopModel.Url = whatsappModulo.GetURLWhatsApp(whatsAppAutoShopModel);

            retornoWhatsAppAutoShopModel.Sucesso = true;
            return retornoWhatsAppAutoShopModel;
        }

        /// <summary>
        /// Quote part: sets the franchise discount to 0 and copies Aprovado, while the
        /// service-order overloads copy ValDescontoFranquia and leave Aprovado at its default.
        /// </summary>
        private ProdutoServicoWhatsappModel ConverteWhatsApp(AutoShopOrcamentoPecaModel peca)
        {
            return new ProdutoServicoWhatsappModel
            {
                Codigo = peca.CodPeca,
                Descricao = peca.DesPeca,
                Quantidade = peca.Quantidade,
                ValorDesconto = peca.ValDesconto,
                ValorDescontoFranquia = 0,
                ValorUnitario = peca.ValUnitario,
                ValorTotal = peca.ValTotal,
                Aprovado = peca.Aprovado
            };
        }

        private ProdutoServicoWhatsappModel ConverteWhatsApp(AutoShopOrdemServicoPecaModel peca)
        {
            return new ProdutoServicoWhatsappModel
            {
                Codigo = peca.CodPeca,
                Descricao = peca.DesPeca,
                Quantidade = peca.Quantidade,
                ValorDesconto = peca.ValDesconto,
                ValorDescontoFranquia = peca.ValDescontoFranquia,
                ValorUnitario = peca.ValUnitario,
                ValorTotal = peca.ValTotal
            };
        }

        /// <summary>
        /// Services carry Tempo in Quantidade, so the service time is shown where parts show a
        /// quantity.
        /// </summary>
        private ProdutoServicoWhatsappModel ConverteWhatsApp(AutoShopOrcamentoServicoModel servico)
        {
            return new ProdutoServicoWhatsappModel
            {
                Codigo = servico.CodServico,
                Descricao = servico.DesServico,
                Quantidade = servico.Tempo,
                ValorDesconto = servico.ValDesconto,
                ValorDescontoFranquia = 0,
                ValorUnitario = servico.ValUnitario,
                ValorTotal = servico.ValTotal,
                Aprovado = servico.Aprovado
            };
        }

        private ProdutoServicoWhatsappModel ConverteWhatsApp(AutoShopOrdemServicoServicoModel servico)
        {
            return new ProdutoServicoWhatsappModel
            {
                Codigo = servico.CodServico,
                Descricao = servico.DesServico,
                Quantidade = servico.Tempo,
                ValorDesconto = servico.ValDesconto,
                ValorDescontoFranquia = servico.ValDescontoFranquia,
                ValorUnitario = servico.ValUnitario,
                ValorTotal = servico.ValTotal
            };
        }

        /// <summary>
        /// Maps each quote payment to its condition text and value, keeping the input order; a null
        /// list yields an empty list, never null.
        /// </summary>
        public List<PagamentoWhatsappModel> GetPagamentos(List<AutoShopOrcamentoPagamentoModel> pagamentos)
        {
            List<PagamentoWhatsappModel> pagamentosWhatsapp = new List<PagamentoWhatsappModel>();

            if (pagamentos == null)
                return pagamentosWhatsapp;

            foreach (var p in pagamentos)
            {
                pagamentosWhatsapp.Add(new PagamentoWhatsappModel
                {
                    Descricao = p.Condicao,
                    Valor = p.Valor
                });
            }

            return pagamentosWhatsapp;
        }

        /// <summary>
        /// Same mapping as the quote overload, for service-order payments.
        /// </summary>
        public List<PagamentoWhatsappModel> GetPagamentos(List<AutoShopOrdemServicoPagamentoModel> pagamentos)
        {
            List<PagamentoWhatsappModel> pagamentosWhatsapp = new List<PagamentoWhatsappModel>();

            if (pagamentos == null)
                return pagamentosWhatsapp;

            foreach (var p in pagamentos)
            {
                pagamentosWhatsapp.Add(new PagamentoWhatsappModel
                {
                    Descricao = p.Condicao,
                    Valor = p.Valor
                });
            }

            return pagamentosWhatsapp;
        }

        /// <summary>
        /// Lists the quote's direct parts first, then the parts nested in each request, in order,
        /// as one flat list. If pecas is null the requests are not read at all and the result is
        /// empty.
        /// </summary>
        public List<ProdutoServicoWhatsappModel> GetPecas(List<AutoShopOrcamentoPecaModel> pecas, List<AutoShopOrcamentoSolicitacaoPecasServicosModel> solicitacoesPecas)
        {
            List<ProdutoServicoWhatsappModel> produtosWhatsapp = new List<ProdutoServicoWhatsappModel>();

            if (pecas == null)
                return produtosWhatsapp;

            foreach (var p in pecas)
            {
                produtosWhatsapp.Add(ConverteWhatsApp(p));
            }

            if (solicitacoesPecas == null)
                return produtosWhatsapp;

            foreach (var s in solicitacoesPecas)
            {
                foreach (var p in s.PecasSolicitacao)
                {
                    produtosWhatsapp.Add(ConverteWhatsApp(p));
                }
            }

            return produtosWhatsapp;
        }

        /// <summary>
        /// Service-order counterpart of the quote GetPecas, with the same order and null rules.
        /// </summary>
        public List<ProdutoServicoWhatsappModel> GetPecas(List<AutoShopOrdemServicoPecaModel> pecas, List<AutoShopOrdemServicoSolicitacaoPecasServicosModel> solicitacoesPecas)
        {
            List<ProdutoServicoWhatsappModel> produtosWhatsapp = new List<ProdutoServicoWhatsappModel>();

            if (pecas == null)
                return produtosWhatsapp;

            foreach (var p in pecas)
            {
                produtosWhatsapp.Add(ConverteWhatsApp(p));
            }

            if (solicitacoesPecas == null)
                return produtosWhatsapp;

            foreach (var s in solicitacoesPecas)
            {
                foreach (var p in s.PecasSolicitacao)
                {
                    produtosWhatsapp.Add(ConverteWhatsApp(p));
                }
            }

            return produtosWhatsapp;
        }

        /// <summary>
        /// Lists the quote's direct services, then the services of each request, flattened in
        /// order. A null servicos list returns empty without reading the requests.
        /// </summary>
        public List<ProdutoServicoWhatsappModel> GetServicos(List<AutoShopOrcamentoServicoModel> servicos, List<AutoShopOrcamentoSolicitacaoPecasServicosModel> solicitacoesServicos)
        {
            List<ProdutoServicoWhatsappModel> servicosWhatsapp = new List<ProdutoServicoWhatsappModel>();

            if (servicos == null)
                return servicosWhatsapp;

            foreach (var s in servicos)
            {
                servicosWhatsapp.Add(ConverteWhatsApp(s));
            }

            if (solicitacoesServicos == null)
                return servicosWhatsapp;

            foreach (var s in solicitacoesServicos)
            {
                foreach (var s1 in s.ServicosSolicitacao)
                {
                    servicosWhatsapp.Add(ConverteWhatsApp(s1));
                }
            }

            return servicosWhatsapp;
        }

        /// <summary>
        /// Service-order counterpart of the quote GetServicos, with the same order and null rules.
        /// </summary>
        public List<ProdutoServicoWhatsappModel> GetServicos(List<AutoShopOrdemServicoServicoModel> servicos, List<AutoShopOrdemServicoSolicitacaoPecasServicosModel> solicitacoesServicos)
        {
            List<ProdutoServicoWhatsappModel> servicosWhatsapp = new List<ProdutoServicoWhatsappModel>();

            if (servicos == null)
                return servicosWhatsapp;

            foreach (var s in servicos)
            {
                servicosWhatsapp.Add(ConverteWhatsApp(s));
            }

            if (solicitacoesServicos == null)
                return servicosWhatsapp;

            foreach (var s in solicitacoesServicos)
            {
                foreach (var s1 in s.ServicosSolicitacao)
                {
                    servicosWhatsapp.Add(ConverteWhatsApp(s1));
                }
            }

            return servicosWhatsapp;
        }

        /// <summary>
        /// Chooses the greeting template by priority and stores it after substitution. A non-blank
        /// televendas closing message wins. Otherwise the workshop parameter for this company and
        /// reseller is used, and if that is null or empty a built-in default is used.
        /// </summary>
        public void SetSaudacao(int empresa, int revenda, long cliente, TelParametroModel parametroTelevendas = null)
        {
            if (String.IsNullOrWhiteSpace(parametroTelevendas?.WhatsappMsgFechamento))
            {
                string sql = "SELECT AUTOSHOP_SAUDACAO_WHATSAPP " +
                             "FROM OFI_PARAMETRO " +
                             "WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
                // Reads a single column for the company/reseller pair; a null or empty result
                // falls through to the default below.
                _saudacao = DbContext.ExecuteScalar<string>(sql, new { empresa, revenda });

                if (String.IsNullOrEmpty(_saudacao))
                {
                    // The default uses both the client and the trade-name placeholders, so
                    // substitution will need a positive client and will query company data.
                    _saudacao = "Olá NOME_COMPLETO_CLIENTE\nObrigado por escolher a empresa NOME_FANTASIA_EMPRESA.";
                }
            }
            else
            {
                _saudacao = parametroTelevendas.WhatsappMsgFechamento;
            }

            // Substitution runs for every source, so a televendas message containing placeholders
            // is expanded too.
            this._saudacao = SubstituirPalavrasReservadasSaudacao(empresa, revenda, cliente, _saudacao);
        }

        /// <summary>
        /// Replaces company and client placeholders with values from the database, each wrapped by
        /// formatacaoVariavel. Queries run only when the matching placeholder is detected.
        /// Detection ignores case, but Replace matches the exact uppercase text.
        /// </summary>
        public string SubstituirPalavrasReservadasSaudacao(int empresa, int revenda, long cliente, string mensagemSaudacao)
        {
            string sql;

            if (mensagemSaudacao.Match(saudacaoVariaveisEmpresa, RegexOptions.IgnoreCase).Success == true)
            {
                // Throws only when both identifiers are zero or negative; empresa 1 with revenda 0
                // passes and queries GER_REVENDA with revenda 0.
                if (empresa <= 0 && revenda <= 0)
                    throw new BeltaroParametrosRequestInvalidos("Empresa/Revenda não informada na montagem de saudação envida pelo Whatsapp do AutoShop.");

                sql = "select NOME_FANTASIA NomeFantasia, RAZAO_SOCIAL RazaoSocial from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda ";

                // The column aliases NomeFantasia and RazaoSocial match the properties of
                // VariaveisEmpresa, which lets Obter map the row onto it.
                VariaveisEmpresa vars = DbContext.Obter<VariaveisEmpresa>(sql, new { empresa, revenda });

                // Both company placeholders are replaced in the same pass, even if the regex check
                // matched only one of them.
                mensagemSaudacao = mensagemSaudacao.Replace(saudacaoVarialRazaoSocialEmpresa, String.Format(formatacaoVariavel, vars.RazaoSocial));
                mensagemSaudacao = mensagemSaudacao.Replace(saudacaoVarialNomeFantasiaEmpresa, String.Format(formatacaoVariavel, vars.NomeFantasia));
            }

            if (mensagemSaudacao.Match(saudacaoVariavelNomeCompletoCliente, RegexOptions.IgnoreCase).Success == true)
            {
                // A client placeholder with no positive client id is rejected before any query
                // runs.
                if (cliente <= 0)
                    throw new BeltaroParametrosRequestInvalidos("Cliente não informado na montagem de saudação enviada pelo Whatsapp do AutoShop.");

                sql = "select NOME from FAT_CLIENTE where CLIENTE = :cliente ";
                string nomeCliente = DbContext.ExecuteScalar<string>(sql, new { cliente = cliente });

                // A missing or empty client name is rejected rather than leaving the placeholder
                // or an empty "*__*" in the greeting.
                if (String.IsNullOrEmpty(nomeCliente))
                    throw new BeltaroParametrosRequestInvalidos($"Nome do cliente [{cliente}] não encontrado ou em branco, na montagem de saudação enviada pelo Whatsapp do AutoShop.");

                // For example, "Olá NOME_COMPLETO_CLIENTE" with the name "CLIENTE TESTE" becomes
                // "Olá *_CLIENTE TESTE_*".
                mensagemSaudacao = mensagemSaudacao.Replace(saudacaoVariavelNomeCompletoCliente, String.Format(formatacaoVariavel, nomeCliente));
            }

            return mensagemSaudacao;
        }

        /// <summary>
        /// Returns the substituted greeting kept by SetSaudacao; EnvioPorWhatsApp reads it here
        /// when building the message.
        /// </summary>
        public string GetSaudacao()
        {
            return _saudacao;
        }

        /// <summary>
        /// Row shape for the company-name query, used only inside
        /// SubstituirPalavrasReservadasSaudacao.
        /// </summary>
        private class VariaveisEmpresa
        {
            public string RazaoSocial { get; set; }
            public string NomeFantasia { get; set; }
        }
    }
}
