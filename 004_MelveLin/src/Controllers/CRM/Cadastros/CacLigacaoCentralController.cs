/*
 * Maps list, read, create, update and delete routes under CRMPlus/Cadastros/CacLigacaoCentral onto
 * one CacLigacaoCentralModulo, passing each request straight through and wrapping the module's
 * return value in a 200. No action catches exceptions, so any failure in the module propagates out
 * of the action. Create, update and delete pass a 412 Precondition Failed status code to their
 * route attributes alongside the template.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route(rota)]
    [ApiController]
    public class CacLigacaoCentralController : MelveLinControllerBase<CacLigacaoCentralController>
    {
        private readonly CacLigacaoCentralModulo modulo = new CacLigacaoCentralModulo();
        /// <summary>
        /// As a const, it can be used in the [Route] attribute above even though it is declared
        /// after the attribute.
        /// </summary>
        private const string rota = "CRMPlus/Cadastros/CacLigacaoCentral";

        #region Get Methods
        [HttpGetBeltaro("Listar")]
        public ActionResult<List<CacLigacaoCentralModel>> ListarRegistrosCacLigacaoCentral()
        {
            return Ok(modulo.ObterListaCacLigacaoCentral());
        }
        #endregion

        #region Post Methods
        /// <summary>
        /// Reading a single record uses POST, with the identifier model carried in the request
        /// body.
        /// </summary>
        [HttpPostBeltaro("ObterRegistro")]
        public ActionResult<CacLigacaoCentralModel> ObterRegistroCacLigacaoCentral(CacLigacaoCentralBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroCacLigacaoCentral(identificador));
        }

        [HttpPostBeltaro("CriarRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> CriarRegistroCacLigacaoCentral(CacLigacaoCentralModel registro)
        {
            return Ok(modulo.CriarRegistroCacLigacaoCentral(registro));
        }
        #endregion

        #region Put Methods
        [HttpPutBeltaro("AlterarRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> AlterraRegistroCacLigacaoCentral(CacLigacaoCentralEstruturaUpdateModel registro)
        {
            // The update body bundles the new data and the identifier of the record to change; the
            // module receives them as two arguments, new data first.
            return Ok(modulo.AlterarRegistroCacLigacaoCentral(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        #endregion

        #region Delete Methods
        /// <summary>
        /// The route token CentralTelefonica binds to the parameter centralTelefonica because
        /// ASP.NET Core matches route value names case-insensitively.
        /// </summary>
        [HttpDeleteBeltaro("ExcluirRegistro/{CentralTelefonica}", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> ExcluirRegistroCacLigacaoCentral(int centralTelefonica)
        {
            return Ok(modulo.ExcluirRegistroCacLigacaoCentral(centralTelefonica));
        }
        #endregion
    }
}
