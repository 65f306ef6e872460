/*
 * Maps list, read, create, update and delete requests for GSA informativo records onto a
 * ManutencaoInformativosGsaModulo and returns each module result as a 200 response. Reads and
 * updates identify the record through a body model, while deletes take empresa and the informativo
 * code from the route. No action catches exceptions, so failures leave through the attributes and
 * base controller.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    #region versão 1.0

    [Route("FabricaGM/Oficina/GSA/ManutencaoInformativos")]
    [ApiController]
    public class ManutencaoInformativosGsaController : MelveLinControllerBase<ManutencaoInformativosGsaController>
    {
        /// <summary>
        /// ASP.NET Core creates a controller for each request by default, so this module instance
        /// lives only for one request.
        /// </summary>
        private readonly ManutencaoInformativosGsaModulo modulo = new ManutencaoInformativosGsaModulo();

        #region Manutenções

        #region Lista

        [HttpGetBeltaro("Lista/{empresa}")]
        public ActionResult<List<GmcGsaInformativoModel>> ListaRegistrosGmcGsaInformativo([FromRoute] int empresa)
        {
            return Ok(modulo.ObterListaGmcGsaInformativo(empresa));
        }

        #endregion

        #region Obtem Registro
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<GmcGsaInformativoModel> ObtemRegistroGmcGsaInformativo([FromBody] GmcGsaInformativoBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroGmcGsaInformativo(identificador));
        }

        #endregion

        #region Cria Registro
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroGmcGsaInformativo([FromBody] GmcGsaInformativoModel registro)
        {
            return Ok(modulo.CriaRegistroGmcGsaInformativo(registro));
        }

        #endregion

        #region Altera Registro
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroGmcGsaInformativo([FromBody] GmcGsaInformativoEstruturaUpdateModel registro)
        {
            // The update body carries both the new data and the identifier of the record being
            // changed, and the two are passed to the module in that order.
            return Ok(modulo.AlteraRegistroGmcGsaInformativo(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        #endregion

        #region Exclui Registro
        /// <summary>
        /// Here the record key informativo is a string taken from the route, whereas empresa binds
        /// as an integer.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{informativo}", 412)]
        public ActionResult<string> ExcluiRegistroGmcGsaInformativo([FromRoute] int empresa, [FromRoute] string informativo)
        {
            return Ok(modulo.ExcluiRegistroGmcGsaInformativo(empresa, informativo));
        }

        #endregion

        #endregion
    }

    #endregion
}
