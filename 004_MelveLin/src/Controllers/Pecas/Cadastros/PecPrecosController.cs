/*
 * Exposes HTTP endpoints for parts price maintenance: stock item price updates and their preview,
 * price tables, brand/group and category pickers, discount groups and scheduled processes. Each
 * action hands its input to a module and wraps the result in a 200 OK. Most actions send any
 * exception through ExceptionManager, which picks the status code and the body. GetTabelaPrecos
 * instead builds a user message through the Conexao singleton and always answers 400.
 * PecItemEstoqueModulo and the other modules are created on each call, PecTabelaPrecoModulo is
 * kept in a field, and the scheduled-process actions call static methods.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Each action appends its own segment to this template. Because of [ApiController], complex
    /// parameters bind from the JSON body and plain ints or bools bind from the route or query
    /// string.
    /// </summary>
    [Route("Pecas/Cadastro/Precos")]
    [ApiController]
    public class PecPrecosController : ControllerBase
    {
        #region AtualizaPrecoPecItemEstoque

        /// <summary>
        /// [Swagger] - Rota de Peças - AtualizaPrecoPecItemEstoque - Retorna um List<ConsultaPecItemEstoquePreAtualizaResponse>.
        /// </summary>
        /// <param name="request">Parâmetro AtualizaPrecoPecItemEstoqueRequest</param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/AtualizarPreco
        [HttpPost]
        [Route("AtualizarPreco")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ConsultaPecItemEstoquePreAtualizaResponse>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaPecItemEstoquePreAtualizaResponse>> AtualizaPrecoPecItemEstoque(AtualizaPrecoPecItemEstoqueRequest request)
        {
            try
            {
                // A new module instance is built for every request, so nothing carries over
                // between price updates.
                return Ok(new PecItemEstoqueModulo().AtualizaPrecoPecItemEstoque(request));
            }
            catch (Exception ex)
            {
                // The handler may leave StatusCode null, and the fallback below then sends 500 so
                // the response always has a status.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Error bodies differ by status: 412 carries a string and 500 carries a
                // BeltaroExceptionModel, as the response attributes declare.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region ConsultaPecItemEstoquePreAtualiza

        /// <summary>
        /// [Swagger] - Rota de Peças - ConsultaPecItemEstoquePreAtualiza - Retorna um List<ConsultaPecItemEstoquePreAtualizaResponse>.
        /// </summary>
        /// <param name="request">Parâmetro ConsultaPecItemEstoquePreAtualizaResquest</param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/VisualizarPreAtualizacaoPreco
        [HttpPost]
        [Route("VisualizarPreAtualizacaoPreco")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ConsultaPecItemEstoquePreAtualizaResponse>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaPecItemEstoquePreAtualizaResponse>> ConsultaPecItemEstoquePreAtualiza(ConsultaPecItemEstoquePreAtualizaResquest request)
        {
            try
            {
                // Returns the same response list type as AtualizarPreco, so a client can show the
                // affected items before it posts the actual update.
                return Ok(new PecItemEstoqueModulo().ConsultaPecItemEstoquePreAtualiza(request));
            }
            catch (Exception ex)
            {
                // Uses the same conversion as the other actions, so a validation failure comes
                // back as 412 and other failures come back as 500.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region InicializaManutPrecos

        /// <summary>
        /// [Swagger] - Rota de Peças - InicializaManutPrecos - Retorna um InicializaManutPrecosModel.
        /// </summary>
        /// <param name="empresa">Parâmetro int - Empresa</param>
        /// <param name="revenda">Parâmetro int - Revenda</param>
        /// <param name="usuario">Parâmetro int - Usuario</param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/InicializaManutPrecos
        [HttpPost]
        [Route("InicializaManutPrecos")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InicializaManutPrecosModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaManutPrecosModel> InicializaManutPrecos(int empresa, int revenda, int usuario)
        {
            try
            {
                // This POST has no body. empresa, revenda and usuario are simple types, so they
                // are read from the query string, for example ?empresa=1&revenda=2&usuario=3.
                return Ok(new PecItemEstoqueModulo().InicializaManutPrecos(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region PecTabelaPreco

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this field gives one module
        /// per request and is shared only by the two price-table actions.
        /// </summary>
        private readonly PecTabelaPrecoModulo pecTabelaPrecoModulo = new PecTabelaPrecoModulo();

        /// <summary>
        /// The route sits in the HTTP attribute. Unlike most actions here, no 412 response is
        /// declared.
        /// </summary>
        [HttpPost("ObtemRegistroPecTabelaPreco")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PecTabelaPrecoModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecTabelaPrecoModel> ObtemRegistroPecTabelaPreco(PecTabelaPrecoBaseModel Identificador)
        {
            try
            {
                // Identificador is a complex type read from the request body and passed unchanged
                // to the module.
                return Ok(pecTabelaPrecoModulo.ObterRegistroPecTabelaPreco(Identificador));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// empresa comes from the last path segment, so GET .../PecTabelasPrecos/5 lists the tables
        /// of company 5.
        /// </summary>
        [HttpGet("PecTabelaPrecos/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<PecTabelaPrecoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecTabelaPrecoModel>> GetTabelaPrecos(int empresa)
        {
            try
            {
                // Whatever list the module returns is sent as is, without filtering or paging
                // here.
                return Ok(pecTabelaPrecoModulo.ObterListaPecTabelaPreco(empresa));
            }
            catch (Exception ex)
            {
                // This catch does not use ExceptionManager. It asks the Conexao singleton for a
                // user-facing message.
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                // The status is fixed at 400 for every exception type, so clients of this route
                // get 400 whether the failure is validation or server-side.
                return StatusCode(400, retorno);
            }
        }

        #endregion

        #region SelPecGruposMarcaPreco

        /// <summary>
        /// [Swagger] - Rota de Peças - SelPecGruposMarcaPreco - Retorna um SelRegistro.
        /// </summary>
        /// <param name="filtro"></param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/SelPecGruposMarcaPreco
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecGruposMarcaPreco")]
        public ActionResult<SelRegistro> SelPecGruposMarcaPreco(BuscaSelRegistro filtro)
        {
            try
            {
                // Besides the caller's filter, every argument is fixed: a true flag, a hyphen, two
                // spaces and the semicolon-separated list "Marca;Grupo;". Callers cannot change
                // these through the endpoint.
                return Ok(new PecGrupoModulo().SelPecGruposMarca(filtro, true, "-", "  ","Marca;Grupo;"));
            }
            catch (Exception ex)
            {
                // Error handling matches the other selector actions, so the status comes from
                // ExceptionManager.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region SelPecGrupoDesconto

        /// <summary>
        /// [Swagger] - Rota de Peças - SelPecGrupoDesconto - Retorna um SelRegistro.
        /// </summary>
        /// <param name="selGrupoDesconto"></param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/SelPecGrupoDesconto
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecGrupoDesconto")]
        public ActionResult<SelRegistro> SelPecGrupoDesconto(SelPecCategoriaModel selGrupoDesconto)
        {
            try
            {
                // The request uses SelPecCategoriaModel, the same type the category picker takes,
                // and the module also gets a fixed true and the number 1.
                return Ok(new PecGrupoDescontoModulo().SelPecGrupoDesconto(selGrupoDesconto, true, 1));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region SelPecCategoria

        /// <summary>
        /// [Swagger] - Rota de Peças - SelPecCategoria - Retorna um SelRegistro.
        /// </summary>
        /// <param name="selCategoria"></param>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/SelPecCategoria
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        [Route("SelPecCategoria")]
        public ActionResult<SelRegistro> SelPecCategoria(SelPecCategoriaModel selCategoria)
        {
            try
            {
                // Only the flag true is fixed here. All filtering comes from the body model.
                return Ok(new PecCategoriaModulo().SelPecCategoria(selCategoria, true));
            }
            catch (Exception ex)
            {
                // Any status ExceptionManager chooses is passed through, including the declared
                // 503.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion

        #region AgendaProcesso

        /// <summary>
        /// [Swagger] - Rota de Peças - ObterLista em Agendas de Processos - Retorna um List<PecAgendaPrecosModel>.
        /// </summary>
        /// [Http] - GET - api/Pecas/Cadastro/Precos/AgendaProcessos/ObterLista
        [HttpGet("AgendaProcessos/ObterLista")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<PecAgendaPrecosModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecAgendaPrecosModel>> ObterListaAgendaProcessos()
        {
            try
            {
                // ObterListaAgendaProcessos is static and takes no input, so every caller gets the
                // same list.
                return Ok(PecItemEstoqueModulo.ObterListaAgendaProcessos());
            }
            catch (Exception ex)
            {
                // A failure while reading the schedule list follows the same ExceptionManager path
                // as the other actions.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// [Swagger] - Rota de Peças - Gravar AgendaProcesso - Retorna ok.
        /// </summary>
        /// [Http] - POST - api/Pecas/Cadastro/Precos/AgendaProcessos/Gravar
        [HttpPost("AgendaProcessos/Gravar")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarAgendaProcesso(PecAgendaPrecosModel agendaProcesso, bool forcarAlteracaoDoMetodo)
        {
            try
            {
                // agendaProcesso binds from the body and forcarAlteracaoDoMetodo from the query
                // string, for example ?forcarAlteracaoDoMetodo=true. The string the module returns
                // becomes the 200 body.
                return Ok(PecItemEstoqueModulo.GravarAgendaProcesso(agendaProcesso, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                // Failures while saving go through ExceptionManager too, so the client sees its
                // status and payload.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion AgendaProcesso
    }
}
