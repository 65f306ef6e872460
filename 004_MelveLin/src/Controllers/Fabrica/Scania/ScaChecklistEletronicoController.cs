using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The class route is fixed rather than built from the controller name, so renaming the class
    /// leaves every URL under this path unchanged.
    /// </summary>
    [Route("Fabrica/Scania/ScaChecklistEletronico")]
    [ApiController]
    public class ScaChecklistEletronicoController : ControllerBase
    {
        #region Route

        /// <summary>
        /// Holds the same path as the Route attribute above. Nothing ties the two together, so
        /// changing one does not change the other.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaChecklistEletronico";
        #endregion
        /// <summary>
        /// ASP.NET Core builds a new controller for each request, so each request also gets its own
        /// service instance from this initializer.
        /// </summary>
        private readonly ScaChecklistEletronicoService modulo = new ScaChecklistEletronicoService();

        /// <summary>
        /// Método para obter a lista de checklists eletronicos
        /// </summary>
        /// <param name="filtro">Filtros a serem aplicados na consulta</param>
        /// <returns></returns>
        [HttpPost, Route("ListarOS")]
        [ProducesResponseType(200, Type = typeof(List<ScaChecklistEletronicoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ScaChecklistEletronicoResult>> ListaRegistros([FromBody] ScaChecklistEletronicoListarRequest filtro)
        {
            // Every exception, including expected business errors, is turned into an HTTP response
            // here rather than reaching the framework's default error handling.
            try
            {
                return Ok(modulo.ObterLista(filtro));
            }
            catch (System.Exception ex)
            {
                var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error mapping sets no status code, the response falls back to 500.
                // Otherwise its code, such as the documented 412, is passed through with its body.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }

        }

        /// <summary>
        /// Método para obter a identificação do checklist de uma ordem de serviço
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="nroOs">Número da ordem de serviço</param>
        /// <returns></returns>
        [HttpGet, Route("BuscarIdentificacaoChecklist/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(ScaChecklistIdentificacaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ScaChecklistIdentificacaoResult> BuscarIdentificacaoChecklist(int empresa, int revenda, int nroOs)
        {
            try
            {
                // The three route segments must bind as integers. With [ApiController], a
                // non-numeric segment produces an automatic 400 before this line runs.
                return Ok(modulo.BuscarIdentificacaoChecklist(empresa, revenda, nroOs));
            }
            catch (System.Exception ex)
            {
                var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }

        }

        /// <summary>
        /// Método para obter os itens do checklist de uma ordem de serviço
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="listaVerificacao">Identificador da lista de verificação</param>
        /// <param name="nroOs">Número da ordem de serviço</param>
        /// <returns></returns>
        [HttpGet, Route("BuscarChecklist/{empresa}/{revenda}/{listaVerificacao}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(List<ScaChecklistItemResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ScaChecklistItemResult>> BuscarChecklist(int empresa, int revenda, int listaVerificacao, int nroOs)
        {
            // The identifier from BuscarIdentificacaoChecklist is expected as listaVerificacao
            // here. The route order is company, dealer, list and then service order.
            try
            {
                // The service result is returned as is, so an empty list is still a 200.
                return Ok(modulo.BuscarChecklist(empresa, revenda, listaVerificacao, nroOs));
            }
            catch (System.Exception ex)
            {
                var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }

        }

        /// <summary>
        /// Método para salvar um checklist
        /// </summary>
        /// <param name="checklist">Estrutura com os dados do checklist</param>
        /// <returns></returns>
        [HttpPost, Route("SalvarChecklist")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> SalvarChecklist([FromBody] ScaChecklistSalvarRequest checklist)
        {
            // Any failure during the save, including a missing body, is reported through the same
            // error mapping. This endpoint has no separate validation step.
            try
            {
                return Ok(modulo.SalvarChecklist(checklist));
            }
            catch (System.Exception ex)
            {
                var resultado = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }

        }
    }
}
