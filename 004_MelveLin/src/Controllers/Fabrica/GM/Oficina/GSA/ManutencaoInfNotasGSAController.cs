/*
 * Routes list, read, create, update and delete requests for GmcGsaBasenotelt records to a single
 * ManutencaoInfNotasGsaModulo and wraps each module result in a 200 response. Lists are keyed by
 * empresa in the route. Single reads and updates take identifying models in the body. Deletes
 * identify a record by empresa and ltNote in the route.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    #region versão 1.0

    [Route("FabricaGM/Oficina/GSA/ManutencaoInfNotas")]
    [ApiController]
    public class ManutencaoInfNotasGsaController : MelveLinControllerBase<ManutencaoInfNotasGsaController>
    {
        /// <summary>
        /// Error handling and status codes for these actions come from the Beltaro attributes and
        /// the base controller, since no action here catches exceptions.
        /// </summary>
        private readonly ManutencaoInfNotasGsaModulo modulo = new ManutencaoInfNotasGsaModulo();

        #region Manutenções

        #region Lista

        [HttpGetBeltaro("Lista/{empresa}")]
        public ActionResult<List<GmcGsaBasenoteltModel>> ListaRegistros([FromRoute] int empresa)
        {
            return Ok(modulo.ObterLista(empresa));
        }

        #endregion

        #region Obtem Registro
        /// <summary>
        /// Reads one record through POST, so the identifying fields arrive in the body instead of
        /// the route.
        /// </summary>
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<GmcGsaBasenoteltModel> ObtemRegistroGmcGsaBasenote([FromBody] GmcGsaBasenoteltBaseModel identificador)
        {
            return Ok(modulo.ObterRegistro(identificador));
        }

        #endregion

        #region Cria Registro
        /// <summary>
        /// Write actions pass 412 to their Beltaro attribute, while the list and read actions do
        /// not.
        /// </summary>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistro([FromBody] GmcGsaBasenoteltModel registro)
        {
            return Ok(modulo.CriaRegistro(registro));
        }

        #endregion

        #region Altera Registro
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistro([FromBody] GmcGsaBasenoteltEstruturaUpdateModel registro)
        {
            // The update body is split in two: NovosDadosRegistro holds the values to write, and
            // IdentificadorRegistro holds the key of the existing record. They are passed to the
            // module in that order.
            return Ok(modulo.AlteraRegistro(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        #endregion

        #region Exclui Registro
        [HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{ltNote}", 412)]
        public ActionResult<string> ExcluiRegistro([FromRoute] int empresa, [FromRoute] int ltNote)
        {
            // Both key parts come from the route as integers, so a non-numeric ltNote will not
            // bind.
            return Ok(modulo.ExcluiRegistro(empresa, ltNote));
        }

        #endregion

        #endregion
    }

    #endregion
}
