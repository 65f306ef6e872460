/*
 * Serves the contact search screen under CRM/ConsultaCadastro. The Sel actions each take a filter
 * posted in the body, and some also take a string value. Each one builds a SelRegistro through a
 * static factory on CacConsultaContatoModulo, calls execute() on it and returns that object.
 * ObterResultadoConsulta runs the actual search on an instance of the module and logs the request
 * URL, the input and the serialized result. On failure it turns the exception into a user message
 * through the Conexao singleton, logs that message and answers with 400.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route("CRM/ConsultaCadastro")]
    public class CacConsultaContatoController : Controller
    {
        /// <summary>
        /// Only ObterResultadoConsulta uses this instance; the selector actions call static members
        /// of the same class.
        /// </summary>
        CacConsultaContatoModulo categoriaItens = new CacConsultaContatoModulo();

        #region SEL

        /// <summary>
        /// The explicit Route sets the URL as SelecionaRevendas, so the action's own name plays no
        /// part in routing.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaRevendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroFormaContato(CacConsultaContatoModulo pfiltro)
        {
            var retorno = CacConsultaContatoModulo.SelRegistroRevenda(pfiltro);
            // The selector is executed before it is returned, so the response carries whatever
            // state execute() leaves in it.
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroOrigemTrafego(CacConsultaContatoModulo pfiltro)
        {
            var retorno = CacConsultaContatoModulo.SelRegistroOrigemTrafego(pfiltro);
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaSubtipoTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroSubtipoTrafego(CacConsultaContatoModulo pfiltro, string origem)
        {
            // Under [ApiController], the complex filter binds from the body and the simple string
            // origem binds from the query string.
            var retorno = CacConsultaContatoModulo.SelRegistroSubtipoTrafego(pfiltro, origem);
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaTimeVenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroTimeVendas(CacConsultaContatoModulo pfiltro, string revenda)
        {
            // revenda arrives as a query-string string and is passed on to the module without
            // conversion.
            var retorno = CacConsultaContatoModulo.SelRegistroTimeVendas(pfiltro, revenda);
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaListaEventos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroListaEventos(CacConsultaContatoModulo pfiltro)
        {
            var retorno = CacConsultaContatoModulo.SelRegistroListaEventos(pfiltro);
            retorno.execute();
            return retorno;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaUsuario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public SelRegistro SelRegistroUsuario(CacConsultaContatoModulo pfiltro, string revenda)
        {
            var retorno = CacConsultaContatoModulo.SelRegistroUsuario(pfiltro, revenda);
            retorno.execute();
            return retorno;
        }

        #endregion SEL


        [AcceptVerbs("POST")]
        [Route("ObterResultadoConsulta")]
        [ProducesResponseType(200, Type = typeof(List<CacConsultaContatoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacConsultaContatoModel>> ObterResultadoConsulta([FromBody] CacConsultaContatoEntradaModel model)
        {
            // The logging call sits inside the try, so an exception thrown while logging after a
            // successful query also ends in the 400 branch.
            try
            {
                var resultado = categoriaItens.ObterResultadoConsulta(model);
                // The input is logged through string interpolation, so what gets recorded is
                // whatever the model's ToString returns, while the result is serialized as JSON
                // with Newtonsoft.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"{model}", JsonConvert.SerializeObject(resultado), "", "log", false);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // On error no input is logged (null is passed), only the message object's
                // ToString, and the response is 400 Bad Request.
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, retorno.ToString(), "", "log", false);
                return BadRequest(retorno);
            }
        }

    }
}
