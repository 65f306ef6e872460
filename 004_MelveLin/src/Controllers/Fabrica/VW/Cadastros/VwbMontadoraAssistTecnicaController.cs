/*
 * Serves the VwbMontadoraAssistTecnica records over HTTP. GET Lista returns the whole list, POST
 * ObtemRegistro looks one up by its base-model key, and create, alter and delete change records.
 * Every action passes its input straight to a VwbMontadoraAssistTecnicaModulo and wraps what comes
 * back in Ok.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;



namespace MelveLin.Controllers.Fabrica.VW.Cadastros
{
    [Route("Fabrica/VW/VwbMontadoraAssistTecnica")]
    [ApiController]
    public class VwbMontadoraAssistTecnicaController : MelveLinControllerBase<VwbMontadoraAssistTecnicaController>
    {
        /// <summary>
        /// Holds the same path as the Route attribute above.
        /// </summary>
        private const string rota = "Fabrica/VW/VwbMontadoraAssistTecnica";        

        private readonly VwbMontadoraAssistTecnicaModulo modulo = new VwbMontadoraAssistTecnicaModulo();

        #region Métodos MelveLin        
        [HttpGetBeltaro("Lista")]
        public ActionResult<List<VwbMontadoraAssistTecnicaModel>> ListaRegistrosVwbMontadoraAssistTecnica() => Ok(modulo.ObterListaVwbMontadoraAssistTecnica());

        /// <summary>
        /// Lookup is a POST whose body is the key model, not a single path value like the one the
        /// delete route takes.
        /// </summary>
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbMontadoraAssistTecnicaModel> ObtemRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaBaseModel identificador) => Ok(modulo.ObterRegistroVwbMontadoraAssistTecnica(identificador));

        /// <summary>
        /// The create, alter and delete routes pass 412 as a second attribute argument, while the
        /// list and lookup routes do not.
        /// </summary>
        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaModel registro) => Ok(modulo.CriaRegistroVwbMontadoraAssistTecnica(registro));

        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbMontadoraAssistTecnica(VwbMontadoraAssistTecnicaEstruturaUpdateModel registro) => Ok(modulo.AlteraRegistroVwbMontadoraAssistTecnica(registro.NovosDadosRegistro, registro.IdentificadorRegistro));

        [HttpDeleteBeltaro("ExcluiRegistro/{assistTecnica}", 412)]
        public ActionResult<string> ExcluiRegistroVwbMontadoraAssistTecnica(int assistTecnica) => Ok(modulo.ExcluiRegistroVwbMontadoraAssistTecnica(assistTecnica));
        #endregion
    }
}
