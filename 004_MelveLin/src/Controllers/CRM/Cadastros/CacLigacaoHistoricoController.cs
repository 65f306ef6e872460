/*
 * Passes list, read, create, update and delete requests for CacLigacaoHistorico records under
 * CRMPlus/Cadastros/CacLigacaoHistorico straight to one CacLigacaoHistoricoModulo and returns each
 * result with 200. Listing is scoped by empresa and revenda in the route, while single reads,
 * creates and updates take models in the body. No action catches exceptions, so module failures
 * propagate out unchanged.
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
    public class CacLigacaoHistoricoController : MelveLinControllerBase<CacLigacaoHistoricoController>
    {
        private readonly CacLigacaoHistoricoModulo modulo = new CacLigacaoHistoricoModulo();
        private const string rota = "CRMPlus/Cadastros/CacLigacaoHistorico";

        #region Get Methods
        [HttpGetBeltaro("Listar/{empresa}/{revenda}")]
        public ActionResult<List<CacLigacaoHistoricoModel>> ListarRegistrosCacLigacaoHistorico(int empresa, int revenda)
        {
            return Ok(modulo.ObterListaCacLigacaoHistorico(empresa, revenda));
        }
        #endregion

        #region Post Methods
        [HttpPostBeltaro("ObterRegistro")]
        public ActionResult<CacLigacaoHistoricoModel> ObterRegistroCacLigacaoHistorico(CacLigacaoHistoricoBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroCacLigacaoHistorico(identificador));
        }

        [HttpPostBeltaro("CriarRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> CriarRegistroCacLigacaoHistorico(CacLigacaoHistoricoModel registro)
        {
            return Ok(modulo.CriarRegistroCacLigacaoHistorico(registro));
        }
        #endregion

        #region Put Methods
        [HttpPutBeltaro("AlterarRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> AlterarRegistroCacLigacaoHistorico(CacLigacaoHistoricoEstruturaUpdateModel registro)
        {
            // NovosDadosRegistro and IdentificadorRegistro are split out of one body, so the
            // module receives the new values and the key of the existing record as separate
            // arguments.
            return Ok(modulo.AlterarRegistroCacLigacaoHistorico(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        #endregion

        #region Delete Methods
        /// <summary>
        /// A record is addressed by four route values matched case-insensitively to the parameters;
        /// sequencia binds to a long, so values beyond int range such as
        /// /ExcluirRegistro/1/2/300/5000000000 are accepted.
        /// </summary>
        [HttpDeleteBeltaro("ExcluirRegistro/{Empresa}/{Revenda}/{Ramal}/{Sequencia}", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> ExcluirRegistroCacLigacaoHistorico(int empresa, int revenda, int ramal, long sequencia)
        {
            return Ok(modulo.ExcluirRegistroCacLigacaoHistorico(empresa, revenda, ramal, sequencia));
        }
        #endregion
    }
}
