/*
 * Serves the client side of workshop quotes: it builds parameters for the printed quote report,
 * loads the print screen's checkbox options and quote rows, lists open quotes that still await the
 * client's decision, and records an approve, reject or partial decision. The listing and the
 * recording both run each quote through ValidaSituacaoAprovarOrcamentoCliente, so a quote is
 * listed only when the same checks would let an approval be recorded. GravaAprovacaoCliente
 * gathers every validation message and raises them together before it opens a transaction. It then
 * marks item flags, stores rejected items, commits items when a service order exists and writes
 * the approval code, rolling back on an early return or on any exception.
 */
using MelveLin.Contabilidade;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Modulo;
using Dapper;
using Newtonsoft.Json;
using System.Dynamic;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Serviço de orçamentos de oficina.
    /// </summary>
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Retorna classe com os dados para gerar pdf do Orçamento Ofi.
        /// </summary>
        public RelatorioBeltaroAutoIntegradorResponseModel GeraArqOrcamentoOfi(ImprimeOrcamentoModel request)
        {

            // The request is round-tripped through JSON into an ExpandoObject, giving a dynamic
            // copy to which extra properties can be added without touching the request; every
            // serialized property of the request becomes a report parameter.
            dynamic param = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(request));
            // The processing date is the server's local date with the time dropped, formatted as
            // yyyy-MM-dd.
            param.DataProcessamento = DateTime.Now.Date.ToString("yyyy-MM-dd");
            // The login is looked up from the numeric id of the user bound to the current request
            // context.
            param.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(Convert.ToInt32(ContextRequest.ContextUser())).Login;

            // The typed parameter model is built from the original request, while the dynamic copy
            // supplies Parametros for the report named "ImpOrcamentoOFI".
            return BeltaroAutoIntegradorRequestModulo
            .GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(request)
            {
                Relatorio = "ImpOrcamentoOFI",
                Parametros = param
            }, false);
        }

        /// <summary>
        /// Retorna os parâmetros e as informações do orcamento da tela de imp orçamento do oficina
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CarregaImpOrcamentoModel CarregaImpOrcamento(ParametrosImpOrcamentoModel request)
        {
            // The result starts with the model's default flags, and only the conditions below
            // change them.
            var exibe = new CarregaImpOrcamentoModel();

            // The print defaults come from the workshop parameter row of the requested company and
            // dealership.
            var parametros = new OfiParametroModulo().ObterRegistroOfiParametro(new OfiParametroBaseModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            });

            // A null flag is treated as 'N', so the checkbox starts checked only when the
            // parameter is explicitly 'S'; the same holds for the labour code flag below.
            if (parametros.ImprimeCodPeca.GetValueOrDefault('N').Equals('S'))
                exibe.CbxImprimeCodPecaIniciaMarcado = true;

            if (parametros.ImprimeCodMaodeobra.GetValueOrDefault('N').Equals('S'))
                exibe.CbxImprimeCodMoIniciaMarcado = true;

            // A null special quote code defaults to 0 here, so only an explicit 2 hides the
            // promotion checkbox.
            if (parametros.CodOrcEspecial.GetValueOrDefault(0).Equals(2))
                exibe.CkbImprimePromocaoVisivel = false;

            // The dealership's brand and brand type drive the visibility rules below.
            var revenda = new GerRevendaModulo().ObterDadosMarca(request.Empresa, request.Revenda);

            // Brand codes for which the consultant and situation checkboxes are hidden.
            List<string> marcas = new List<string>() { "MITS", "SUZU" };

            // Here a null special code defaults to 1, unlike the check above, so an unset code
            // also enters this block; for example null becomes 1 and runs it, while 2 skips it and
            // leaves the model defaults.
            if (parametros.CodOrcEspecial.GetValueOrDefault(1).Equals(1))
            {
                // The consultant checkbox shows unless the brand is in the list. The situation
                // checkbox follows it and the client copy checkbox takes the opposite value, so
                // for a listed brand only the client copy checkbox is visible.
                exibe.ChkImprimeConsultorTecnicoVisivel = !marcas.Contains(revenda.Marca);
                exibe.ChkSituacaoVisivel = exibe.ChkImprimeConsultorTecnicoVisivel;
                exibe.ChkViaClienteVisivel = exibe.ChkImprimeConsultorTecnicoVisivel == true ? false : true;
            }

            // The tax code and TPR checkboxes are visible only when the brand is "RENNOTIA" and the
            // brand type is "C".
            exibe.ChkImpCodTribVisivel = revenda.Marca.Equals("RENNOTIA") && revenda.TipoMarca.Equals("C") ? true : false;

            // The TPR checkbox always follows the tax code checkbox.
            exibe.ChkImpTPRVisivel = exibe.ChkImpCodTribVisivel;

            // Loads the contact's quotes with the names of the creating and cancelling users
            // through left joins, so quotes whose user columns match no user still appear with
            // null names. Situations 0, 1, 8 and 9 get labels and any other code gives a null
            // description. The quote number filter is added only when NroOrcamento has a value;
            // otherwise all of the contact's quotes come back in number order. Bind values are
            // taken from the request's properties.
            exibe.ConsultaImpOrcamento = DbContext.ObterLista<ConsultaImpOrcamentoModel>(
                $@" SELECT  ORC.EMPRESA Empresa,
                                                                                                        ORC.REVENDA Revenda,
                                                                                                        ORC.CONTATO Contato,
                                                                                                        ORC.NRO_ORCAMENTO NroOrcamento,
                                                                                                        ORC.DTA_ORCAMENTO DtaOrcamento,
                                                                                                        ORC.DTA_VALIDADE DtaValidade,
                                                                                                        ORC.SITUACAO Situacao,
                                                                                                        ORC.DTA_INICIO_SERVICO DtaInicioServico,
                                                                                                        ORC.DTA_FINAL_SERVICO DtaFinalServico,
                                                                                                        ORC.OBSERVACAO Observacao,
                                                                                                        ORC.PER_DESCONTO_PECA PerDescontoPeca,
                                                                                                        ORC.DTA_INICIO DtaInicio,
                                                                                                        ORC.DTA_FINAL DtaFinal,
                                                                                                        ORC.VAL_DESCONTO_PECA ValDescontoPeca,
                                                                                                        ORC.VAL_DESCONTO_MO ValDescontoMo,
                                                                                                        ORC.PER_DESCONTO_MO PerDescontoMo,
                                                                                                        ORC.FRANQUIA Franquia,
                                                                                                        ORC.VAL_FRANQUIA ValFranquia,
                                                                                                        ORC.FORMA_PAGAMENTO FormaPagamento,
                                                                                                        ORC.APROVADO Aprovado,
                                                                                                        ORC.CONTADOR_CUPOM_FISCAL ContadorCupomFiscal,
                                                                                                        ORC.NUMERO_COO NumeroCoo,
                                                                                                        ORC.GEROU_ORCAMENTO GerouOrcamento,
                                                                                                        ORC.APROVACAO Aprovacao,
                                                                                                        ORC.MOTIVO_VENDA_PERDIDA MotivoVendaPerdida,
                                                                                                        ORC.ORCAMENTO_ABERTURA_OS OrcamentoAberturaOs,
                                                                                                        ORC.MOTIVO_NAO_APROVACAO MotivoNaoAprovacao,
                                                                                                        ORC.SITUACAO_XENTRY SituacaoXentry,
                                                                                                        ORC.USUARIO Usuario,
                                                                                                        ORC.USUARIO_CANCELOU UsuarioCancelou,
                                                                                                        ORC.ORCAMENTO_ENVIADO_FORD OrcamentoEnviadoFord,
                                                                                                        ORC.VERSAO_ORCAMENTO_FORD VersaoOrcamentoFord,
                                                                                                        ORC.NRO_OS_ORIGEM NroOsOrigem,
                                                                                                        ORC.PLACA Placa,
                                                                                                        ORC.DTA_RECUPERACAO DtaRecuperacao,
                                                                                                        ORC.SCA_ORIGEM_REC ScaOrigemRec,
                                                                                                        ORC.APROVADO_CLIENTE AprovadoCliente,
                                                                                                        ORC.DTA_APROVACAO DtaAprovacao,
                                                                                                        ORC.OBSERVACAO Observacao,
                                                                                                        CASE ORC.SITUACAO
                                                                                                        WHEN 0 THEN 'Aberto'
                                                                                                        WHEN 1 THEN 'Comprometido'
                                                                                                        WHEN 8 THEN 'Cancelado'
                                                                                                        WHEN 9 THEN 'Encerrado'
                                                                                                        END DesSituacao,
                                                                                                        US.NOME NmUsuCriou,
                                                                                                        USC.NOME NmCancelou
                                                                                                FROM    OFI_ORCAMENTO ORC
                                                                                                LEFT    JOIN GER_USUARIO US 
                                                                                                ON      US.USUARIO = ORC.USUARIO 
                                                                                                LEFT    JOIN GER_USUARIO USC
                                                                                                ON      USC.USUARIO = ORC.USUARIO_CANCELOU
                                                                                                WHERE   ORC.EMPRESA = :Empresa
                                                                                                AND     ORC.REVENDA = :Revenda
                                                                                                AND     ORC.CONTATO = :NroContato
                                                                                                {(request.NroOrcamento.HasValue ? "AND      ORC.NRO_ORCAMENTO = :NroOrcamento" : "")}
                                                                                                ORDER   BY ORC.NRO_ORCAMENTO", request);

            // Quotes with a null or empty observation get the dealership's default quote
            // observation, and any other observation is kept.
            foreach (var o in exibe.ConsultaImpOrcamento)
            {
                if (string.IsNullOrEmpty(o.Observacao))
                {
                    o.Observacao = parametros.ObsOrcamento;
                }
            }

            return exibe;
        }

        /// <summary>
        /// Checks the identifiers for the open quote lookup, gathering every problem so that all
        /// messages are raised together with HTTP status 412.
        /// </summary>
        private void ValidaParametrosOrcamentosAbertos(int empresa, int revenda, long contato, int idCliente)
        {
            var exceptionList = new ExceptionList();

            // Company and dealership are checked only when a contact is given, so with just
            // idCliente they may be zero.
            if (contato > 0)
            {
                if (empresa <= 0)
                    exceptionList.AddMessage("Identificador de empresa obrigatório ao enviar Contato.");
                else if (empresa > 999999)
                    exceptionList.AddMessage("Identificador de empresa deve ser maior que 0 e ter um máximo de 6 digitos.");

                if (revenda <= 0)
                    exceptionList.AddMessage("Identificador de revenda obrigatório ao enviar Contato.");
                else if (revenda > 99)
                    exceptionList.AddMessage("Identificador de revenda deve ser maior que 0 e ter um máximo de 2 digitos.");

                // 9999999999 is the largest ten-digit value, which is why the contact is a long.
                if (contato > 9999999999)
                    exceptionList.AddMessage("Identificador do contato deve ser maior que 0 e ter um máximo de 10 digitos.");
            }

            if (idCliente > 0)
            {
                // Only the upper bound is checked here; a zero or negative client id is accepted
                // as long as a contact is given.
                if (idCliente > 99999999)
                    exceptionList.AddMessage("Identificador do cliente deve ser maior que 0 e ter um máximo de 8 digitos.");
            }

            // At least one identifier is required: contato 0 and idCliente 0 add this message,
            // while supplying both validates both.
            if (contato <= 0 && idCliente <= 0)
                exceptionList.AddMessage("Obrigatório informar IdCliente ou Contato.");

            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Busca os orçamento de oficina em aberto do contato/cliente informado e retorna detalhes dos orçamentos.
        /// </summary>
        /// <param name="empresa">Empresa do contato. Se idCliente for informado não será necessário informar.</param>
        /// <param name="revenda">Revenda do contato. Se idCliente for informado não será necessário informar.</param>
        /// <param name="contato">Contato da OS. Se idCliente for informado não será necessário informar.</param>
        /// <param name="idCliente">Cliente para ser usado ao invés de empresa, revenda e contato. Se informado o contato será desconsiderado.</param>
        /// <returns></returns>
        public List<OfiOrcamentoModel> ObterOrcamentosAbertosCliente(int empresa, int revenda, long contato, int idCliente, bool usaMelveLinOrcamento = false)
        {
            // Invalid identifiers throw before any database lookup takes place.
            ValidaParametrosOrcamentosAbertos(empresa, revenda, contato, idCliente);

            var ret = new List<OfiOrcamentoModel>();

            var contatos = new List<ContatoClienteOrcamentoAbertoModel>();

            // With a client id, the contacts come from that client's contacts with open quotes,
            // filtered by the given company and dealership, and the contato argument is ignored;
            // without one, the single given contact is used.
            if (idCliente > 0)
                contatos = new CacContatoModulo().ObterContatosClienteComOrcamentoAberto(idCliente, empresa, revenda);
            else
                contatos.Add(new ContatoClienteOrcamentoAbertoModel() { Contato = contato, Empresa = empresa, Revenda = revenda });

            foreach (var ct in contatos)
            {
                // Quotes are loaded per contact, and the usaMelveLinOrcamento flag is passed
                // through unchanged.
                var orcamentos = ObterDadosOrcamento(
                    ct.Empresa,
                    ct.Revenda,
                    ct.Contato,
                    usaMelveLinOrcamento
                );

                // Read per contact, because contacts found through a client may belong to
                // different companies or dealerships.
                bool deveAprovarOrcamento = new OfiParametroModulo().DeveAutorizarOrcamento(
                    ct.Empresa,
                    ct.Revenda
                );

                foreach (var o in orcamentos)
                {
                    // An empty message means the quote passed every check; quotes that fail are
                    // dropped silently instead of being reported.
                    if (string.IsNullOrEmpty(ValidaSituacaoAprovarOrcamentoCliente(o, deveAprovarOrcamento)))
                        ret.Add(o);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the message of the first failed check, or an empty string when all pass. The
        /// order is fixed: quote not open, client approval already present, linked requests and
        /// service orders, then no items.
        /// </summary>
        string ValidaSituacaoAprovarOrcamentoCliente(OfiOrcamentoModel orcamento, bool deveAprovarOrcamento)
        {
            if (orcamento.SituacaoReal != OrcSituacao.Aberto)
                return $"Orcamento não está aberto.";

            if (orcamento.AprovadoCliente != null)
                return "Orçamento já possui aprovação do cliente.";

            // For each open request linked to the quote, reads the service order situation under
            // the request's contact, passing -1 as the last argument.
            var solicitacoes = new OfiSolicitacaoModulo(DbContext).ObterSolicitacoesAbertasOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.Orcamento);
            foreach (var s in solicitacoes)
            {
                var os = new OfiOrdemServicoModulo().ObterSituacaoOs(orcamento.Empresa, orcamento.Revenda, s.Contato, -1);

                // A null situation means no service order was found, and the request is then
                // skipped entirely, even if the request itself is not open.
                if (os != null)
                {
                    // Situations 7 and 9 reject at once. Otherwise the request must have situation
                    // 1, and when the dealership requires authorization the quote must be approved
                    // or carry an Aprovacao value; for example, deveAprovarOrcamento true,
                    // Aprovado false and Aprovacao null give the pending message.
                    if (os.GetValueOrDefault() == 7 || os.GetValueOrDefault() == 9)
                        return "Ordem de serviço vinculada ao orçamento está cancelada ou encerrada.";
                    else if (s.Situacao != 1)
                        return "Solicitação vinculada ao orçamento não está aberta.";
                    else if (s.Situacao == 1 && deveAprovarOrcamento && !orcamento.Aprovado && !orcamento.Aprovacao.HasValue)
                        return "Ordem de serviço vinculada ao orçamento pendente de aprovação pela revenda.";
                }
            }

            // The quote is refused only when both parts and services are null or empty; a single
            // item of either kind is enough to pass.
            if (orcamento.Pecas == null || (orcamento.Pecas != null && orcamento.Pecas.Count() == 0))
                if (orcamento.Servicos == null || (orcamento.Servicos != null && orcamento.Servicos.Count() == 0))
                return "Orçamento não possui peças ou serviços pendentes de aprovação.";

            return "";
        }

        /// <summary>
        /// Grava aprovação do cliente em um orçamento.
        /// </summary>
        /// <param name="parametros">Parâmetros do orçamento a ser atualizado as aprovações.</param>
        /// <param name="aprovacao">Opções:
        /// 'A' Aprova o orçamento inteiro (tudo para igual 'S' (Sim)).
        /// 'R' Rejeita o orçamento inteiro (tudo para igual 'N' (Não)).
        /// 'P' Aprova itens parciais via parâmetro.
        /// </param>
        /// <returns></returns>
        public ClienteAprovaResponseModel GravaAprovacaoCliente(ClienteAprovaOrcamentoModel parametros, char aprovacao, bool usaMelveLinOrcamento = false)
        {
            // Sucesso stays false unless the commit path below is reached.
            var ret = new ClienteAprovaResponseModel();

            // The quote is picked by number from the contact's quotes; when none is found, a
            // message is returned without an exception, unlike validation failures, which throw.
            var orcamento = ObterDadosOrcamento(parametros.Empresa, parametros.Revenda, parametros.Contato, usaMelveLinOrcamento).FirstOrDefault(o => o.Orcamento == parametros.NroOrcamento);

            if (orcamento == null)
            {
                ret.Mensagem = "Orçamento não encontrado ou encerrado.";
                return ret;
            }

            // Reads the authorization rule on this service's DbContext.
            bool deveAprovarOrcamento = new OfiParametroModulo(DbContext).DeveAutorizarOrcamento(orcamento.Empresa, orcamento.Revenda);

            var exceptionList = new ExceptionList();

            // A situation failure does not stop the partial checks below, so every problem is
            // reported in one raise.
            var validaSituacao = ValidaSituacaoAprovarOrcamentoCliente(orcamento, deveAprovarOrcamento);

            if (!string.IsNullOrEmpty(validaSituacao))
                exceptionList.AddMessage(validaSituacao);

            // In a partial decision, each listed item must match a quote item on reference, launch
            // number and request number.
            if (aprovacao == 'P')
            {
                int qtdPecasCorrespondem = 0, qtdServicosCorrespondem = 0;

                if ((parametros.Pecas != null && parametros.Pecas.Count > 0) || (parametros.Servicos != null && parametros.Servicos.Count > 0))
                {
                    if (parametros.Pecas != null)
                    foreach (var item in parametros.Pecas)
                    {
                        if (orcamento.Pecas.Where(p => p.ItemEstoque == item.Referencia && p.NroLancamento == item.NroLancamento && p.NroSolicitacao == item.NroSolicitacao).Count() == 0)
                            exceptionList.AddMessage($"Peça [ItemEstoque: {item.Referencia} NroLanc: {item.NroLancamento} NroSolic: {item.NroSolicitacao}] não está contida no orçamento.");
                        else
                            qtdPecasCorrespondem++;
                    }

                    if (parametros.Servicos != null)
                    foreach (var item in parametros.Servicos)
                    {
                        if (orcamento.Servicos.Where(s => s.Servico == item.Referencia && s.NroLancamento == item.NroLancamento && s.NroSolicitacao == item.NroSolicitacao).Count() == 0)
                            exceptionList.AddMessage($"Serviço [Servico: {item.Referencia} NroLanc: {item.NroLancamento} NroSolic: {item.NroSolicitacao}] não está contido no orçamento.");
                        else
                            qtdServicosCorrespondem++;
                    }

                    // When every quote part and service was matched, the partial decision becomes
                    // a full approval; for example, 3 parts and 2 services in the quote, with all
                    // 3 parts and 2 services listed, gives 'A'.
                    if (orcamento.Pecas.Count == qtdPecasCorrespondem && orcamento.Servicos.Count == qtdServicosCorrespondem)
                        aprovacao = 'A';
                }
                else if (parametros.Pecas == null || (parametros.Pecas != null && parametros.Pecas.Count == 0))
                {
                    if (parametros.Servicos == null || (parametros.Servicos != null && parametros.Servicos.Count == 0))
                        aprovacao = 'R';
                }
            }

            // Any gathered messages are raised here, before the transaction opens, so a failed
            // validation writes nothing.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            var transaction = DbContext.BeginTrasaction();
            try
            {

                // For 'R' and 'P', every item is first set to 'N', and for 'P' the listed items
                // are switched back to 'S' below; for 'A', the flags are left as loaded.
                if (aprovacao != 'A')
                {
                    orcamento.Pecas.ForEach(p => p.APROVADO = 'N');
                    orcamento.Servicos.ForEach(s => s.APROVADO = 'N');
                }

                if (aprovacao == 'P')
                {
                    if (parametros.Pecas != null)
                    foreach (var peca in parametros.Pecas)
                    {
                        // First cannot miss here, because the validation above already matched
                        // each listed item on the same three keys.
                        var item = orcamento.Pecas.First(p => p.ItemEstoque == peca.Referencia && p.NroSolicitacao == peca.NroSolicitacao && p.NroLancamento == peca.NroLancamento);
                        item.APROVADO = 'S';
                    }

                    if (parametros.Servicos != null)
                    foreach (var servico in parametros.Servicos)
                    {
                        var item = orcamento.Servicos.First(p => p.Servico == servico.Referencia && p.NroSolicitacao == servico.NroSolicitacao && p.NroLancamento == servico.NroLancamento);
                        item.APROVADO = 'S';
                    }
                }

                // Built on the same DbContext so that its writes run inside the open transaction.
                var orcamentoModulo = new OfiOrcamentoModulo(DbContext);

                // Rejected items are stored only when at least one part or service reports
                // Aprovado as false; the quote is passed by ref to GravaItensRejeitados.
                if (orcamento.Pecas.Any(p => !p.Aprovado) || orcamento.Servicos.Any(s => !s.Aprovado))
                {
                    orcamentoModulo.GravaItensRejeitados(ref orcamento, transaction);
                    orcamentoModulo.AtualizaOrcamentoItensRejeitado(parametros.Empresa, parametros.Revenda, parametros.Contato,transaction);
                }

                // The service order situation is read inside the transaction, and items are
                // committed only when an order exists.
                var situacaoOs = new OfiOrdemServicoModulo(DbContext).ObterSituacaoOs(parametros.Empresa, parametros.Revenda, parametros.Contato, -1, transaction);
                if (situacaoOs != null)
                {
                    var retMsgCom = ComprometeItensOrcamento(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento, transaction);

                    // A non-empty message from committing rolls back everything written so far,
                    // including the rejected items, and is returned as a failed response without
                    // throwing.
                    if (retMsgCom != "")
                    {
                        DbContext.RollbackTransaction(transaction);
                        ret.Mensagem = retMsgCom;
                        return ret;
                    }
                }

                // Writes the final decision code, which may be 'A' promoted from a full partial
                // list, 'R' from an empty one, or the original value.
                orcamentoModulo.GravaAprovacaoCliente(parametros.Empresa, parametros.Revenda, parametros.Contato, parametros.NroOrcamento, aprovacao, transaction);

                DbContext.CommitTransaction(transaction);
                ret.Mensagem = "Aprovação gravada com sucesso.";
                ret.Sucesso = true;
            }
            catch
            {
                // Any exception undoes the whole transaction and is rethrown with its original
                // stack trace.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return ret;
        }
    }
}
