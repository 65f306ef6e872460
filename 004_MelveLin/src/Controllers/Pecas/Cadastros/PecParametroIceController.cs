/*
 * Exposes HTTP endpoints that pass parameter records and catalog-import data to module objects and
 * return their results. Reading, creating and changing records go through the `modulo` field.
 * Catalog import runs in two calls: `ImportaCatalogoEletronicoPecas` interprets the submitted data
 * and returns it parsed, and `GravaImportaCatalogoEletronicoPecas` records a configured import
 * through a separately built module. Every action wraps one module call in the same try/catch, so
 * every failure reaches the client through `ExceptionManager.RetornaMensagemDeErro`.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Each action's own route is appended to this prefix, e.g. "Lista" becomes
    /// Pecas/ParametrosImportacaoCatalogo/PecParametroIce/Lista.
    /// </summary>
    [Route("Pecas/ParametrosImportacaoCatalogo/PecParametroIce")]
    [ApiController]
    public class PecParametroIceController : ControllerBase
    {
        /// <summary>
        /// Created along with the controller, so with ASP.NET Core's default per-request controller
        /// activation each request gets its own module instance.
        /// </summary>
        private readonly PecParametroIceModulo modulo = new();
        private const string rota = "Pecas/ParametrosImportacaoCatalogo/PecParametroIce";

        /// <summary>
        /// Método que retorna a lista de registros da tabela PecParametroIce
        /// </summary>
        /// <returns>Retorna uma lista de <see cref="PecParametroIceModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<PecParametroIceModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecParametroIceModel>> ListaRegistrosPecParametroIce()
        {
            // The try covers only the module call, so any exception it throws becomes an error
            // response instead of escaping to the framework.
            try
            {
                return Ok(modulo.ObterListaPecParametroIce());
            }
            catch (Exception ex)
            {
                // The exception manager picks both the status code and the body for the error.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the manager's result carries no status code; if it sets
                // 412, the client receives 412 with the manager's value as body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Médodo responsável por retornar um registro da tabela PecParametroIce
        /// </summary>
        /// <param name="Identificador">Indica os valores do Pec Parametro Ice para retornar o mesmo</param>
        /// <returns>Retorna <see cref="PecParametroIceModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecParametroIceModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecParametroIceModel> ObtemRegistroPecParametroIce(IdentificadorBaseAtendimentoModel Identificador)
        {
            try
            {
                // The second argument is fixed to true for every request on this route; its effect
                // is decided inside the module.
                return Ok(modulo.ObterRegistroPecParametroIce(Identificador, true));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Médodo responsável por criar um registro da tabela PecParametroIce
        /// </summary>
        /// <param name="Registro">Indica os valores a ser inseridos no Pec Parametro Ice</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecParametroIce(PecParametroIceModel Registro)
        {
            try
            {
                // Whatever the module returns for the insert is sent back unchanged with status
                // 200.
                return Ok(modulo.CriaRegistroPecParametroIce(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Médodo responsável por alterar um registro da tabela PecParametroIce
        /// </summary>
        /// <param name="Registro">Indica os valores a serem alterados no PecParametroIce</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecParametroIce(PecParametroIceEstruturaUpdateModel Registro)
        {
            try
            {
                // The update payload carries both parts: new field values go first and the
                // identifier of the existing record second, matching the module's parameter order.
                return Ok(modulo.AlteraRegistroPecParametroIce(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// First import step: the module interprets the submitted import data and returns it as a
        /// parsed model, without recording it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImportaCatalogoEletronicoPecas")]
        [ProducesResponseType(200, Type = typeof(PecDadosImportacaoCatalogoEletronicoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecDadosImportacaoCatalogoEletronicoModel> ImportaCatalogoEletronicoPecas(PecPreparaImportacaoCatalogoEletronicoModel? dadosImportacao)
        {
            try
            {
                // A null body is passed straight to the module, which decides how to handle it.
                return Ok(modulo.InterpretaArquivoImportacaoCatalogoEletronico(dadosImportacao));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Second import step: receives the configured import and records it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImportaCatalogoEletronicoPecas/GravaNoAtendimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaImportaCatalogoEletronicoPecas(  PecConfiguraImportacaoCatalogoEletronicoModel? dadosImportacao)
        {
            // Construction of the module below is inside the try too, so a failure while building
            // it is also converted to an error response.
            try
            {
                // Unlike the other actions, this one does not use the `modulo` field; it builds a
                // new module per call and gives it a new BeltaroPromoMotorAlteraOpcaoModulo
                // instance.
                CompartilhadoPecasFaturamentoModulo CompartilhadoPecFaturamento = new(new BeltaroPromoMotorAlteraOpcaoModulo());
                return Ok(CompartilhadoPecFaturamento.ImportaCatalogoEletronicoDePecas(dadosImportacao));
            }
            catch (Exception ex)
            {
                // Same conversion as the other actions: the manager's status code is used, or 500
                // when it has none.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


    }
}
