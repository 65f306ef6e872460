/*
 * Exposes HTTP endpoints for vehicle "other expenses" records. These cover lookup lists, filtered
 * queries, plate and vehicle searches, and create, read, update and delete by a four-part key.
 * Each action hands its input to a business module and wraps the result in a 200 response. Most
 * actions use the shared VeiOutrasDespesasModulo; the reseller and vehicle searches create their
 * own module objects. Every action catches any exception and turns it into an error response,
 * using the status code and body built by ExceptionManager.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    /// <summary>
    /// With ApiController, complex parameters that carry no attribute, such as the models in the
    /// post, put and delete actions, are bound from the request body. Invalid model state is
    /// answered with 400 before the action runs.
    /// </summary>
    [ApiController]
    [Route("Veiculos/Cadastros/Financeiro/OutrasDespesas")]
    public class VeiOutrasDespesasController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request, so this module instance lives for one
        /// request and no state is shared between calls.
        /// </summary>
        readonly VeiOutrasDespesasModulo Modulo = new();

        /// <summary>
        /// Returns a selection-list payload of expenses matching the posted filter, as built by the
        /// module.
        /// </summary>
        [HttpPost("SelRegistroDespesa")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDespesa([FromBody] SelRegistroVeiOutrasDespesas filtro)
        {
            try
            {
                return Ok(Modulo.SelecionarDespesa(filtro));
            }
            catch (Exception ex)
            {
                // The error helper chooses the status code and body for the exception; the action
                // only copies them into the response.
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the helper leaves StatusCode null, 500 is used, which matches the declared
                // 500 response type.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        [HttpPost("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEmpresaRevenda([FromBody] SelRegistroRevendaSimplificadoModel pFiltro)
        {
            try
            {
                // Reseller lookup is owned by a general-purpose module, so a separate instance is
                // created here rather than using the expenses module.
                GerRevendaModulo gerModulo = new GerRevendaModulo();
                // The filter goes through unchanged; the two extra arguments are fixed for every
                // call from this endpoint.
                return Ok(gerModulo.SelRegistroRevendaSimplificado(pFiltro, true, 0));
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        [HttpPost("ConsultaOutrasDespesas")]
        [ProducesResponseType(typeof(List<VeiOutrasDespesasModel>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiOutrasDespesasModel>> ConsultaOutrasDespesas([FromBody] ConsultaiOutrasDespesasFiltroModel filtro)
        {
            try
            {
                // Returns the list of expense records matching the filter; the 412 declared above
                // comes from errors mapped by the helper in the catch.
                return Ok(Modulo.ConsultaOutrasDespesas(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        [HttpPost("ConsultaVeiculo")]
        [ProducesResponseType(typeof(List<ConsultaVeiculoOutrasDespesasResult>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaVeiculoOutrasDespesasResult>> ConsultaVeiculoOutrasDespesas([FromBody] ConsultaVeiculoOutrasDespesasRequest filtro)
        {
            try
            {
                // Vehicle search for this screen belongs to the vehicle module, so a fresh
                // instance handles it.
                return Ok(new VeiVeiculoModulo().ConsultaVeiculoOutrasDespesas(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        [HttpPost("ConsultaPlaca")]
        [ProducesResponseType(typeof(List<ConsultaPlacaResultadoModel>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPlacaResultadoModel>> ConsultaPlaca([FromBody] ConsultaPlacaFiltroModel filtro)
        {
            try
            {
                // Searches by licence plate through the expenses module and returns the matching
                // result models.
                return Ok(Modulo.ConsultaPlaca(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        [HttpPost("PostOutrasDespesas")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> PostOutrasDespesas(VeiOutrasDespesasModel dados)
        {
            try
            {
                // Any validation or persistence failure surfaces as an exception, so reaching the
                // next line means the insert succeeded.
                Modulo.PostOutrasDespesas(dados);

                return Ok("Despesa cadastrada.");
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        /// <summary>
        /// The four route segments together form the record key: company, vehicle, document number
        /// and a counter that tells apart entries sharing the same document.
        /// </summary>
        [HttpGet("GetOutrasDespesas/{empresa}/{veiculo}/{documento}/{contador}")]
        [ProducesResponseType(typeof(VeiOutrasDespesasModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<VeiOutrasDespesasModel> GetOutrasDespesas(int empresa, string veiculo, long documento, int contador)
        {
            try
            {
                // The module's result, including a possible null, is returned as is.
                VeiOutrasDespesasModel despesa = Modulo.GetVeiOutrasDespesas(empresa, veiculo, documento, contador);

                return Ok(despesa);
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        /// <summary>
        /// The route carries the record's current key while the body holds the new values. Because
        /// of this, an update can change the vehicle, document or counter that identify the record.
        /// </summary>
        [HttpPut("PutOutrasDespesas/{veiculoOriginal}/{documentoOriginal}/{contadorOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> PutOutrasDespesas(VeiOutrasDespesasModel dados, string veiculoOriginal, long documentoOriginal, int contadorOriginal)
        {
            try
            {
                // Module call that locates the record by the original key and writes the body
                // data.
                Modulo.PutOutrasDespesas(dados, veiculoOriginal, documentoOriginal, contadorOriginal);

                return Ok("Despesa atualizada.");
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        /// <summary>
        /// Deletion is reached with PUT and takes its key fields from the body model rather than
        /// from the route.
        /// </summary>
        [HttpPut("DeleteOutrasDespesas")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> DeleteOutrasDespesas(DeleteVeiOutrasDespesasModel dados)
        {
            try
            {
                // Returns nothing; the fixed confirmation text is sent only if no exception was
                // thrown.
                Modulo.DeleteOutrasDespesas(dados);

                return Ok("Despesa deletada.");
            }
            catch (Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
