/*
 * Exposes list, read, create, update and delete actions for GSA vehicle model records, and
 * forwards each one to a ManutencaoModelosGsaModulo whose result is wrapped in Ok. It also offers
 * a platform selection lookup that it does not answer with that module: it builds a
 * ManutencaoPlataformaGSAModulo instead. Reads and updates identify records through body models,
 * while deletes use empresa and codigoGsa from the route.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    #region versão 1.0

    [Route("FabricaGM/Oficina/GSA/ManutencaoModelos")]
    [ApiController]
    public class ManutencaoModelosGsaController : MelveLinControllerBase<ManutencaoModelosGsaController>
    {
        /// <summary>
        /// Serves every action except SelRegistroPlataforma, which creates its own platform module.
        /// </summary>
        private readonly ManutencaoModelosGsaModulo modulo = new ManutencaoModelosGsaModulo();

        #region Manutenções

        #region Lista

        [HttpGetBeltaro("Lista/{empresa}")]
        public ActionResult<List<GmcGsaModeloModel>> ListaRegistrosGmcGsaModelo([FromRoute] int empresa)
        {
            return Ok(modulo.ObterListaGmcGsaModelo(empresa));
        }

        #endregion

        #region Obtem Registro
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<GmcGsaModeloModel> ObtemRegistroGmcGsaModelo([FromBody] GmcGsaModeloBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroGmcGsaModelo(identificador));
        }

        #endregion

        #region Cria Registro
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroGmcGsaModelo([FromBody] GmcGsaModeloModel registro)
        {
            return Ok(modulo.CriaRegistroGmcGsaModelo(registro));
        }

        #endregion

        #region Altera Registro
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroGmcGsaModelo([FromBody] GmcGsaModeloEstruturaUpdateModel registro)
        {
            // NovosDadosRegistro supplies the new values, and IdentificadorRegistro names the
            // existing record to overwrite.
            return Ok(modulo.AlteraRegistroGmcGsaModelo(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        #endregion

        #region Exclui Registro
        [HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{codigoGsa}", 412)]
        public ActionResult<string> ExcluiRegistroGmcGsaModelo([FromRoute] int empresa, [FromRoute] string codigoGsa)
        {
            // codigoGsa binds as a string, so the key can contain non-numeric text.
            return Ok(modulo.ExcluiRegistroGmcGsaModelo(empresa, codigoGsa));
        }

        #endregion

        #region Retorno de SelRegistro Plataforma

        #region SelRegistroPlataforma
        /// <summary>
        /// empresa has no route segment and no [FromBody] attribute, so under [ApiController]
        /// inference this simple int binds from the query string.
        /// </summary>
        [HttpPostBeltaro("SelRegistroPlataforma", 412)]
        public ActionResult<SelRegistro> SelRegistroPlataforma(int empresa)
        {
            // Returns the SelRegistro without Ok, relying on its implicit conversion to
            // ActionResult<SelRegistro>. The empty string and false are fixed arguments for every
            // caller.
            return new ManutencaoPlataformaGSAModulo().SelRegistroPlataforma(empresa, "", false);
        }
        #endregion

        #endregion

        #endregion
    }

    #endregion
}
