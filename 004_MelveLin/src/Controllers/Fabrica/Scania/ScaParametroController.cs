/*
 * Serves the Scania parameter records of an Empresa and Revenda over HTTP: listing, fetching,
 * creating, updating, changing the SFTP password and deleting them. It also serves picker lookups
 * for the parameter screen, and it schedules and looks up the tasks launched from that screen's
 * buttons. Every action is a thin pass-through. It calls ScaParametroService,
 * ScaAgendamentoParametroService or a module built on the spot, and wraps the result in Ok. On any
 * exception it asks ExceptionManager.RetornaMensagemDeErro for a status and a body, falling back
 * to 500. Task actions come in pairs that send the same menu constant and button key to a
 * scheduling call and to BuscarAgendamento.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;

using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;


using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Fabrica;
using MelveLin.Geral;

using MelveLin.Application.Oficina.Services;
using MelveLin.Application.Fabrica.Scania.Services;

namespace MelveLin.Controllers.Fabrica.Scania
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// [ApiController] makes attribute routing mandatory and infers [FromBody] for complex
    /// parameters and [FromRoute] or [FromQuery] for simple ones. It also answers 400 by itself
    /// when binding or validation fails, before any action body or its try/catch runs. For example,
    /// a request to Lista/abc gets a 400 and never reaches ObterListaScaParametro, because "abc"
    /// cannot bind to int.
    /// </summary>
    [ApiController]
    [Route(rota)]
    public class ScaParametroController : ControllerBase
    {
        #region Const

        private const int ContadorAgendamentoEnvio = 1;
        private const int ContadorAgendamentoReenvio = 2;

        private const int MenuAgendamentoEnvio = -44805;
        /// <summary>
        /// Every scheduling and lookup action in this controller passes this same menu value. Only
        /// the button key changes from one task kind to another, so adding a task to this screen
        /// means adding one button constant and using it in both its actions.
        /// </summary>
        private const int MenuAgendamentoParametros = -44841;

        //ícones engrenagem na tela de parâmetros Scania Técnico
        private const string BotaoAgendamentoListaBranca = "AtualizarListaBranca";
        /// <summary>
        /// Each of these keys is used in exactly two actions, one that schedules and one that calls
        /// BuscarAgendamento. The shared constant is what keeps each pair pointing at the same key.
        /// </summary>
        private const string BotaoAgendamentoGop = "ObterAgendamentosValorGOP";
        private const string BotaoAgendamentoEnvioWhi = "ExecutaEnvioWHI";
        private const string BotaoAgendamentoApuracaoWhi = "ExecutaIntegracaoWhiApuracao";
        private const string BotaoAgendamentoExecutaIntegracaoScrmClientes = "ExecutaIntegracaoScrmClientes";
        private const string BotaoAgendamentoExecutaIntegracaoScrmVeiculos = "ExecutaIntegracaoScrmVeiculos";

        /// <summary>
        /// The class-level [Route] attribute needs a compile-time constant, so the route lives in a
        /// const. Every action template is appended to it. For example, Lista/{Empresa} is served
        /// at Fabrica/Scania/ScaParametro/Lista/5.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaParametro";

        #endregion

        #region Services

        private readonly GerAgendamentoBaseModulo moduloAgendamento = new GerAgendamentoBaseModulo(null);
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so these field initializers
        /// build new service instances on every request. No state held in these fields carries over
        /// from one request to the next.
        /// </summary>
        private readonly ScaParametroService service = new ScaParametroService();
        private readonly ScaAgendamentoParametroService moduloAgedamentoParam = new ScaAgendamentoParametroService();
        /// <summary>
        /// Only VerificarPermAltCampoVendedorPadraoDd uses this field.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

        #endregion

        /// <summary>
        /// Método responsável por buscar uma lista de registros
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpGet("Lista/{Empresa}")]
        [ProducesResponseType(typeof(List<ScaParametroModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaParametroModel>> ListaRegistrosScaParametro(int Empresa)
        {
            // The list for Empresa comes straight from ObterListaScaParametro and goes out
            // unchanged. This action does no filtering or paging and has no special case for an
            // empty list.
            try
            {
                return Ok(this.service.ObterListaScaParametro(Empresa));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns whatever was thrown into an object that carries an
                // optional StatusCode and a Value to send as the body.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                // When StatusCode is null, the ?? falls back to 500. A mapping that carries 412
                // answers 412, while one without a status answers 500. Every action below ends in
                // this same catch.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaParametroModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaParametroModel> ObtemRegistroScaParametro(ScaParametroBaseModel Identificador)
        {
            try
            {
                // Identificador is read from the JSON body under [ApiController] inference, so the
                // record key travels in the request body rather than in the URL. The service
                // receives it unchanged.
                return Ok(this.service.ObterRegistroScaParametro(Identificador));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObtemRegistroTodos")]
        [ProducesResponseType(typeof(ScaParametroTodosModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaParametroTodosModel> ObtemRegistroScaParametroTodos(ScaParametroBaseModel Identificador)
        {
            try
            {
                // This action takes the same ScaParametroBaseModel key as ObtemRegistro, but the
                // service returns the wider ScaParametroTodosModel. A client can therefore switch
                // between the two views without changing the body it sends.
                return Ok(this.service.ObterRegistroScaParametroTodos(Identificador));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por criar um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroScaParametro(ScaParametroModel Registro)
        {
            try
            {
                // The string the service returns becomes the 200 body as it is; this action adds
                // nothing to it.
                return Ok(this.service.CriaRegistroScaParametro(Registro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por criar um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("CriaRegistroTodos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroScaParametro(ScaParametroTodosModel Registro)
        {
            try
            {
                // This overload shares the C# name CriaRegistroScaParametro with the one above.
                // Routing still tells them apart, because each has its own template and parameter
                // type. Changing either template changes which body shape a URL accepts.
                return Ok(this.service.CriaRegistroScaParametroTodos(Registro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por alterar um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaParametro(ScaParametroEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split here. NovosDadosRegistro, the new values, goes first
                // and IdentificadorRegistro, the key, goes second. Swapping the two arguments
                // would send the key as the data to store.
                return Ok(this.service.AlteraRegistroScaParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por alterar todas informaçãoes de um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPut("AlteraRegistroTodos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaParametroTodos(ScaParametroTodosEstruturaUpdateModel Registro)
        {
            try
            {
                // Unlike AlteraRegistro, this action hands the whole wrapper to the service, which
                // takes it apart itself.
                return Ok(this.service.AlteraRegistroScaParametroTodos(Registro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por alterar a senha SFTP de um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPut("AlteraRegistroSenhaSftp")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaParametroSenhaSftp(int empresa, int revenda, string senhaSftp)
        {
            try
            {
                // None of empresa, revenda or senhaSftp appears in the route template, so
                // [ApiController] binds all three from the query string, as in
                // AlteraRegistroSenhaSftp?empresa=1&revenda=2&senhaSftp=x. An absent empresa or
                // revenda arrives as 0. A non-numeric one fails binding and returns 400 before
                // this line.
                return Ok(this.service.AlteraRegistroScaParametroSenhaSftp(empresa, revenda, senhaSftp));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por excluir um registro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpDelete("ExcluiRegistroScaParametro/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroScaParametro(int Empresa, int Revenda)
        {
            try
            {
                // Both keys come from the path. For example, DELETE
                // .../ExcluiRegistroScaParametro/1/3 passes Empresa 1 and Revenda 3, and the
                // string the service returns is the 200 body.
                return Ok(this.service.ExcluiRegistroScaParametro(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // An error raised during the delete comes through here like any other failure, so
                // its status depends only on what RetornaMensagemDeErro assigns.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiTipoServico modalidade Manutencao - Scania
        /// </summary>
        /// <param name="filtro">Filtros do sel registro do OfiTipoServico</param>
        /// <returns>SelRegistro de OfiTipoServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObterSelRegistroOfiTipoServicoManutencao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoManutencao(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // Each call builds a fresh OfiTipoServicoModulo and passes filtro as it is, with
                // false as the second argument. The Manutencao, ManutencaoCorre, Reparo, VHC and
                // OUTROS actions all make this identical call. Which service types come back
                // therefore depends only on filtro, not on the route used.
                var registro = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiTipoServico modalidade Manutencao - Scania
        /// </summary>
        /// <param name="filtro">Filtros do sel registro do OfiTipoServico</param>
        /// <returns>SelRegistro de OfiTipoServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObterSelRegistroOfiTipoServicoManutencaoCorre")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoManutencaoCorre(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // This action makes the same call with the same arguments as
                // ObterSelRegistroOfiTipoServicoManutencao; only the route name differs.
                var registro = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiTipoServico modalidade Reparo - Scania
        /// </summary>
        /// <param name="filtro">Filtros do sel registro do OfiTipoServico</param>
        /// <returns>SelRegistro de OfiTipoServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObterSelRegistroOfiTipoServicoReparo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoReparo(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // The action does not pass on the Reparo modality named in its summary, so any
                // narrowing to that modality must already be in filtro.
                var registro = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiTipoServico modalidade VHC - Scania
        /// </summary>
        /// <param name="filtro">Filtros do sel registro do OfiTipoServico</param>
        /// <returns>SelRegistro de OfiTipoServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObterSelRegistroOfiTipoServicoVHC")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoVHC(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // The action does not set anything for the VHC modality; filtro reaches the module
                // untouched.
                var registro = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiTipoServico modalidade OUTROS - Scania
        /// </summary>
        /// <param name="filtro">Filtros do sel registro do OfiTipoServico</param>
        /// <returns>SelRegistro de OfiTipoServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("ObterSelRegistroOfiTipoServicoOUTROS")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoOUTROS(SelRegistroOfiTipoServicoRequest filtro)
        {
            try
            {
                // The OUTROS action has the same shape again, so a change to how these lookups are
                // built must be repeated in all five actions.
                var registro = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Verifica se o usuario está vinculado a funcionalidade 'ALTERAR CAMPO VENDEDOR PADRÃO NO DD'
        /// </summary>
        /// <param name="usuario">Código do usuário.</param>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("VerificarPermAltCampoVendedorPadraoDd/{usuario}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> VerificarPermAltCampoVendedorPadraoDd(string usuario)
        {
            try
            {
                // Int32.Parse turns the route text into the user code. "42" gives 42, "abc" throws
                // FormatException and "99999999999" throws OverflowException, and the catch below
                // receives both exceptions. The bool that PermissaoFuncao returns is the whole
                // response body.
                return Ok(funcoesGerais.PermissaoFuncao(Int32.Parse(usuario), 866));
            }
            catch (Exception ex)
            {
                // A parse failure is an ordinary exception. Unless RetornaMensagemDeErro gives it
                // a status, a malformed user code comes back as 500 rather than 400.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os registros de OFVendedor
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("ObterSelRegistroOfVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfVendedor(ScaObterSelRegistroVendedorRequest filtro)
        {
            try
            {

                // The service returns a lookup object rather than a finished result. This action
                // calls execute() on that object and then passes the same object to Ok. Whatever
                // execute() sets on it is therefore part of the response, and moving or dropping
                // that call changes what the client receives.
                var ObterSelRegistroVendedor = this.service.ObterSelRegistroVendedorPadrao(filtro);
                ObterSelRegistroVendedor.execute();
                return Ok(ObterSelRegistroVendedor);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// Método responsável por buscar os registros de departamento
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("ObterSelRegistroOfDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfDepartamento(ScaObterSelRegistroVendedorRequest filtro)
        {
            try
            {

                // The departamento lookup follows the same build, execute and return sequence. It
                // reuses the ScaObterSelRegistroVendedorRequest filter type and the variable name
                // from the vendedor action, but calls ObterSelRegistroDepartamento.
                var ObterSelRegistroVendedor = this.service.ObterSelRegistroDepartamento(filtro);
                ObterSelRegistroVendedor.execute();
                return Ok(ObterSelRegistroVendedor);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os registros de categoria de OS
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("ObterSelRegistroOfCategoriaOs")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfCategoriaOs(ScaObterSelRegistroVendedorRequest filtro)
        {
            try
            {

                // The categoria lookup uses the same sequence, so execute() must stay between the
                // service call and Ok.
                var ObterSelRegistroVendedor = this.service.ObterSelRegistroCategoria(filtro);
                ObterSelRegistroVendedor.execute();
                return Ok(ObterSelRegistroVendedor);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// Método responsável por buscar os registros de motivo de cancelamento
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("ObterSelRegistroOfMotivoCancelamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfMotivoCancelamento(ScaObterSelRegistroVendedorRequest filtro)
        {
            try
            {

                // This is the fourth action built on this pattern. The four differ only in which
                // service method creates the lookup object, and all of them take the same request
                // type.
                var ObterSelRegistroVendedor = this.service.ObterSelRegistroMotivoCancelamento(filtro);
                ObterSelRegistroVendedor.execute();
                return Ok(ObterSelRegistroVendedor);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        /// <summary>
        /// Método responsável por buscar os valors default do parâmetro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpGet("ObterValoresDefaultParametro")]
        [ProducesResponseType(typeof(ScaParametroValoresDefaultModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaParametroValoresDefaultModel> ObterValoresDefaultParametro()
        {
            try
            {
                // This action takes no Empresa or Revenda, so nothing in the request can change
                // which defaults the service returns.
                return Ok(this.service.ObterValoresDefaultParametro());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar o valor Saint do parâmetro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpGet("ObterValorSaint/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ScaParametroValorSaintResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaParametroValorSaintResult> ObterValorSaint(int Empresa, int Revenda)
        {
            try
            {
                // The ScaParametroValorSaintResult comes straight from the service for the Empresa
                // and Revenda in the path. For example, ObterValorSaint/1/2 asks for Empresa 1 and
                // Revenda 2.
                return Ok(this.service.ObterValorSaint(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar o número DN do parâmetro
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpGet("ObterNumeroDn/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ObterNumeroDn(int Empresa, int Revenda)
        {
            try
            {
                // The string the service returns for the Empresa and Revenda pair is the entire
                // 200 body; no wrapper object is added.
                return Ok(this.service.ObterNumeroDn(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar Atualização GOP
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarAtualizacaoGop")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarAtualizacaoGop(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // Only Revenda 1 may schedule this task. Any other value, such as 4, takes the
                // else branch and fails with the 412 message saying only the matriz can change the
                // schedule. This action never checks Empresa.
                if (agendamento.Revenda == 1)
                {
                    // The shared menu value and the GOP button key go to AgendarAtualizacao.
                    // ConsultarAgendaAtualizacaoGop sends the same pair to BuscarAgendamento.
                    return Ok(moduloAgedamentoParam.AgendarAtualizacao(agendamento, MenuAgendamentoParametros, BotaoAgendamentoGop));
                }
                else
                {
                    // This exception is thrown inside the try, so it does not escape the action.
                    // The catch below hands it to RetornaMensagemDeErro like any other failure,
                    // and 412 is the status given to it here.
                    throw new BeltaroException("Apenas a matriz pode alterar esse agendamento.", null, 412);
                }
            }
            catch (Exception ex)
            {
                // Both the 412 rejection above and any failure inside AgendarAtualizacao end up
                // here.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        /// <summary>
        /// Método responsável por buscar os registros de atualização do GOP
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarAgendaAtualizacaoGop/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaAtualizacaoGop(int empresa, int revenda)
        {
            try
            {
                // The revenda from the route is overwritten with 1, so this lookup always reads
                // Revenda 1, in line with the rule that only Revenda 1 may schedule this task. For
                // example, ConsultarAgendaAtualizacaoGop/3/7 queries empresa 3 and revenda 1, with
                // the 7 ignored.
                revenda = 1;
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoGop, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar Atualização Lista Branca
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarAtualizacaoListaBranca")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarAtualizacaoListaBranca(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // The same Revenda 1 gate applies as in AgendarAtualizacaoGop, here with the lista
                // branca button key.
                if (agendamento.Revenda == 1)
                {
                    return Ok(moduloAgedamentoParam.AgendarAtualizacao(agendamento, MenuAgendamentoParametros, BotaoAgendamentoListaBranca));
                }
                else
                {
                    // This rejection takes the same path through the catch and carries the same
                    // 412 status and message as the GOP rejection.
                    throw new BeltaroException("Apenas a matriz pode alterar esse agendamento.", null, 412);
                }
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os registros de atualização da lista branca
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarAgendaAtualizacaoListaBranca/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaAtualizacaoListaBranca(int empresa, int revenda)
        {
            try
            {
                // As in the GOP lookup, revenda is forced to 1, so the revenda segment of the path
                // has no effect on the result.
                revenda = 1;
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoListaBranca, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar envio WHI
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarEnvioWhi")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarEnvioWhi(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // Unlike the GOP and lista branca actions, this one has no Revenda check. Any
                // Revenda can schedule this task through the generic AgendarAtualizacao with the
                // WHI send key.
                return Ok(moduloAgedamentoParam.AgendarAtualizacao(agendamento, MenuAgendamentoParametros, BotaoAgendamentoEnvioWhi));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        /// <summary>
        /// Método responsável por buscar os registros de envio WHI
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarAgendaEnvioWhi/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaEnvioWhi(int empresa, int revenda)
        {
            try
            {
                // The revenda from the path goes through unchanged, unlike the GOP and lista
                // branca lookups that force it to 1.
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoEnvioWhi, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar integração veiculos
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarIntegracaoScrmVeiculos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarIntegracaoScrmVeiculos(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // Vehicle integration goes through its own service method,
                // AgendarIntegracaoScrmVeiculos, instead of AgendarAtualizacao. It still uses the
                // shared menu value and its own button key, and this action has no Revenda gate.
                return Ok(moduloAgedamentoParam.AgendarIntegracaoScrmVeiculos(agendamento, MenuAgendamentoParametros, BotaoAgendamentoExecutaIntegracaoScrmVeiculos));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os registros de integracao veiculos
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarAgendaIntegracaoScrmVeiculos/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaIntegracaoScrmVeiculos(int empresa, int revenda)
        {
            try
            {
                // This lookup pairs with the vehicle scheduling through the ScrmVeiculos button
                // key and keeps the revenda from the path.
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoExecutaIntegracaoScrmVeiculos, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar integração clientes
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarIntegracaoScrmClientes")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarIntegracaoScrmClientes(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // Client integration also has its own service method,
                // AgendarIntegracaoScrmClientes, paired with the ScrmClientes button key and with
                // no Revenda gate.
                return Ok(moduloAgedamentoParam.AgendarIntegracaoScrmClientes(agendamento, MenuAgendamentoParametros, BotaoAgendamentoExecutaIntegracaoScrmClientes));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os registros de integracao clientes
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarAgendaIntegracaoScrmClientes/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaIntegracaoScrmClientes(int empresa, int revenda)
        {
            try
            {
                // This lookup reads back through the ScrmClientes key, with empresa and revenda
                // taken from the path as they are.
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoExecutaIntegracaoScrmClientes, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por  Agendar Apuracao WHI
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpPost("AgendarApuracaoWhI")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AgendarIntegracaoWhiApucarao(ScaAgendaParametroModel agendamento)
        {
            try
            {
                // Apuração scheduling goes through AgendarApuracaoWHI, the third dedicated service
                // method. It uses the apuração button key, not the WHI send key, so the two WHI
                // tasks are scheduled and looked up separately.
                return Ok(moduloAgedamentoParam.AgendarApuracaoWHI(agendamento, MenuAgendamentoParametros, BotaoAgendamentoApuracaoWhi));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        /// <summary>
        /// Método responsável por buscar os registros de Apuracao WHI
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso.</response>
        /// <response code="500">Erro interno na API.</response>
        [HttpGet("ConsultarApuracaoWhI/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AgendaConsultaAtendimentoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultarAgendaIntegracaoSWhiApucarao(int empresa, int revenda)
        {
            try
            {
                // The route segment here is ConsultarApuracaoWhI, while the C# method name
                // differs, and clients only ever see the route. The lookup uses the apuração key
                // and the revenda from the path.
                return Ok(moduloAgedamentoParam.BuscarAgendamento(MenuAgendamentoParametros, BotaoAgendamentoApuracaoWhi, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método que retorna SelRegistro do OfiCategoriaServico
        /// </summary>
        /// <param name="request">Filtros do sel registro do OfiCategoriaServico</param>
        /// <returns>SelRegistro de OfiCategoriaServico</returns>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <response code="500">Erro interno na API!</response>
        [HttpPost("SelRegistroCoresCategoriaServico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCoresCategoriaServico(OfiCategoriaServicoSelRegistro request)
        {
            try
            {
                // A new OfiCategoriaServicoModulo handles each call and receives the request
                // unchanged. Unlike the Sca lookups above, no execute() step happens here; the
                // module's return value is the body.
                return Ok(
                    new OfiCategoriaServicoModulo().SelRegistroCategoriaServico(request)
                );
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por buscar os códigos de tributaçao
        /// </summary>
        /// <response code="200">Requisição efetuada com sucesso!</response>
        /// <param name="filtro">Filtros necessários</param>
        [HttpPost("SelRegistroCoresCodigoTributacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCoresCodigoTributacao(SelRegistroGerCodigoTributacaoModel filtro)
        {
            try
            {
                // This lookup has the same shape as the OfiTipoServico ones: a fresh
                // GerCodigoTributacaoModulo, the filter passed as it is, and false as the second
                // argument.
                var registro = new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(filtro, false);

                return Ok(registro);
            }
            catch (Exception ex)
            {
                // This action documents no 412 response. A status other than 500 can still come
                // back if RetornaMensagemDeErro assigns one to the exception.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
