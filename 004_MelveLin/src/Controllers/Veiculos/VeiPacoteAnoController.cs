/*
 * Handles year records of packages under the same route prefix that VeiPacoteController uses, with
 * each action passing its input straight to a VeiPacoteAnoModulo. The visibility action returns
 * whatever object the module builds and maps errors through ExceptionManager. The other actions
 * reply with a 400 list of user messages when they fail. Deletion is a POST that carries the whole
 * model in the body, and update takes a VeiPacoteAnoRequest instead of the model.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculo/Cadastro/ManutencaoDosPacotes")]
    [ApiController]
    public class VeiPacoteAnoController : ControllerBase
    {
        /// <summary>
        /// The module lives for one controller instance, which ASP.NET Core creates per request by
        /// default.
        /// </summary>
        private VeiPacoteAnoModulo PacoteAno = new VeiPacoteAnoModulo();

        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(object), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<object> GetObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // The result is untyped, so its shape is set entirely by InputsVisiveis.
                return Ok(PacoteAno.InputsVisiveis(empresa, revenda));
            }
            catch (Exception ex)
            {
                // When ExceptionManager gives no status, the response is 500.
                var laResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(laResponse.StatusCode.GetValueOrDefault(500), laResponse.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterPacoteAno/{empresa}/{pacote}")]
        public ActionResult<VeiPacoteAnoModel> GetWebServices(int empresa, string pacote)
        {
            try
            {
                // The body is the whole array from the module and is serialized as a JSON array.
                VeiPacoteAnoModel[] Pacotes = PacoteAno.Get(empresa, pacote);
                return Ok(Pacotes);
            }
            catch (Exception ex)
            {
                // Any failure becomes 400 with the list of user messages.
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPacoteAno")]
        public ActionResult<string> PostWebServices(VeiPacoteAnoModel pacoteAno)
        {
            try
            {
                PacoteAno.Post(pacoteAno);
                return Ok("{0} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("POST")]
        [Route("DeletarPacoteAno")]
        public ActionResult<string> DeleteWebServices(VeiPacoteAnoModel pacoteAno)
        {
            try
            {
                // The record to remove is identified from the posted model, not from route values.
                PacoteAno.Delete(pacoteAno);
                return Ok("{0} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarPacoteAno")]
        public ActionResult<string> PutWebServices(VeiPacoteAnoRequest pacoteAno)
        {
            try
            {
                // Update takes the request type, which may carry fields the plain model lacks.
                PacoteAno.Put(pacoteAno);
                return Ok("{0} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
    }
}
