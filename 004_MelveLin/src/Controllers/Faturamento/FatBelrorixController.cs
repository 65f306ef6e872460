/*
 * Exposes the Belrorix parameter records of the billing area over HTTP, alongside lookup endpoints
 * and a log query. Create, read, update and delete of parameter records, plus the log query, go
 * through one FatBelrorixModulo held by the controller, with each record addressed by the integer
 * triple empresa, revenda and codigo. The endpoints in the SelRegistros region call other modules
 * directly and return a SelRegistro built from the request's filter. Some of them call execute()
 * before returning it and others return it as the factory produced it. Every action follows the
 * same shape: one module call inside try, with the response built only after that call returns.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Modulos.Faturamento;
using MelveLin.Modulos.Faturamento.Belrorix;
using MelveLin.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// Every action catches all exceptions and hands them to
    /// ExceptionManager.RetornaMensagemDeErro, which supplies both the HTTP status and the body;
    /// when it returns no status code the response falls back to 500, so the client always gets a
    /// BeltaroExceptionModel-shaped error rather than an unhandled exception.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class FatBelrorixController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller; since ASP.NET Core activates a new controller per
        /// request by default, nothing held by this module instance carries over from one request
        /// to the next.
        /// </summary>
        private readonly FatBelrorixModulo _belrorixModulo = new();

        /// <summary>
        /// Takes no filter and returns whatever list the module yields, so paging or narrowing must
        /// happen on the client.
        /// </summary>
        [HttpGet]
        [Route("ObterListaParametrosBelrorix")]
        [ProducesResponseType(200, Type = typeof(List<IngParametroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IngParametroModel>> ObterListaParametrosBelrorix()
        {
            try
            {
                // Ok wraps the list as it comes back from the module; an empty list is still a 200
                // response, not an error.
                return Ok(_belrorixModulo.ObterListaParametrosBelrorix());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        /// <summary>
        /// Route segments bind to int parameters, so a non-numeric segment fails model binding and
        /// [ApiController] answers 400 before this method runs.
        /// </summary>
        [HttpGet]
        [Route("ObterParametrosBelrorix/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(IngParametroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IngParametroModel> ObterParametrosBelrorix(int empresa, int revenda, int codigo)
        {
	        try
	        {
		        // No not-found branch exists here, so a missing record reaches the client as
		        // whatever the module returns or throws for that key.
		        return Ok(_belrorixModulo.ObterParametrosBelrorix(empresa, revenda, codigo));
	        }
	        catch (Exception ex)
	        {
		        var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
		        return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
	        }
        }

        /// <summary>
        /// Insertion is mapped to PUT and update to POST, the reverse of the usual convention, so
        /// clients must use exactly these verbs; the new record's key travels inside the body
        /// model.
        /// </summary>
        [HttpPut]
        [Route("InserirParametrosBelrorix")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirParametrosBelrorix([FromBody] IngParametroInserirModel model)
        {
            try
            {
                // The module call is made for its effect only; reaching the next line means it
                // returned without throwing.
                _belrorixModulo.InserirParametrosBelrorix(model);
                // The confirmation text is fixed Portuguese prose, so clients should rely on the
                // status code rather than parse this string.
                return Ok("Os parâmetros Belrorix foram cadastrados com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        /// <summary>
        /// The route key names the record being changed and is passed separately from the body
        /// model, so the two can carry different key values.
        /// </summary>
        [HttpPost]
        [Route("AtualizarParametrosBelrorix/{empresaUpdate}/{revendaUpdate}/{codigoUpdate}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarParametrosBelrorix(int empresaUpdate, int revendaUpdate, int codigoUpdate, [FromBody] IngParametroModel model)
        {
	        try
	        {
		        // Route key first, body second; swapping them would address the record named in
		        // the body instead of the one in the URL.
		        _belrorixModulo.AtualizarParametrosBelrorix(empresaUpdate, revendaUpdate, codigoUpdate, model);
		        return Ok("Os parâmetros Belrorix foram atualizados com sucesso!");
	        }
	        catch (Exception ex)
	        {
		        var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
		        return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
	        }
        }
        
        /// <summary>
        /// Deletion is addressed only by the composite key in the route; no body is read.
        /// </summary>
        [HttpDelete]
        [Route("DeletarParametrosBelrorix/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarParametrosBelrorix(int empresa, int revenda, int codigo)
        {
	        try
	        {
		        _belrorixModulo.DeletarParametrosBelrorix(empresa, revenda, codigo);
		        return Ok("Os parâmetros Belrorix foram deletados com sucesso!");
	        }
	        catch (Exception ex)
	        {
		        var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
		        return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
	        }
        }

        #region SelRegistros

        /// <summary>
        /// Without [FromBody], [ApiController] still infers the body as the source for this complex
        /// parameter, so the module instance arrives fully bound from the JSON.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroUsuario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUsuario(UsuariosModulo modulo)
        {
            try
            {
                // A static call that receives the bound instance as its filter; its result is
                // returned without an execute() call.
                return Ok(UsuariosModulo.SelRegistroUsuario(modulo, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(FatTipoTransacao filtro)
        {
            try
            {
                // The factory's numeric and boolean arguments are passed as literals, so every
                // caller of this endpoint gets the same behaviour from them.
                var selRegistro = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, true);
                // execute() runs before Ok, so the object is serialized after it has run rather
                // than in its unexecuted state.
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamento filtro)
        {
            try
            {
                // Same factory-then-execute pattern as the transaction-type lookup, with its own
                // fixed literal arguments.
                var selRegistro = GerDepartamento.SelRegistroGerDepartamento(filtro, 0, false);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroCondicaoPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamento(FatCondicaoPagamento filtro)
        {
            try
            {
                // Unlike the neighbouring lookups, no execute() call follows, so the object goes
                // out exactly as the factory returned it.
                var selRegistro = FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(filtro, 2);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        /// <summary>
        /// A GET whose filter is only empresa and revenda in the route; the remaining argument to
        /// the bank lookup is fixed at 0.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroBanco/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBanco(int empresa, int revenda)
        {
            try
            {
	            var selRegistro = new FinBancoModulo().SelRegistrosFinBanco(empresa, revenda, 0);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroMarca")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMarca(GerMarcaModulo filtro)
        {
            try
            {
	            // The query runs on a fresh GerMarcaModulo while the request-bound instance is
	            // passed in as the filter, so no state on the bound instance is used except
	            // through that argument.
	            var selRegistro = new GerMarcaModulo().SelRegistroMarca(filtro, false, false);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroGrupo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupo(PecGruposItensModulo filtro)
        {
            try
            {
	            // Same fresh-instance-plus-filter pattern as the brand lookup, followed by
	            // execute() before the result is returned.
	            var selRegistro = new PecGruposItensModulo().SelRegistroGrupo(filtro);
	            selRegistro.execute();
	            return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroGrupoDesconto")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoDesconto(PecGrupoDesconto filtro)
        {
            try
            {
                // A static factory takes the bound filter, and execute() then runs on the returned
                // object before it is serialized.
                var selRegistro = PecGrupoDesconto.SelRegistroGrupoDesconto(filtro);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        [HttpGet]
        [Route("SelRegistroCategoria/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(int empresa)
        {
            try
            {
	            // Only empresa comes from the request; the other two arguments are fixed at 1 and
	            // an empty string, and no execute() call follows.
	            var selRegistro = new PecCategoriaItensModulo().SelRegistroCategoriaPecas(empresa, 1, "");
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        /// <summary>
        /// Log retrieval is a POST so the filter can travel in the request body as an
        /// ObterFatBelrorixLogModel instead of in the query string.
        /// </summary>
        [HttpPost]
        [Route("ObterLogs")]
        [ProducesResponseType(200, Type = typeof(List<FatBelrorixLogResultadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatBelrorixLogResultadoModel>> ObterLogs([FromBody] ObterFatBelrorixLogModel model)
        {
	        try
	        {
		        // The bound filter goes straight to the module; an empty result list is returned
		        // as 200.
		        var logs = _belrorixModulo.ObterLogs(model);
		        return Ok(logs);
	        }
	        catch (Exception ex)
	        {
		        var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
		        return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
	        }
        }
    }
}
