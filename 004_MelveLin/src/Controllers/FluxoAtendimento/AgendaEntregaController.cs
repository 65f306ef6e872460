using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;


namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Controller de Agenda de Entrega
    /// </summary>
    [Route("FluxoAtendimento/AgendaEntrega")]
    [ApiController]
    public class AgendaEntregaController : ControllerBase
    {
        /// <summary>
        /// One module instance is created per controller instance, so nothing in it is shared
        /// between requests unless the module itself shares it.
        /// </summary>
        private readonly VeiAgendaEntregaModulo agendaEntrega = new VeiAgendaEntregaModulo();

        [HttpGet]
        [Route("ObterAgenda/{Empresa}/{Revenda}/{Proposta}")]
        /// <summary>
        /// Faz a consulta na tela de visualilzar proposta, verificando se existe agenda para proposta.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Proposta"></param>
        /// <returns></returns>
        public ActionResult<DateTime> ObterAgendaProposta(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                var dadosResult = agendaEntrega.ObterAgendaProposta(Empresa, Revenda, Proposta);
                return Ok(dadosResult);
            }
            catch (Exception e)
            {
                // Any failure, including a missing record, reaches the caller as 400 with only the
                // exception message.
                return BadRequest(e.Message);
            }
        }

        [HttpGet]
        [Route("ObterListaUsuarioAgenda/{Empresa}/{Revenda}/{Data}/{Proposta}")]
        /// <summary>
        /// Retorna lista de usuarios que esta para agenda de entrega.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Data"></param>
        /// <param name="Proposta"></param>
        /// <returns></returns>
        public ActionResult<AgendaEntregaModel> ObterListaUsuarioAgenda(int Empresa, int Revenda, DateTime Data, int Proposta)
        {
            try
            {
                var Model = new AgendaEntregaModel();
                // Each parameter row overwrites the previous values, so with several rows only the
                // last one reaches the response; with none, the model goes out with its defaults
                // and no user agenda.
                foreach (var Parametros in new ToyParametroModulo(Empresa,Revenda).ObterParametrosEntrega())
                {
                    Model.HoraIni = Parametros.HorarioIniEntrega;
                    Model.HoraFim = Parametros.HorarioFimEntrega;
                    Model.TempoEntrega = Parametros.TempoEntrega;
                    // The users searched are those listed in the delivery box parameter, not the
                    // ones in the request, and the proposal is passed so its own slot can be told
                    // apart.
                    Model.AgendaUsuario = agendaEntrega.ObterAgendaUsuario(Empresa, Revenda, Parametros.UsuariosBoxEntrega, Proposta ,Data);
                }
                return Ok(Model);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Retorna a lista de agendamentos dos usuários do box de entrega
        /// </summary>
        /// <param name="Filtros">Filtros de busca criados no front</param>
        /// <returns>DTO contendo as listas criadas a partir da classe Agenda e a lista com as configurações de agenda e data dos agendamentos</returns>
        [HttpPost]
        [Route("ObterListaQuadroEntrega")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AgendaEntregaModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AgendaEntregaModel> ObterListaQuadroEntrega(QuadroEntregaRequest Filtros)
        {
            try
            {
                var Model = new AgendaEntregaModel();
                // Same last-row-wins rule as the per-proposal lookup; the board filters come from
                // the front end and the users still come from the delivery parameters.
                foreach (var Parametros in new ToyParametroModulo(Filtros.Empresa, Filtros.Revenda).ObterParametrosEntrega())
                {
                    Model.HoraIni = Parametros.HorarioIniEntrega;
                    Model.HoraFim = Parametros.HorarioFimEntrega;
                    Model.TempoEntrega = Parametros.TempoEntrega;
                    Model.AgendaUsuario = agendaEntrega.ObterQuadroEntrega(Filtros, Parametros.UsuariosBoxEntrega);
                }
                return Ok(Model);
            }
            catch (Exception e)
            {
                // Unlike the other actions here, errors go through the shared exception manager,
                // so the status code can differ from 400; 500 is used when it gives none.
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("InserirAtualizarAgenda")]
        /// <summary>
        /// Insere e atualiza agenda, e tambem exclui o registro caso necessário.
        /// </summary>
        /// <param name="model"></param>
        public ActionResult InserirAtualizarAgenda(ModelAuxiliarAgendaEntrega model)
        {
            try
            {
                // A single call inserts, updates or removes the slot, depending on what the module
                // finds for this proposal and date.
                agendaEntrega.InsereAtualizaAgenda(model.Empresa, model.Revenda, model.Data, model.Usuario, model.Proposta);
                return Ok(string.Format("Agenda gravada com sucesso!"));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }
    }
}
