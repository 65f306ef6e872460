/*
 * Reads and saves the visit frequency list. GET and PUT share the path
 * ObterListaCacFrequenciaVisita and are told apart only by the HTTP verb. Each request creates its
 * own module instance.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route("CRM/FrequenciaVisita")]
    public class CacFrequenciaVisitaController : MelveLinControllerBase<CacFrequenciaVisitaController>
    {
        #region ListaFrequenciaVisita

        [HttpGetBeltaro("ObterListaCacFrequenciaVisita")]
        public ActionResult<List<FrequenciaVisitaModel>> ObterListaCacFrequenciaVisita()
            => Ok(new CacFrequenciaVisitaModulo().ObterListaCacFrequenciaVisita());

        #endregion ListaFrequenciaVisita  
        #region ListaFrequenciaVisitaTela

        /// <summary>
        /// The whole posted list goes to AtualizaRegistros together with a fixed 0 argument.
        /// </summary>
        [HttpPutBeltaro("ObterListaCacFrequenciaVisita")]
        public ActionResult<string> AtualizarListaCacFrequenciaVisita(List<FrequenciaVisitaModel> list)
            => Ok(new CacFrequenciaVisitaModulo().AtualizaRegistros(list, 0));
        #endregion ListaFrequenciaVisitaTela 
    }
}
