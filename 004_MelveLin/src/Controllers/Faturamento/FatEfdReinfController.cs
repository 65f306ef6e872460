/*
 * Exposes HTTP endpoints over FAT_EFDReinfEvtAssocDespRep records and related EFD-Reinf data:
 * writing, querying, totalling, deleting and changing exclusion status, plus recording a returned
 * result and looking up what was received. Every action forwards its bound input unchanged to one
 * FatEfdReinfEvtAssocDespRepModulo instance and wraps the result in a 200 response. Any exception
 * goes to ExceptionManager.RetornaMensagemDeErro, and the status code it yields, or 500 if it
 * yields none, becomes the reply status alongside its body.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// Resolves to api/FatEfdReinf, so the first action is reached at
    /// api/FatEfdReinf/GravarAssociacaoDesportivaRepasse.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class FatEfdReinfController : ControllerBase
    {
        /// <summary>
        /// Instantiated directly with new rather than injected, so the module cannot be replaced
        /// through the service container.
        /// </summary>
        private readonly FatEfdReinfEvtAssocDespRepModulo _modulo = new FatEfdReinfEvtAssocDespRepModulo();

        /// <summary>
        /// Insere registros na tabela FAT_EFDReinfEvtAssocDespRep.
        /// </summary>
        [HttpPost]
        [Route("GravarAssociacaoDesportivaRepasse")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> GravarAssociacaoDesportiva([FromBody] List<FatEvtAssocDespRepRequest> request)
        {
            try
            {
                // The whole body list is passed in one call; this action neither iterates it nor
                // checks whether it is empty.
                return Ok(_modulo.GravarAssociacaoDesportiva(request));
            }
            catch (System.Exception ex)
            {
                // Nothing is caught per element in this action, so a failure on any item of the
                // list surfaces here as a single error response.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consulta os dados da tabela FAT_EFDReinfEvtAssocDespRep.
        /// </summary>
        [HttpPost]
        [Route("ConsultarAssociacaoDesportivaRepasse")]
        [ProducesResponseType(200, Type = typeof(List<FatEFDEvtAssocDespRepModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatEFDEvtAssocDespRepModel>> ConsultarAssociacaoDesportiva([FromBody] FatConsultaAssocDespRepRequest request)
        {
            try
            {
                // The filter object is handed over as is, and the returned list is serialized
                // directly as the 200 body.
                return Ok(_modulo.ConsultarAssociacaoDesportiva(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Consulta os dados da tabela GEN_Fornecedores, GEN_PessoasFisicas e GEN_PessoasJuridicas.
        /// </summary>
        [HttpGet]
        [Route("ConsultarCnpjAssociacaoDesportiva/{filtro}/{tipo}")]
        [ProducesResponseType(200, Type = typeof(List<FatClienteSimplesModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatClienteSimplesModel>> ConsultarCnpjAssociacaoDesportiva(string filtro, string tipo)
        {
            try
            {
                // Both filtro and tipo are path segments, so a request missing either does not
                // match this route, and both reach the module as raw strings with no parsing here.
                return Ok(_modulo.ConsultarCnpjAssociacaoDesportiva(filtro, tipo));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Takes no input at all, so its answer depends only on what the module reads, never on
        /// anything the caller sends.
        /// </summary>
        [HttpGet]
        [Route("TemAssociacaoDesportiva")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> TemAssociacaoDesportiva()
        {
            try
            {
                return Ok(_modulo.TemAssociacaoDesportiva());
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Mirrors GravarAssociacaoDesportiva but takes a single FatGravarRetornoEFDReinfRequest
        /// instead of a list, and returns the same FatEFDReinfRespostaResponse type.
        /// </summary>
        [HttpPost]
        [Route("GravarRetornoEFDReinf")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> GravarRetornoEFDReinf([FromBody] FatGravarRetornoEFDReinfRequest request)
        {
            try
            {
                return Ok(_modulo.GravarRetornoEFDReinf(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Takes one FatEvtAssocDespRepRequest, the element type of the list accepted by
        /// GravarAssociacaoDesportiva, yet declares a list of FatAtualizarTotaisAssocDespRep as its
        /// 200 body.
        /// </summary>
        [HttpPost]
        [Route("AtualizarTotaisAssociacaoDesportivaRepasse")]
        [ProducesResponseType(200, Type = typeof(List<FatAtualizarTotaisAssocDespRep>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatAtualizarTotaisAssocDespRep>> AtualizarTotaisAssociacaoDesportivaRepasse([FromBody] FatEvtAssocDespRepRequest request)
        {
            try
            {
                return Ok(_modulo.AtualizarTotaisAssociacaoDesportivaRepasse(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Uses HTTP DELETE with the id taken from the path, e.g. DELETE
        /// api/FatEfdReinf/ExcluirAssociacaoDesportivaRep/15 passes the string "15"; it is not
        /// parsed to a number here.
        /// </summary>
        [HttpDelete]
        [Route("ExcluirAssociacaoDesportivaRep/{id}")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> ExcluirAssociacaoDesportivaRep([System.ComponentModel.DataAnnotations.Required] string id)
        {
            try
            {
                return Ok(_modulo.ExcluirAssociacaoDesportivaRep(id));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Uses PUT with a full FatEvtAssocDespRepRequest body, the same shape used for writing and
        /// totalling.
        /// </summary>
        [HttpPut]
        [Route("AlterarStatusExclusaoAssocDespRep")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> AlterarStatusExclusaoAssocDespRep([FromBody] FatEvtAssocDespRepRequest request)
        {
            try
            {
                return Ok(_modulo.AlterarStatusExclusaoAssocDespRep(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Both route values are bound as strings; a GET to api/FatEfdReinf/ConsultarRecebido/7/X
        /// passes "7" and "X" to the module unchanged.
        /// </summary>
        [HttpGet]
        [Route("ConsultarRecebido/{id}/{evento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ConsultarRecebido([System.ComponentModel.DataAnnotations.Required] string id, [System.ComponentModel.DataAnnotations.Required] string evento)
        {
            try
            {
                return Ok(_modulo.ConsultarRecebido(id, evento));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
