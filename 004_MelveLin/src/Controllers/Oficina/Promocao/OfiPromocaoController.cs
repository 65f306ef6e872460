/*
 * Exposes CRUD endpoints for workshop promotions and the services attached to them, plus a service
 * search and a vehicle-model option list for a company. Each action forwards its route or body
 * values to a single PromocaoModulo call and wraps the result in a 200. Every action uses the same
 * try/catch shape: any exception is turned by ExceptionManager.RetornaMensagemDeErro into a status
 * code and payload, with 500 used when no code is supplied. Complex parameters without attributes
 * are bound from the request body under ApiController, and simple ones such as id come from the
 * route.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using Microsoft.AspNetCore.Authorization;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Veiculos;

namespace MelveLin.Controllers.Oficina.Promocao
{
    [Route("Oficina/Promocao")]
    [ApiController]
    public class OfiPromocaoController : ControllerBase
    {
        /// <summary>
        /// Created along with each controller instance and shared by all actions of that instance,
        /// so no action builds its own module.
        /// </summary>
        private readonly PromocaoModulo modulo = new PromocaoModulo();
        [HttpPost("CriaPromocao")]
        [ProducesResponseType(200, Type = typeof(OfiPromocaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiPromocaoModel> CriaRegistroOfiPromocao(OfiPromocaoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroOfiPromocao(Registro));
            }
            catch (Exception excecao)
            {
                // RetornaMensagemDeErro maps the caught exception to a result whose StatusCode may
                // be null; for example, a result with StatusCode null and some Value is returned
                // as a 500 carrying that Value, while a result carrying 412 is returned as 412.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }


        /// <summary>
        /// The record comes from the body and the id from the route, and both are passed
        /// separately, so the module receives the target id even if the body carries a different
        /// one.
        /// </summary>
        [HttpPut("AtualizaPromocao/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiPromocao(OfiPromocaoModel Registro, int id)
        {
            try
            {
                return Ok(modulo.AlteraRegistroOfiPromocao(Registro, id));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }


        /// <summary>
        /// A promotion is deleted by three route segments, id, empresa and revenda, all required,
        /// whereas the service delete further down needs only id.
        /// </summary>
        [HttpDelete("ExcluiRegistroOfiPromocao/{id}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiPromocao(int id, int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroOfiPromocao(id, empresa, revenda));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// This query uses POST, so the search filter is read from the request body and not the
        /// query string.
        /// </summary>
        [HttpPost("ObterListaPromocaoPeriodo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiPromocaoModel>> ObterListaPromocaoPeriodo(OfiPromocaoPesquisaModel filter)
        {
            try
            {
                return Ok(modulo.ObterListaPromocaoPeriodo(filter));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        #region Serviços

        /// <summary>
        /// The promotion id comes from the route and selects which promotion's services the module
        /// lists.
        /// </summary>
        [HttpGet("ListaServicosPromocao/{idPromocao}")]
        [ProducesResponseType(200, Type = typeof(List<OfiPromocaoServicoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PromocaoServicoResponseModel>> ListaServicosPromocao(int idPromocao)
        {
            try
            {
                return Ok(modulo.ObterListaOfiPromocaoServico(idPromocao));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
        [HttpPost("AdicionarServicoPromocao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AdicionarServicoPromocao(OfiPromocaoServicoModel Registro)
        {
            try
            {
                // Adds one service to a promotion; the promotion and service to link are taken
                // from the body record.
                return Ok(modulo.CriaRegistroOfiPromocaoServico(Registro));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPut("AlterarServicoPromocao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarServicoPromocao(OfiPromocaoServicoModel Registro)
        {
            try
            {
                // Unlike AlteraRegistroOfiPromocao, no route id is passed here, so the module gets
                // the record to change only from the body.
                return Ok(modulo.AlteraRegistroOfiPromocaoServico(Registro));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpDelete("ExcluirServicoPromocao/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirServicoPromocao(int id)
        {
            try
            {
                // The service link is deleted by its own id alone, with no empresa or revenda
                // segments.
                return Ok(modulo.ExcluiRegistroOfiPromocaoServico(id));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost("ConsultarServicos")]
        [ProducesResponseType(200, Type = typeof(List<ServicosAtendimentoOficinaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ServicosAtendimentoOficinaModel>> BuscaServicos(MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel consultaServicosAtendimentoOficinaModel)
        {
            try
            {
                // The request type is written with its full namespace and is read from the body,
                // then forwarded unchanged to the service search.
                return Ok(modulo.ConsultaServicosAtendimentoOficina(consultaServicosAtendimentoOficinaModel));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost("AdicionarServicoPromocaoLote")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AdicionarServicoPromocaoLote(IEnumerable<OfiPromocaoServicoModel> ListaRegistro)
        {
            try
            {
                // The whole collection from the body goes to the module in one call, not one call
                // per item; how an empty list is treated is left to the module.
                return Ok(modulo.CriaRegistroOfiPromocaoServicoLote(ListaRegistro));
            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
        #endregion 

        #region Tipo Atendimento

        [HttpGet("ObterSelRegistroModelosVeiculoServico/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroModelosVeiculoServico(int empresa)
        {
            try
            {
                // The company code from the route is the only input to the vehicle-model option
                // list, which comes back as a SelRegistro like the option lists in the schedule
                // controller.
                return Ok(modulo.ObterSelRegistroModelosVeiculoServico(empresa));

            }
            catch (Exception excecao)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
        #endregion
    }

}
