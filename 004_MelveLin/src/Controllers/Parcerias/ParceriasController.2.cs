/*
 * Records new partner contacts and leads and looks up existing contacts, each through a module
 * built for that request. NovoContatoParcerias assembles its own answer, echoing empresa and
 * revenda from the input next to the contact the module saved. The other two actions return the
 * module result directly. Exceptions become a status and body through ExceptionManager, defaulting
 * to 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Parcerias
{
    public partial class ParceriasController
    {
        [ProducesResponseType(typeof(NovoContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [HttpPost]
        [Route("NovoContato")]
        public ActionResult<NovoContatoModel> NovoContatoParcerias(NovoContatoEntradaModel Entrada)
        {
            // The response object is created before the try block and is filled only if every step
            // inside it succeeds.
            var RetornoModel = new NovoContatoModel();
            try
            {

                NovoContatoModulo NovoContato = new NovoContatoModulo();
                RetornoModel.Empresa = Entrada.Empresa;
                RetornoModel.Revenda = Entrada.Revenda;
                // The contact is whatever GravarContato returns for this input, with its second
                // argument fixed to false.
                RetornoModel.Contato = NovoContato.GravarContato(Entrada, false);

                return Ok(RetornoModel);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        [ProducesResponseType(typeof(NovoContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [HttpPost]
        [Route("ConsultaContato")]
        public ActionResult<List<ListaConsultaContatoModel>> ListarContatos(ConsultaContatoEntradaModel Entrada)
        {
            try
            {
                ConsultaContatoModulo consultaContatoModulo = new ConsultaContatoModulo();
                // The list produced by ConsultaContatoParcerias is sent as the 200 body.
                return Ok(consultaContatoModulo.ConsultaContatoParcerias(Entrada));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Besides the routing attributes, this action carries the Catalogo.Veiculos.LeadsVeiculos
        /// method group, which the other actions in this part lack.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [ProducesResponseType(typeof(NovoContatoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [HttpPost]
        [Route("NovoLeadContato")]
        public ActionResult<List<ListaConsultaContatoModel>> GravarNovoLeadContato(ParametrosNovoLeadContatoModel parametros)
        {
            try
            {
                NovoContatoModulo NovoContato = new NovoContatoModulo();
                // The lead parameters go straight to GravarNovoLeadContato, and its result is sent
                // back unchanged.
                return Ok(NovoContato.GravarNovoLeadContato(parametros));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // This uses the same mapping as above: a missing status in the mapped result
                // becomes 500.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
    }
}
