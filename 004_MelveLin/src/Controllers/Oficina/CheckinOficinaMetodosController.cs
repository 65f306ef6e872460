/*
 * Exposes the workshop check-in HTTP API under the route "Oficina/CheckinOficinaMetodos", covering
 * schedules, consultants, check-in loading and saving, customer, postcode and vehicle data, OS
 * categories and blocked times. Most actions hand the bound request to a module object and wrap
 * the call in try/catch. Many also serialize the request and the result with Newtonsoft.Json and
 * pass them, with the display URL, to CNPUtils.GravaLogRequest. Failures take one of two paths.
 * ExceptionManager.RetornaMensagemDeErro yields a status code, with 500 as the fallback, and a
 * body. Conexao.GetInstance().RetornaMensagemUsuario yields a list of strings that is always
 * returned as 400. The module fields are created with each controller instance and shared by its
 * actions, and the Autoshop actions fill in company-derived fields before reusing the same module
 * calls.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ManterCheckinRequestModel = MelveLin.Oficina.CheckinOficina.ManterCheckinRequestModel;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/CheckinOficinaMetodos")]
    [ApiController]
    public partial class CheckinOficinaMetodosController : MelveLinControllerBase<CheckinOficinaMetodosController>
    {
        #region CheckinApollo

        /// <summary>
        /// Loads schedules for the request as sent, passing a fixed false as the second argument,
        /// the same value CarregarAgendasAutoshop passes. The log call runs only after the module
        /// returns, so a successful call is logged with its response JSON. A failed call is logged
        /// in the catch with erro.ToString() in place of a response.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("CarregarAgendasApollo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscarAgendasResponse))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        public ActionResult<BuscarAgendasResponse> CarregarAgendasApollo(BuscarAgendasRequest buscarAgendasRequest)
        {
            try
            {
                // The module result is kept in a local so the same object is both logged and
                // returned as the 200 body.
                BuscarAgendasResponse buscarAgendasResponse = modulo.CarregarAgendasApollo(buscarAgendasRequest, false);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarAgendasRequest), JsonConvert.SerializeObject(buscarAgendasResponse), "");

                return Ok(buscarAgendasResponse);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns any exception into an object carrying an optional
                // StatusCode and a Value used as the response body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarAgendasRequest), erro.ToString(), "");
                // A missing status code falls back to 500. An error mapped to 412, for example, is
                // answered with 412 and erro.Value as the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Department selection calls the static GerDepartamentoModulo selector with the fixed
        /// arguments 12 and true, and writes no request log on either path.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 12, true));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        
        /// <summary>
        /// Unlike CarregarAgendasApollo, the client sends only company, dealer and date, and this
        /// action builds the full BuscarAgendasRequest itself before calling the same module
        /// method.
        /// </summary>
        [HttpPost("CarregarAgendasAutoshop")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscarAgendasResponse))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarAgendasResponse> CarregarAgendasAutoshop(BuscarAgendasAutoshopRequest request)
        {
            try
            {
                // Aplicativo is always forced to AutoShop, and Bandeira is read from the Marca of
                // a GerRevendaModulo built from the same Empresa and Revenda. Because this
                // construction sits inside the try, a failure here also goes through the error
                // mapping.
                var buscarAgendasRequest = new BuscarAgendasRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    DataAgenda = request.DataAgenda,
                    Aplicativo = BeltaroAppEnum.AutoShop,
                    Bandeira = new GerRevendaModulo(request.Empresa, request.Revenda).Marca                    
                };
                
                // Both schedule actions pass the same fixed false argument, so they differ only in
                // how the request is assembled.
                var buscarAgendasResponse = modulo.CarregarAgendasApollo(buscarAgendasRequest, false);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarAgendasRequest), JsonConvert.SerializeObject(buscarAgendasResponse), "");

                return Ok(buscarAgendasResponse);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The catch logs the client's original request because buscarAgendasRequest is
                // declared inside the try block and may not have been built when the exception
                // occurred.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), erro.ToString(), "");
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns the module's consultant selection with no request log. Any exception is answered
        /// with the mapped status, or 500 by default.
        /// </summary>
        [HttpPost("SelRegistroConsultor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroConsultor(SelRegistroConsultorModel pFiltro)
        {
            try
            {
                return Ok(modulo.SelRegistroConsultor(pFiltro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The public route is "ObterConsultorPaginado" while the C# method is
        /// SelRegistroConsultorPaginada, so clients must call the route name. The filter and the
        /// row type are carried as the generic arguments of SQLPaginacaoRequest.
        /// </summary>
        [HttpPost("ObterConsultorPaginado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<SqlRegistroVendedorModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<SqlRegistroVendedorModel>> SelRegistroConsultorPaginada(SQLPaginacaoRequest<SelRegistroConsultorFiltroModel, SelRegistroConsultorModel> pFiltro)
        {
            try
            {
                return Ok(modulo.SelRegistroConsultorPaginada(pFiltro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Loads a check-in through the field module. Success returns 200 with the module result,
        /// and any exception becomes a 400 carrying the user-message list.
        /// </summary>
        [HttpPost("CarregarCheckinApollo")]
        public ActionResult<ResultadoCarregaChekinModel> CarregarCheckinApollo(ParametrosCarregarCheckinModel carregarCheckinRequest)
        {
            try
            {
                // The check-in is loaded through the field module from the
                // MelveLin.Oficina.CheckinOficina namespace.
                var carregarRevistas = modulo.CarregarCheckinApollo(carregarCheckinRequest);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinRequest), JsonConvert.SerializeObject(carregarRevistas), "");

                return Ok(carregarRevistas);
            }
            catch (Exception ex)
            {
                // Every exception type ends in BadRequest here, so this action never answers with
                // 412 or 500 from its own code.
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinRequest), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }
        /// <summary>
        /// Loads check-ins for passing (walk-in) vehicles through the same field module. It has the
        /// same log-then-return flow as CarregarCheckinApollo and the same 400-only error path.
        /// </summary>
        [HttpPost("CarregarCheckinPassantesApollo")]
        public ActionResult<ResultadoCarregarCheckinPassantesModel> CarregarCheckinPassantesApollo(CarregarCheckinPassantesModel carregarCheckinPassantesRequest)
        {
            try
            {
                // The module result is kept so that it can be logged and then returned unchanged.
                var retorno = modulo.CarregarCheckinPassantesApollo(carregarCheckinPassantesRequest);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinPassantesRequest), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinPassantesRequest), listaErros.ToString(), "");
                return BadRequest(listaErros);
            }
        }

        #endregion

        #region Checkin

        /// <summary>
        /// Looks up consultants for the check-in screen through the field module and logs the
        /// parameters together with the result. All failures are reported as 400 with the message
        /// list.
        /// </summary>
        [HttpPost("BuscarConsultoresCheckinApollo")]
        public ActionResult<BuscarConsultoresResponseModel> BuscarConsultoresCheckinApollo(BuscarConsultoresModel parametros)
        {
            try
            {
                var retorno = modulo.BuscarConsultoresCheckinApollo(parametros);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), listaErros.ToString(), "");
                return BadRequest(listaErros);
            }
        }

        /// <summary>
        /// Postcode lookup uses a new FatCepModulo for each call instead of a controller field.
        /// Otherwise it follows the same log and 400-on-error pattern.
        /// </summary>
        [HttpPost("BuscarCEP")]
        public ActionResult<BuscarCEPResponse> BuscarCEP(BuscarCEP buscarCEPRequest)
        {
            try
            {
                var retorno = new FatCepModulo().BuscarCEP(buscarCEPRequest);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarCEPRequest), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarCEPRequest), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }

        /// <summary>
        /// Saves customer data through a new FatClienteModulo, passing a fixed true as the second
        /// argument. Its declared responses include 412, which can come through the
        /// RetornaMensagemDeErro mapping.
        /// </summary>
        [HttpPost("ManterDadosCliente")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ManterDadosClienteRespostaModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterDadosClienteRespostaModel> ManterDadosCliente(ManterDadosClienteModel request)
        {
            try
            {
                var retorno = new FatClienteModulo().ManterDadosCliente(request, true);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The failure log records only ex.Message, while the response itself uses the
                // mapped status and body.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), ex.Message, "");

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Searches for the check-in customer through the field module, logging the request and the
        /// result. Failures are returned as a 400 list of user messages.
        /// </summary>
        [HttpPost("BuscarClienteCheckin")]
        public ActionResult<BuscarClienteCheckinResponseModel> BuscarClienteCheckin(BuscarClienteCheckinRequestModel request)
        {
            try
            {
                var retorno = modulo.BuscarClienteCheckin(request);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // The message list is typed as List<string>, the same kind of value the other 400
                // paths pass to BadRequest.
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }
        #endregion

        #region CheckinMelveLin
        /// <summary>
        /// The name is fully qualified because a type with the same name also exists in
        /// MelveLin.Application.Oficina.Modulo, which is imported too and used directly by
        /// CarregarCheckinVW. This instance serves most of the Apollo, check-in and New Vision
        /// actions.
        /// </summary>
        MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo modulo = new MelveLin.Oficina.CheckinOficina.CheckinOficinaMetodosModulo();                
        FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Shared by the save, attendance-loading and consultant-schedule actions in this region.
        /// </summary>
        CheckinMelveLinModulo checkinMelveLinModulo = new CheckinMelveLinModulo();

        /// <summary>
        /// Passes the request to the module exactly as received. ManterCheckinAutoshop, by
        /// contrast, overwrites Aplicacao and Filial before making the same call.
        /// </summary>
        [HttpPost("ManterCheckinMelveLin")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]      
        public ActionResult<string> ManterCheckinMelveLin(ManterCheckinMelveLinRequest request)
        {
            try
            {
                // Nothing is logged for MelveLin check-in saves. The module's return value is
                // passed back as the 200 body.
                return Ok(checkinMelveLinModulo.ManterCheckinMelveLin(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Mutates the incoming request before saving. Aplicacao is set to AutoShop, and any Filial
        /// sent by the client is replaced.
        /// </summary>
        [HttpPost("ManterCheckinAutoshop")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ManterCheckinAutoshop(ManterCheckinMelveLinRequest request)
        {
            try
            {
                // The company/dealer object is built inside the try, so a failure to resolve it is
                // mapped like any other error.
                var empread = new GerRevendaModulo(request.Empresa, request.Revenda);
                request.Aplicacao = BeltaroAppEnum.AutoShop;
                // DadosCheckin must already be present on the request, because assigning to its
                // Filial when it is null throws and ends in the catch. The filial code joins the
                // two values with a dot: Empresa 1 and Revenda 3 give "1.3". Bandeira is taken
                // from the resolved dealer's Marca.
                request.DadosCheckin.Filial = new FilialRequest
                {
                    CodigoFilial = $"{empread.Empresa}.{empread.Revenda}",
                    Bandeira = empread.Marca
                };

                // From here on the same save path is used as for ManterCheckinMelveLin.
                return Ok(checkinMelveLinModulo.ManterCheckinMelveLin(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        /// <summary>
        /// Loads the attendance data for a MelveLin check-in straight from checkinMelveLinModulo,
        /// with no request logging. Errors are returned with the mapped status, or 500 by default.
        /// </summary>
        [HttpPost("CarregarAtendimentoMelveLin")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CarregarAtendimentoMelveLinResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarAtendimentoMelveLinResult> CarregarAtendimentoMelveLin(CarregarAtendimentoMelveLinRequest request)
        {
            try
            {
                return Ok(checkinMelveLinModulo.CarregarDadosAtendimentoMelveLin(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns a consultant's schedule slots through checkinMelveLinModulo. Nothing is logged,
        /// and failures use the mapped status code.
        /// </summary>
        [HttpPost("CarregarConsultorHorariosAgendaMelveLin")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ConsultorHorariosAgendaMelveLinResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultorHorariosAgendaMelveLinResult> CarregarConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinRequest request)
        {
            try
            {
                return Ok(checkinMelveLinModulo.CarregarConsultorHorariosAgendaMelveLin(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The route uses "Obter" but calls a different module method from the "Carregar" variant
        /// and returns ObterHorariosAgendaMelveLinResult.
        /// </summary>
        [HttpPost("ObterConsultorHorariosAgendaMelveLin")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ObterHorariosAgendaMelveLinResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterHorariosAgendaMelveLinResult> ObterConsultorHorariosAgendaMelveLin(ConsultorHorariosAgendaMelveLinBase request)
        {
            try
            {
                // Takes the base request type, so it accepts fewer fields than
                // CarregarConsultorHorariosAgendaMelveLin.
                return Ok(checkinMelveLinModulo.ObterConsultorHorariosAgendaMelveLin(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion
        #region Checkin New Vision

        /// <summary>
        /// Saves vehicle data through a new OfiFichaSeguimentoModulo. Both success and failure are
        /// logged, with the failure log using erro.ToString().
        /// </summary>
        [HttpPost("ManterDadosVeiculo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RespostaGenericaDelphiModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RespostaGenericaDelphiModel> ManterDadosVeiculo(ManterDadosVeiculoModel request)
        {
            try
            {
                var retorno = new OfiFichaSeguimentoModulo().ManterDadosVeiculo(request);

                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(retorno), "");
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), erro.ToString(), "");

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The route and the C# method are named ListaCategoriaOS, while the module method is
        /// ObterListaCategoriaOS. Errors are returned as a 400 message list after being logged.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ListaCategoriaOSResponseModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ListaCategoriaOS")]
        public ActionResult<ListaCategoriaOSResponseModel> ListaCategoriaOS(ListaCategoriaOSRequestModel request)
        {
            try
            {
                ListaCategoriaOSResponseModel carregarCompos = modulo.ObterListaCategoriaOS(request);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(carregarCompos), "");

                return Ok(carregarCompos);
            }
            catch (Exception ex)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }

        /// <summary>
        /// Takes the same request type as CarregarCheckinApollo but resolves it through the
        /// Application-namespace module, created anew for each call, instead of the modulo field.
        /// </summary>
        [HttpPost("CarregarCheckinVW")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResultadoCarregaChekinModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoCarregaChekinModel> CarregarCheckinVW(ParametrosCarregarCheckinModel carregarCheckinRequest)
        {
            try
            {
                var carregarRevistas = new MelveLin.Application.Oficina.Modulo.CheckinOficinaMetodosModulo().CarregarCheckinVW(carregarCheckinRequest);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinRequest), JsonConvert.SerializeObject(carregarRevistas), "");

                return Ok(carregarRevistas);
            }
            catch (Exception ex)
            {
                // Although a 500 response type is declared, this catch always answers with 400 and
                // the user-message list.
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(carregarCheckinRequest), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }

        /// <summary>
        /// Loads the VW check-in form fields from the field module, logging the parameters and the
        /// loaded fields, and returns the message list as 400 on failure.
        /// </summary>
        [HttpPost("CarregarCamposCheckinVW")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CarregarCamposCheckinVWResponse))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarCamposCheckinVWResponse> CarregarCamposCheckinVW(CarregarCamposCheckinModel parametros)
        {
            try
            {
                var carregarCompos = modulo.CarregarCamposCheckinVW(parametros);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(carregarCompos), "");
                return Ok(carregarCompos);
            }
            catch (Exception ex)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), listaErros.ToString(), "");

                return BadRequest(listaErros);
            }
        }

        /// <summary>
        /// Loads the item rules for the check-in through the field module. Nothing is logged, and
        /// errors go through the status-code mapping.
        /// </summary>
        [HttpPost("CarregarRegrasItensCheckin")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CarregarRegrasCheckinResponseModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarRegrasCheckinResponseModel> CarregarRegrasItensCheckin(CarregarRegrasCheckinRequestModel carregarRegrasRequest)
        {
            try
            {
                var carregarRegras = modulo.CarregarRegrasItensCheckin(carregarRegrasRequest);

                return Ok(carregarRegras);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Looks up a vehicle with no logging. Any exception is returned as 400 with the Conexao
        /// message list.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscarVeiculoResponseModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("BuscarVeiculo")]
        public ActionResult<BuscarVeiculoResponseModel> BuscarVeiculo(BuscarVeiculoRequestModel request)
        {
            try
            {
                return Ok(modulo.BuscarVeiculo(request));
            }
            catch (Exception ex)
            {
                var erro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return BadRequest(erro);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a time block through a new AtendimentoOficinaModulo for each call. A 412 can
        /// come back through the mapped error status.
        /// </summary>
        [HttpPost("BloquearTempo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BloquearTempoResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BloquearTempoResult> BloquearTempo(BloquearTempoRequest request)
        {
            try
            {
                return Ok(new AtendimentoOficinaModulo().BloquearTempo(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The module call returns nothing that is used. Success is reported only with a fixed
        /// confirmation text, and failures are mapped to their status or 500.
        /// </summary>
        [HttpPost("ExcluirTempoBloqueado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirTempoBloqueado(ExcluirTempoBloqueadoRequest request)
        {
            try
            {
                new AtendimentoOficinaModulo().ExcluirTempoBloqueado(request);
                // The interpolation inserts a constant literal, so the body is always the same
                // message, "Tempo bloqueado excluído(s) com sucesso!".
                return Ok($"{"Tempo bloqueado"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// The grouped schedule variant calls a one-argument module method, without the fixed false
        /// flag used by CarregarAgendasApollo. It logs on both success and failure.
        /// </summary>
        [HttpPost("CarregarAgendasApolloAgrupado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscarAgendasResponseAgrupado))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        public ActionResult<BuscarAgendasResponseAgrupado> CarregarAgendasApolloAgrupado(BuscarAgendasRequestAgrupado buscarAgendasRequest)
        {
            try
            {
                BuscarAgendasResponseAgrupado buscarAgendasResponse = modulo.CarregarAgendasApolloAgrupado(buscarAgendasRequest);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarAgendasRequest), JsonConvert.SerializeObject(buscarAgendasResponse), "");

                return Ok(buscarAgendasResponse);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(buscarAgendasRequest), erro.ToString(), "");
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        

        /// <summary>
        /// Uses the custom HttpPostBeltaro attribute and has no try/catch, so any exception leaves
        /// the action unhandled here. A new OfiOrdemServicoModulo is passed along with the request.
        /// </summary>
        [HttpPostBeltaro("AbreElsaPro")]
        public ActionResult<string> AbreElsaPro(ContatoBaseRequest request)
        {
            return Ok(ofiAtendimentoModulo.AbreElsaPro(request, new OfiOrdemServicoModulo()));
        }

        /// <summary>
        /// The route template carries empresa and revenda as path segments named after the int
        /// parameters, and the action returns the module's bool unchanged, also without error
        /// handling.
        /// </summary>
        [HttpGetBeltaro("BotaoElsaProVisivel/{empresa}/{revenda}")]
        public ActionResult<bool> BotaoElsaProVisivel(int empresa, int revenda)
        {
            return Ok(ofiAtendimentoModulo.BotaoElsaProVisivel(empresa, revenda));
        }

        /// <summary>
        /// Declared at the end of the class but, like the other field initializers, created with
        /// the controller instance before any action runs. It is used only by the two ElsaPro
        /// actions.
        /// </summary>
        readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
        #endregion
    }
}
