/*
 * Exposes HTTP endpoints under Gerencial/GerPosicaoVendas that list, page, fetch, create, update,
 * delete and duplicate records. Each action passes its bound request body or route id straight to
 * one GerPosicaoVendasModulo instance and wraps the return value in a 200 response. Every action
 * uses the same catch block, which turns any exception into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro. The controller does no validation or state handling of
 * its own beyond holding the module field.
 */
using MelveLin.Application.Gerencial;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Gerencial
{
    /// <summary>
    /// Classe responsável pelas ações de consulta e manipulação da tabela de GerPosicaoVendas.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class GerPosicaoVendasController : ControllerBase
    {
        /// <summary>
        /// Must stay a const because attribute arguments have to be compile-time constants;
        /// changing it moves every endpoint, e.g. Lista is reached as POST
        /// Gerencial/GerPosicaoVendas/Lista.
        /// </summary>
        private const string rota = "Gerencial/GerPosicaoVendas";
        /// <summary>
        /// Created with new rather than injected, so it lives as long as the controller instance
        /// that ASP.NET Core activates for the request.
        /// </summary>
        private readonly GerPosicaoVendasModulo modulo = new GerPosicaoVendasModulo();
        /// <summary>
        /// Obtem a lista de registros da tabela GerPosicaoVendas.
        /// </summary>
        [HttpPost]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<DTO.Models.Gerencial.GerPosicaoVendasModel>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<DTO.Models.Gerencial.GerPosicaoVendasModel>> ListaRegistrosGerPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasRequestPaginadoModel request)
        {
            try
            {
                // Whatever the module returns is sent as-is in the 200 body; no mapping or
                // filtering happens here.
                return Ok(modulo.ObterListaGerPosicaoVendas(request));
            }
            catch (Exception ex)
            {
                // Any exception type lands here, including ones raised by the module for business
                // rules, so this is the only route by which a non-200 response leaves the action.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The helper's status code wins when present; with a null StatusCode the response
                // falls back to 500, e.g. a code of 412 is returned as 412 while a missing code
                // becomes 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Obter a lista de registros paginada da tabela de GerPosicaoVendas.
        /// </summary>
        [HttpPost]
        [Route("ListaPaginada")]
        [ProducesResponseType(typeof(Utils.Model.SQLPaginacaoResultado<DTO.Models.Gerencial.GerPosicaoVendasModel>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<Utils.Model.SQLPaginacaoResultado<DTO.Models.Gerencial.GerPosicaoVendasModel>> ListaRegistrosGerPosicaoVendas(Utils.Model.SQLPaginacaoRequest<DTO.Models.Gerencial.GerPosicaoVendasFiltroModel, DTO.Models.Gerencial.GerPosicaoVendasRequestPaginadoModel> request)
        {
            // Shares its C# name with the action above; the two are told apart by their Route
            // values Lista and ListaPaginada and by their parameter types.
            try
            {
                // The paging request carries both a filter model and a request model and is
                // forwarded whole; the module builds the SQLPaginacaoResultado returned to the
                // client.
                return Ok(modulo.ObterListaPaginadaGerPosicaoVendas(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Obter a registro da tabela de GerPosicaoVendas.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(DTO.Models.Gerencial.GerPosicaoVendasModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Gerencial.GerPosicaoVendasModel> ObtemRegistroGerPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasBaseModel identificador)
        {
            try
            {
                // The base model serves as the record key and is forwarded unchanged to the module
                // lookup.
                return Ok(modulo.ObterRegistroGerPosicaoVendas(identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Cria o registro de GerPosicaoVendas
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(DTO.Models.Gerencial.GerPosicaoVendasModelRequest), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Gerencial.GerPosicaoVendasModelRequest> CriaRegistroGerPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasModelRequest registro)
        {
            try
            {
                // The 200 body is the module's result, typed as the same request model that came
                // in.
                return Ok(modulo.CriaRegistroGerPosicaoVendas(registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Altera um registro atual da tabela de GerPosicaoVendas.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroGerPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasEstruturaUpdateModel registro)
        {
            try
            {
                // Splits the update wrapper into new data first and identifier second, the order
                // the module expects; a null registro would throw here inside the try and be
                // handled by the catch.
                return Ok(modulo.AlteraRegistroGerPosicaoVendas(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The 412 declared for this action can only come out of this line, since the try
                // path always answers with Ok.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Exclui um registro ativo da tabela de GerPosicaoVendas. Emite um erro caso não exista nenhum registro ativo da tabela com o 'ID' informado.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroGerPosicaoVendas(long Id)
        {
            try
            {
                // Id is bound from the {Id} route segment as a long and passed on directly.
                return Ok(modulo.ExcluiRegistroGerPosicaoVendas(Id));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Método para duplicar uma posição de venda com os relacionamentos 
        /// </summary>
        [HttpPost]
        [Route("DuplicarPosicaoVendas")]
        [ProducesResponseType(typeof(DTO.Models.Gerencial.GerPosicaoVendasModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Gerencial.GerPosicaoVendasModel> DuplicarRegistroPosicaoVendas(DTO.Models.Gerencial.DuplicarPosicaoVendasRequest registro)
        {
            try
            {
                // The whole duplication request goes to the module in one call, and its result
                // becomes the 200 body.
                return Ok(modulo.DuplicarRegistroPosicaoVendas(registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same mapping as the other actions: the helper's status code, or 500 when it
                // gives none.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

    }
}
