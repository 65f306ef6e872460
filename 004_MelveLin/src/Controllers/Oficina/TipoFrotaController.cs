/*
 * Serves fleet-type records through list, create, update and delete actions that delegate to the
 * `OfiTipoFrotaModulo` held in `modulo`. Those actions turn exceptions into responses through
 * `ExceptionManager.RetornaMensagemDeErro`, using 500 when the result has no status code.
 * `ObterInputVisiveis` loads company and branch data to tell the client whether to render extra
 * inputs, based on the branch's brand code. `SelRegistroTipoFrota` builds a single-choice select
 * request for a fixed identifier and returns the result of the static
 * `RenTabelaInternaModulo.SelRegistro`; it has no try/catch, so its errors are not mapped.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [Route(rota)]
    [ApiController]
    public class TipoFrotaController : ControllerBase
    {
        /// <summary>
        /// Route prefix, so for example deleting fleet type 3 is
        /// "Oficina/Cadastros/TipoFrota/DeletaRegistro/3".
        /// </summary>
        private const string rota = "Oficina/Cadastros/TipoFrota";

        /// <summary>
        /// Shared by the CRUD actions of this controller instance; `ObterInputVisiveis` does not
        /// use it.
        /// </summary>
        private readonly OfiTipoFrotaModulo modulo = new OfiTipoFrotaModulo();

        /// <summary>
        /// Obtem a validação de visualização de campos do componente de Input
        /// </summary>
        /// <param name="Empresa">código da empresa</param>
        /// <param name="Revenda">código da revenda</param>
        /// <returns>200 - ok | 500 - Erro | 412 - Mensagem que será mostrada para o usuario</returns>
        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(object), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<object> ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // This local hides the `modulo` field within the action; it is built from the
                // `Empresa` and `Revenda` taken from the URL path.
                GerRevendaModulo modulo = new GerRevendaModulo(Empresa, Revenda);
                // True only when `Marca` equals "RENA" or "NISS" exactly, since == is an ordinal,
                // case-sensitive comparison; "rena", a padded value or null all give false.
                bool existeRedesColabor = modulo.Marca == "RENA" || modulo.Marca == "NISS";
                // Sent as an anonymous object, so the client receives a JSON object with a single
                // boolean `render` property.
                return Ok(new { render = existeRedesColabor });
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Lista de OfiTipoFrota
        /// </summary>        
        /// <returns>Lista de OfiTipoFrota</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<OfiTipoFrotaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiTipoFrotaModel>> ListaRegistrosTipoFrota()
        {
            try
            {
                // The module's list is returned unchanged as the 200 body.
                return Ok(modulo.GetOfiTipoFrota());
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Cria um novo OfiTipoFrota
        /// </summary>
        /// <param name="Registro">OfiTipoFrotaModel</param>
        /// <returns>200 - OK</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroTipoFrota(OfiTipoFrotaModel? Registro)
        {
            try
            {
                // `Registro` is bound from the body and may be null; the confirmation text is
                // returned only when the insert does not throw.
                modulo.PostOfiTipoFrota(Registro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de Frota"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Atualiza um OfiTipoFrota existente
        /// </summary>
        /// <param name="Registro">OfiTipoFrotaModel</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro/{tipoFrotaOriginal}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroTipoFrota(OfiTipoFrotaModel? Registro, int tipoFrotaOriginal)
        {
            try
            {
                // The key of the record to change comes from the URL path, separate from the
                // values in the body, and both are passed to the module.
                modulo.PutOfiTipoFrota(Registro, tipoFrotaOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Tipo de Frota"));
            }
            catch (Exception ex)
            {
                // Same mapping as the other actions: an exception becomes the mapped status code
                // and body, or 500 when no status is set.
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Deleta um popup de OfiTipoFrota
        /// </summary>
        /// <param name="tipoFrota">tipo de frota</param>
        /// <returns>200 - OK | 500 - Erro | 412 - Em falta</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeletaRegistro/{tipoFrota}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<string> DeletaRegistroTipoFrota(int tipoFrota)
        {
            try
            {
                // `tipoFrota` is taken from the route segment, so a non-integer segment does not
                // match this int parameter and never reaches the module.
                modulo.DeleteOfiTipoFrota(tipoFrota);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de Frota"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }
         
        /// <summary>
        /// Lista registro para o componente de select de item único
        /// Possui propriedades que o componente usa (Selecionados)
        /// </summary>
        /// <param name="pFiltro">RenTabelaInternaModulo</param>
        /// <returns>SelRegistro</returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoFrota")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public SelRegistro SelRegistroTipoFrota(RenTabelaInternaModulo pFiltro)
        {
            // Only `Selecionados` is read from the posted filter, so any other values it carries
            // have no effect on the result.
            string selecionados = pFiltro.Selecionados;
            // Fixed identifier, so every call queries the same entry whatever the client sends.
            string identificador = "FROTAV";
            // A fresh request is built from that identifier and the caller's selection, with
            // `MultiplaEscolha` false so the select allows picking only one item.
            RequestSelRegistroModel editedPFiltro = new RequestSelRegistroModel { Identificador = identificador, Selecionados = selecionados, MultiplaEscolha = false };
            // Without a try/catch, an exception here bypasses `ExceptionManager` and is handled by
            // the framework's default error handling.
            return RenTabelaInternaModulo.SelRegistro(editedPFiltro);
        }
    }
}
