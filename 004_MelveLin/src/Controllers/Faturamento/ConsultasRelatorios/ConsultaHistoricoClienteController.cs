/*
 * Serves the HTTP endpoints under Faturamento/ConsultasRelatorios/ConsultaHistoricoCliente, and
 * almost every action does one job: take the bound route, query or body values, pass them to a
 * single module call and return that call's result. Search actions wrap the result in 200 OK, and
 * print actions send the returned content as an application/pdf file. The module objects are held
 * in readonly fields, though a few actions create their own instance instead. Most actions send
 * any exception through ExceptionManager.RetornaMensagemDeErro and use the status and body it
 * returns. The last two actions have no catch, so their exceptions leave the action unhandled.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.CRM.Relatorios;
using MelveLin.Application.CRM.Relatorios;
using MelveLin.Pecas.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Controllers.Faturamento.ConsultasRelatorios
{
    [Route("Faturamento/ConsultasRelatorios/ConsultaHistoricoCliente")]
    [ApiController]
    public partial class ConsultaHistoricoClienteController : ControllerBase
    {
        /// <summary>
        /// These fields are built by field initializers each time the controller is constructed.
        /// ASP.NET Core creates a new controller for each request by default, so module instances
        /// held here are not shared between requests. moduloCacContato serves three endpoints:
        /// ObtemFuncoes, ProcurarServicosRealizados and ProcurarReclamacoes.
        /// moduloConsultaHistoricoCliente serves five.
        /// </summary>
        private readonly CacContatoModulo moduloCacContato = new CacContatoModulo();
        private readonly FinanceiroModulo moduloFinanceiro = new FinanceiroModulo();
        private readonly FatClienteModulo moduloFatCliente = new FatClienteModulo();
        private readonly FatMovimentoCapaModulo moduloFatMovimentoCapa = new FatMovimentoCapaModulo();
        private readonly VeiVeiculoModulo moduloVeiVeiculos = new VeiVeiculoModulo();
        private readonly CacRespostaModulo moduloCacResposta = new CacRespostaModulo();
        private readonly OfiFichaSeguimentoModulo moduloOfiFichaSeguimento = new OfiFichaSeguimentoModulo();
        private readonly FatTipoTransacaoModulo moduloFatTipoTransacao = new FatTipoTransacaoModulo();
        private readonly ConsultaHistoricoClienteModulo moduloConsultaHistoricoCliente = new ConsultaHistoricoClienteModulo();

        #region TIPO TRANSACAO
        /// <summary>
        /// Calls a freshly constructed FatTipoTransacaoModulo rather than the
        /// moduloFatTipoTransacao field, with arguments 0 and true. The call's return value is
        /// serialized directly. Compare SelRegistroAdministradoraConsorcio, which passes false and
        /// then calls execute() itself.
        /// </summary>
        [Route("SelRegistroTipoTransacao")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult SelRegistroTipoTransacao(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 0, true));
            }
            catch (Exception ex)
            {
                // The error path is the same in every action that has one. RetornaMensagemDeErro
                // turns the exception into a result object, and its Value becomes the response
                // body.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode on the result may be null. The ?? then falls back to
                // (int)HttpStatusCode.InternalServerError, which is 500. For example, a result
                // with StatusCode 412 is returned as 412 with the message body, while a result
                // with a null StatusCode is returned as 500.
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route("SelRegistroAdministradoraConsorcio")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult SelRegistroAdministradoraConsorcio(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            try
            {
                // This uses the shared field and passes false as the last argument, so the method
                // returns the object without the caller having run it yet.
                var selRegistro = moduloFatTipoTransacao.SelRegistroAdministradoraConsorcio(filtro, 0, false);
                // execute() must run before Ok() so that the object is serialized in its executed
                // state. Removing this line would send the object as it was returned, before
                // execute() ran.
                selRegistro.execute();

                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }
        #endregion TIPO TRANSACAO

        #region EMPRESA/USUARIO

        /// <summary>
        /// The route order here is menu, then usuario. ObtemFuncoes uses usuario, then menu.
        /// Clients must put the segments in the order each route declares. The model body is bound
        /// as a UsuariosModulo instance and passed as an argument to a second, newly constructed
        /// UsuariosModulo.
        /// </summary>
        [Route("SelRegistroEmpresaRevendaUsuario/{menu}/{usuario}")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult SelRegistroEmpresaRevendaUsuario(UsuariosModulo model, int menu, int usuario)
        {
            try
            {
                // The menu and usuario values go into the call in the order the method expects,
                // whatever order the URL segments appear in.
                return Ok(new UsuariosModulo().SelRegistroEmpresaRevendaUsuario(model, menu, usuario, 0, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }
        #endregion

        /// <summary>
        /// This is a GET, so usuario and menu come only from the route segments, and they are
        /// forwarded in that same order.
        /// </summary>
        [Route("ObtemFuncoes/{usuario}/{menu}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult ObtemFuncoesHistoricoCliente(int usuario, int menu)
        {
            try
            {
                return Ok(moduloCacContato.ObtemFuncoesHistoricoCliente(usuario, menu));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        #region CONSULTA CLIENTE

        /// <summary>
        /// nameof(Procurar) makes the route segment "Procurar". Renaming the method therefore also
        /// changes the URL that clients must call.
        /// </summary>
        [Route(nameof(Procurar))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<RetornoConsultaHistoricoCliente>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<RetornoConsultaHistoricoCliente>> Procurar(ConsultaHistoricoCliente model)
        {
            try
            {
                // The ConsultaHistoricoCliente body is handed unchanged to the customer module's
                // history search. The list it returns is the 200 payload.
                return Ok(moduloFatCliente.ConsultaClienteHistorico(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The route is built by joining strings into
        /// DetalhesSaldoCliente/{empresa}/{revenda}/{cliente}, so the URL name differs from the
        /// method name DetalhesCliente. dataProcessamento is not a route segment. On this GET it
        /// binds from the query string and stays null when omitted, and that null is passed to
        /// RetornaDetalhesCliente unchanged.
        /// </summary>
        [Route("DetalhesSaldoCliente" + "/{empresa}/{revenda}/{cliente}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(DetalhesSituacaoSaldoCliente), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<DetalhesSituacaoSaldoCliente> DetalhesCliente(int empresa, int revenda, int cliente, DateTime? dataProcessamento)
        {
            try
            {
                return Ok(moduloFatCliente.RetornaDetalhesCliente(empresa, revenda, cliente, dataProcessamento));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ProcurarMovimentacaoFinanceira))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ReturnMostraMovFinanceira), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<ReturnMostraMovFinanceira> ProcurarMovimentacaoFinanceira(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // The search endpoints in this controller pass true as the second argument to
                // their Mostra* calls. Only MostraItensNotaFiscalPecas and
                // MostraItensNotaFiscalServicos take a single argument.
                return Ok(moduloFinanceiro.MostraMovFinanceira(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The request model binds from the body and dataProcessamento from the query, defaulting
        /// to null. There is no declared 200 response type, although the success path returns a PDF
        /// file.
        /// </summary>
        [Route(nameof(ImprimirFinanceira))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirFinanceira(ConsultaHistoricoClienteRequest model, DateTime? dataProcessamento = default)
        {
            try
            {
                FinanceiroRelatorio modulo = new FinanceiroRelatorio();
                // A new FinanceiroRelatorio is built on each call. Its GeraRelatorioFinanceiro
                // result goes straight into File, so whatever content it returns becomes the
                // download.
                var result = modulo.GeraRelatorioFinanceiro(model, dataProcessamento);
                // The file name sets the suggested download name on the response. The PDF content
                // type is fixed here regardless of what the report generator produced.
                return File(result, "application/pdf", "RelatorioFinanceiro.pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// This has the same shape as ProcurarMovimentacaoFinanceira but asks the fiscal movement
        /// module. Both endpoints take the same ConsultaHistoricoClienteRequest, so one client
        /// request object can serve the financial and fiscal tabs.
        /// </summary>
        [Route(nameof(ProcurarMovimentacaoFiscal))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ResultMostraMovFiscal), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<ResultMostraMovFiscal> ProcurarMovimentacaoFiscal(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                return Ok(moduloFatMovimentoCapa.MostraMovFiscal(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ImprimirMovimentacaoFiscal))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirMovimentacaoFiscal(ConsultaHistoricoClienteRequest model, DateTime? dataProcessamento = default)
        {
            try
            {
                FatMovimentacaoFiscalRelatorio modulo = new FatMovimentacaoFiscalRelatorio();
                // This mirrors ImprimirFinanceira, with the fiscal movement report and its own
                // download name. dataProcessamento is forwarded as given, including null.
                var result = modulo.GeraRelatorioMovFiscal(model, dataProcessamento);
                return File(result, "application/pdf", "RelatorioMovimentacaoFiscalCliente.pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The parameter type is written with its full namespace. That pins binding to the Veiculo
        /// DTO, even though many other DTO namespaces are imported into this file.
        /// </summary>
        [Route(nameof(ProcurarVeiculosCliente))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnMostraVeiculos>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnMostraVeiculos>> ProcurarVeiculosCliente(MelveLin.DTO.Models.Veiculo.RequestMostraVeiculos model)
        {
            try
            {
                return Ok(moduloVeiVeiculos.MostraVeiculos(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ProcurarServicosRealizados))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ReturnMostraServicosDoVeiculo), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<ReturnMostraServicosDoVeiculo> ProcurarServicosRealizados(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // Vehicle service history comes from the contact module, not from a vehicle or
                // workshop module.
                return Ok(moduloCacContato.MostraServicosDoVeiculo(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ProcurarQuestionarios))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnMostraQuestionarios>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnMostraQuestionarios>> ProcurarQuestionarios(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // The questionnaire list comes from the response module, using the same request
                // type as the other history tabs.
                return Ok(moduloCacResposta.MostraQuestionarios(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(ProcurarReclamacoes))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnMostraReclamacoes>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnMostraReclamacoes>> ProcurarReclamacoes(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // Complaints share moduloCacContato with ProcurarServicosRealizados. Both get the
                // same request model and true as the second argument.
                return Ok(moduloCacContato.MostraReclamacoes(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// A GET with both identifiers in the route, so a request missing either segment does not
        /// match this action.
        /// </summary>
        [Route("ProcurarPerfilFrota/{usuario}/{cliente}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(List<PerfilFrota>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<PerfilFrota>> ProcurarPerfilFrota(int usuario, int cliente)
        {
            try
            {
                // The fleet profile is looked up by user and customer only, with no company or
                // branch values in the request.
                return Ok(moduloOfiFichaSeguimento.MostrarPerfilFrota(usuario, cliente));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Declares only 200 and 500 responses. Any status that RetornaMensagemDeErro produces is
        /// still returned, because the catch uses it directly.
        /// </summary>
        [Route(nameof(InicializaTelaConsultaHistoricoCliente))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ConsultaHistoricoClienteModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ConsultaHistoricoClienteModel> InicializaTelaConsultaHistoricoCliente(ParametrosIncializaTelaConsultaHistoricoCliente parametros)
        {
            try
            {
                // The parametros body is passed whole to the screen-initialization method. Its
                // ConsultaHistoricoClienteModel result is the 200 payload.
                return Ok(moduloConsultaHistoricoCliente.InicializaTelaConsultaHistoricoCliente(parametros));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(MostraTitulos))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(ReturnMostraTitulos), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<ReturnMostraTitulos> MostraTitulos(ConsultaHistoricoClienteRequest model)
        {
            try
            {
                // The list of titles for the history screen, taken from the history module with
                // the shared request type and true.
                return Ok(moduloConsultaHistoricoCliente.MostraTitulos(model, true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The two item endpoints share ParametrosItensNotaFiscal, so one invoice-selection payload
        /// can request both parts items and service items.
        /// </summary>
        [Route(nameof(MostraItensNotaFiscalPecas))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnItensNotaFiscalPecas>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnItensNotaFiscalPecas>> MostraItensNotaFiscalPecas(ParametrosItensNotaFiscal model)
        {
            try
            {
                return Ok(moduloConsultaHistoricoCliente.MostraItensNotaFiscalPecas(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        [Route(nameof(MostraItensNotaFiscalServicos))]
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReturnItensNotaFiscalServicos>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnItensNotaFiscalServicos>> MostraItensNotaFiscalServicos(ParametrosItensNotaFiscal model)
        {
            try
            {
                // The service-items counterpart of MostraItensNotaFiscalPecas, on the same module
                // with the same single-argument call.
                return Ok(moduloConsultaHistoricoCliente.MostraItensNotaFiscalServicos(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Declared with the custom POST attribute and no response-type attributes. There is no
        /// try/catch, so an exception from SelecionaVeiculoCliente escapes the action instead of
        /// going through RetornaMensagemDeErro.
        /// </summary>
        [HttpPostBeltaro(nameof(SelecionaVeiculoCliente))]
        public ActionResult<SelecionaVeiculoClienteResponse> SelecionaVeiculoCliente(SelecionaVeiculoClienteRequest request)
        {
            return Ok(moduloConsultaHistoricoCliente.SelecionaVeiculoCliente(request));
        }

        [HttpPostBeltaro(nameof(ImprimirTitulosHistoricoCliente))]
        public ActionResult ImprimirTitulosHistoricoCliente(ConsultaHistoricoClienteRequest request)
        {
            // The request is given to the report module's constructor. GeraRelatorio then takes no
            // arguments, so the report is built from the state captured here.
            RelatorioHistoricoClienteTitulosModulo modulo = new RelatorioHistoricoClienteTitulosModulo(request);

            var result = modulo.GeraRelatorio();
            
            // Unlike the other two print actions, no download file name is supplied, only the
            // application/pdf content type. As with SelecionaVeiculoCliente, errors during
            // construction or generation are not caught here.
            return File(result, "application/pdf");
        }


        #endregion
    }
}
