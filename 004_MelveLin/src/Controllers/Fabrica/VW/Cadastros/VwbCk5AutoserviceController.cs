/*
 * Offers lookup, create, alter and delete for VwbCk5Autoservice records, passing each request to a
 * VwbCk5AutoserviceModulo and returning its result in a 200 Ok. Unlike the other record
 * controllers in this folder, it has no Lista endpoint.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulo.Cadastros;



namespace MelveLin.Controllers.Fabrica.VW.Cadastros
{
    /// <summary>
    /// The route is the bare Cadastros path, so the actions resolve as
    /// Fabrica/Vw/Cadastros/ObtemRegistro and so on.
    /// </summary>
    [Route("Fabrica/Vw/Cadastros")]
    [ApiController]
    public class VwbCk5AutoserviceController : MelveLinControllerBase<VwbCk5AutoserviceController>
    {
        private const string rota = "Fabrica/Vw/Cadastros";        

        private readonly VwbCk5AutoserviceModulo modulo = new VwbCk5AutoserviceModulo();

        #region Métodos MelveLin        
        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbCk5AutoserviceModel> ObtemRegistroVwbCk5Autoservice(VwbCk5AutoserviceBaseModel identificador) => Ok(modulo.ObterRegistroVwbCk5Autoservice(identificador));

        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbCk5Autoservice(VwbCk5AutoserviceModel registro) => Ok(modulo.CriaRegistroVwbCk5Autoservice(registro));

        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbCk5Autoservice(VwbCk5AutoserviceEstruturaUpdateModel registro) => Ok(modulo.AlteraRegistroVwbCk5Autoservice(registro.NovosDadosRegistro, registro.IdentificadorRegistro));

        /// <summary>
        /// A record is identified by the empresa and revenda pair from the path. With
        /// [ApiController], a segment that is not an integer fails model binding and gets an
        /// automatic 400 before the action runs.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{revenda}", 412)]
        public ActionResult<string> ExcluiRegistroVwbCk5Autoservice(int empresa, int revenda) => Ok(modulo.ExcluiRegistroVwbCk5Autoservice(empresa, revenda));   
        #endregion
    }
}
