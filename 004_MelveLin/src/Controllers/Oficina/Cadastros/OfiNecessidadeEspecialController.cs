using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Special customer needs registry. This is the only controller shown with no company
    /// parameter, so its routes work on the whole table. Every error goes through ExceptionManager,
    /// which picks the status and falls back to 500 when none is set.
    /// </summary>
    [Route("Oficina/Cadastros")]
    [ApiController]
    public class OfiNecessidadeEspecialController : ControllerBase
    {
        readonly OfiNecessidadeEspecialModulo modulo = new OfiNecessidadeEspecialModulo();

        /// <summary>
        /// Método GET que retorna os dados da tabela OfiNecessidadeEspecial
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Retorna os dados da tabela OfiNecessidadeEspecial</response>
        /// <response code="500">Mensagem de erro da exeption</response>       
        [ProducesResponseType(200, Type = typeof(List<OfiNecessidadeEspecialModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("OfiNecessidadeEspecial")]
        public ActionResult<List<OfiNecessidadeEspecialModel>> GetOfiNecessidadeEspecial()
        {
            try
            {
                // Returns every row, since the call takes no filter.
                return Ok(modulo.GetOfiNecessidadeEspecial());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Realiza um insert por API utilizando o modelo OfiNecessidadeEspecialModel
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <response code="200">OK</response>
        /// <response code="500">Mensagem de erro da exeption</response>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InsertOfiNecessidadeEspecial")]
        public ActionResult<string> InsertOfiNecessidadeEspecial(OfiNecessidadeEspecialModel model)
        {
            try
            {
                // Any validation or duplicate-key check is left to the module, because the
                // controller makes no check before inserting.
                modulo.InsertOfiNecessidadeEspecial(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Necessidade Especial"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Realiza um update na tabela OfiNecessidadeEspecial comparando o campo NecessidadeEspecial
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <response code="200">OK</response>
        /// <response code="500">Mensagem de erro da exeption</response>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("OfiNecessidadeEspecial/{necessidade}")]
        public ActionResult UpdateOfiNecessidadeEspecial([FromBody] OfiNecessidadeEspecialModel model, [FromRoute] int necessidade)
        {
            // The key comes from the route and the new values from the body. There is no existence
            // check first, unlike the other registries, so a missing key is handled only by the
            // module or its exception.
            try
            {
                modulo.UpdateOfiNecessidadeEspecial(model, necessidade);
                return Ok(string.Format("{0} alterado com sucesso!", "Necessidade Especial"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Realiza um DELETE utilizando como parâmetro a chave NecessidadeEspecial
        /// </summary>
        /// <param name="necessidadeEspecial"></param>
        /// <returns></returns>
        /// <response code="200">OK</response>
        /// <response code="500">Mensagem de erro da exeption</response>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpDelete]
        [Route("OfiNecessidadeEspecial/{necessidadeEspecial}")]
        public ActionResult DeleteOfiNecessidadeEspecial([FromRoute] int necessidadeEspecial)
        {
            try
            {
                // There is no existence check before deleting; whatever the module does with a key
                // that doesn't exist decides the response.
                modulo.DeleteOfiNecessidadeEspecial(necessidadeEspecial);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Necessidade Especial"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
