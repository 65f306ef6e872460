/*
 * Serves create, read, update and delete endpoints for contact alert records under
 * Crm/CacAlertasContatos. Every action hands its input to one module instance held by the
 * controller and wraps what the module returns in Ok. Records can be listed in full or filtered by
 * the empresa and revenda route values.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route("Crm/CacAlertasContatos")]
    public class CacAlertasContatosController : MelveLinControllerBase<CacAlertasContatosController>
    {
        /// <summary>
        /// The module is built with each controller instance rather than injected.
        /// </summary>
        private readonly CacAlertasContatosModulo modulo = new CacAlertasContatosModulo();
        private const string rota = "Crm/CacAlertasContatos";

        #region CRUD CacAlertasContatos  

        [HttpGetBeltaro("Lista")]
        public ActionResult<List<CacAlertasContatosModel>> ListaRegistrosCacAlertasContatos()
            => Ok(modulo.ObterListaCacAlertasContatos());

        /// <summary>
        /// Calls the same module method as Lista, with empresa and revenda passed as named
        /// arguments.
        /// </summary>
        [HttpGetBeltaro("ObterRegistrosRevendaCacAlertasContatos/{empresa}/{revenda}")]
        public ActionResult<List<CacAlertasContatosModel>> ObterRegistrosRevendaCacAlertasContatos(int empresa, int revenda)
            => Ok(modulo.ObterListaCacAlertasContatos(empresa: empresa, revenda: revenda));

        /// <summary>
        /// A single record is looked up by POSTing its key fields in the body rather than in the
        /// route.
        /// </summary>
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<CacAlertasContatosModel> ObtemRegistroCacAlertasContatos(CacAlertasContatosBaseModel identificador)
            => Ok(modulo.ObterRegistroCacAlertasContatos(identificador));

        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroCacAlertasContatos(CacAlertasContatosModel registro)
            => Ok(modulo.CriaRegistroCacAlertasContatos(registro));  

        /// <summary>
        /// The update wrapper is split so the module gets the new data first and, separately, the
        /// identifier that locates the existing record.
        /// </summary>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroCacAlertasContatos(CacAlertasContatosEstruturaUpdateModel registro)
            => Ok(modulo.AlteraRegistroCacAlertasContatos(registro.NovosDadosRegistro, registro.IdentificadorRegistro));

        /// <summary>
        /// The {SequenciaAlerta} placeholder binds to sequenciaAlerta because ASP.NET Core matches
        /// route values to parameters without regard to case.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{SequenciaAlerta}", 412)]
        public ActionResult<string> ExcluiRegistroCacAlertasContatos(long sequenciaAlerta)
            => Ok(modulo.ExcluiRegistroCacAlertasContatos(sequenciaAlerta));


        #endregion
    }
}
