/*
 * Serves the lost-sales confirmation screen: a query for lost sales, a bulk update of them, and
 * lookups that fill the company/reseller, seller and region pickers. Each action passes its bound
 * request to a business module it creates on the spot, or to a static method for the seller
 * lookup, and wraps the return value in a 200 response. No action catches exceptions, so a failure
 * goes on to the request pipeline instead of being turned into a status code here.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [Route("Crm/ConfirmacaoVendasPerdidas")]
    [ApiController]
    public class ConfirmacaoVendasPerdidasController : MelveLinControllerBase<ConfirmacaoVendasPerdidasController>
    {
        /// <summary>
        /// The array given to the route attribute names 412 as an extra response status, which the
        /// query's module can signal through an exception rather than through this method.
        /// </summary>
        [HttpPostBeltaro("ConsultaVendasPerdidas", new[] { StatusCodes.Status412PreconditionFailed })]
        public ActionResult<List<ConfirmacaoVendasPerdidasResult>> ConsultaVendasPerdidas(ConfirmacaoVendasPerdidasRequest request)
        {
            return Ok(new ConfirmacaoVendasPerdidasModulo().ConsultaVendasPerdidas(request));
        }

        /// <summary>
        /// The whole list from the request body is handed to the module in one call, and the string
        /// it returns becomes the response body.
        /// </summary>
        [HttpPutBeltaro("ConfirmaVendasPerdidas", new[] { StatusCodes.Status412PreconditionFailed })]
        public ActionResult<string> ConfirmnaVendasPerdidas(List<ConfirmaVendasPerdidasRequest> request)
        {
            return Ok(new ConfirmacaoVendasPerdidasModulo().AlteraVendasPerdidas(request));
        }

        [HttpPostBeltaro("SelRegistroEmpresaRevenda")]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(GerRevendaModulo request)
        {
            // A fresh module instance does the lookup, using the bound request object as its
            // filter together with the fixed arguments 5 and true.
            return Ok(new GerRevendaModulo().SelRegistroGerRevenda(request, 5, true));
        }

        [HttpPostBeltaro("SelRegistroVendedor")]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorModel request)
        {
            return Ok(FatVendedorModulo.SelRegistroVendedor(request, 8, true));
        }

        [HttpPostBeltaro("SelRegistroRegiao")]
        public ActionResult<SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoModel request)
        {
            return Ok(new FatRegiaoModulo().SelRegistroFatRegiao(request, true, 1));
        }

        [HttpPostBeltaro("SelRegistroRegiaoVendedor")]
        public ActionResult<SelRegistro> SelRegistroRegiaoVendedor(SelRegistroFatRegiaoModel request)
        {
            // Same call as the region lookup above; only the third argument differs, 2 here
            // instead of 1.
            return Ok(new FatRegiaoModulo().SelRegistroFatRegiao(request, true, 2));
        }
    }
}
