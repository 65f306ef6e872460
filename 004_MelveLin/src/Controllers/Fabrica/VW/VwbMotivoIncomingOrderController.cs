/*
 * Exposes the VwbMotivoIncomingOrder records as list, lookup, create, alter and delete endpoints
 * under Fabrica/VW/VwbMotivoIncomingOrder. Each endpoint passes its input to a
 * VwbMotivoIncomingOrderModulo held in a field and returns the result wrapped in Ok.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MelveLin.Infra.Atributos;

using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;



namespace MelveLin.Controllers.Fabrica.VW
{
    [Route("Fabrica/VW/VwbMotivoIncomingOrder")]
    [ApiController]
    public class VwbMotivoIncomingOrderController : MelveLinControllerBase<VwbMotivoIncomingOrderController>
    {
        private const string rota = "Fabrica/VW/VwbMotivoIncomingOrder";        

        /// <summary>
        /// Built along with the controller, and controllers are created per request by default, so
        /// each request works with a fresh module.
        /// </summary>
        private readonly VwbMotivoIncomingOrderModulo modulo = new VwbMotivoIncomingOrderModulo();

        #region Métodos MelveLin        
        [HttpGetBeltaro("Lista")]
        public ActionResult<List<VwbMotivoIncomingOrderModel>> ListaRegistrosVwbMotivoIncomingOrder() => Ok(modulo.ObterListaVwbMotivoIncomingOrder());

        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbMotivoIncomingOrderModel> ObtemRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderBaseModel identificador) => Ok(modulo.ObterRegistroVwbMotivoIncomingOrder(identificador));

        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderModel registro) => Ok(modulo.CriaRegistroVwbMotivoIncomingOrder(registro));

        /// <summary>
        /// The module takes the new field values first and the identifying key second, both
        /// unpacked from one update body.
        /// </summary>
        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbMotivoIncomingOrder(VwbMotivoIncomingOrderEstruturaUpdateModel registro) => Ok(modulo.AlteraRegistroVwbMotivoIncomingOrder(registro.NovosDadosRegistro, registro.IdentificadorRegistro));

        /// <summary>
        /// Delete takes an integer motivo from the path, while lookup takes its key as a body
        /// model.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{motivo}", 412)]
        public ActionResult<string> ExcluiRegistroVwbMotivoIncomingOrder(int motivo) => Ok(modulo.ExcluiRegistroVwbMotivoIncomingOrder(motivo));
        #endregion
    }
}
