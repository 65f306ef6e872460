/*
 * Exposes HTTP endpoints for the VwbCatClienteAutoservice records: a list, a lookup, create, alter
 * and delete. Each action is one line that passes the request body or path value to a
 * VwbCatClienteAutoserviceModulo and wraps what it returns in a 200 Ok. The controller has no
 * logic or state of its own apart from that module instance.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo.Cadastros;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.Faturamento.Modulo;



namespace MelveLin.Controllers.Fabrica.VW.Cadastros
{
    [Route("FabricaVW/Cadastros/VwbCatClienteAutoservice")]
    [ApiController]
    public class VwbCatClienteAutoserviceController : MelveLinControllerBase<VwbCatClienteAutoserviceController>
    {
        private const string rota = "FabricaVW/Cadastros/VwbCatClienteAutoservice";        

        /// <summary>
        /// Created along with the controller, and ASP.NET Core builds a new controller for each
        /// request by default, so each request gets its own module.
        /// </summary>
        private readonly VwbCatClienteAutoserviceModulo modulo = new VwbCatClienteAutoserviceModulo();

        #region Métodos MelveLin        
        [HttpGetBeltaro("Lista")]
        public ActionResult<List<VwbCatClienteAutoserviceModel>> ListaRegistrosVwbCatClienteAutoservice() => Ok(modulo.ObterListaVwbCatClienteAutoservice());

        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbCatClienteAutoserviceModel> ObtemRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceBaseModel identificador) => Ok(modulo.ObterRegistroVwbCatClienteAutoservice(identificador));

        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceModel registro) => Ok(modulo.CriaRegistroVwbCatClienteAutoservice(registro));

        /// <summary>
        /// The update body holds the new values and the key of the record to change, and they reach
        /// the module in that order, new data first and key second.
        /// </summary>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbCatClienteAutoservice(VwbCatClienteAutoserviceEstruturaUpdateModel registro) => Ok(modulo.AlteraRegistroVwbCatClienteAutoservice(registro.NovosDadosRegistro, registro.IdentificadorRegistro));

        /// <summary>
        /// Deletion is keyed by the category code, taken from the path as a string. A new
        /// FatCategoriaClienteModulo from MelveLin.Faturamento.Modulo is passed to the module along
        /// with that code.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{codCategoria}", 412)]
        public ActionResult<string> ExcluiRegistroVwbCatClienteAutoservice(string codCategoria) => Ok(modulo.ExcluiRegistroVwbCatClienteAutoservice(codCategoria, new FatCategoriaClienteModulo()));   
        #endregion
    }
}
