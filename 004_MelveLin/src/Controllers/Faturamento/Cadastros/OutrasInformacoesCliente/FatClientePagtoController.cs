/*
 * Exposes HTTP endpoints for a client's payment conditions: lookup, listing, create, update,
 * delete and a bulk registration. Every action hands its input to the one FatClientePagtoModulo
 * field and returns the module's result in a 200 response.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// The route comes from the constant declared below; a const can be used as an attribute
    /// argument because its value is fixed at compile time.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class FatClientePagtoController : MelveLinControllerBase<FatClientePagtoController>
    {
        /// <summary>
        /// Created along with each controller instance and shared by all of that instance's
        /// actions.
        /// </summary>
        private readonly FatClientePagtoModulo modulo = new FatClientePagtoModulo();

        private const string rota = "Faturamento/Cadastros/FatClientePagto";

        [HttpPostBeltaro("SelRegistroClientePagto")]
        public ActionResult<SelRegistro> SelRegistroClientePagto(SelRegistroClientePagtoRequest registro)
        {
            return Ok(modulo.SelRegistroClientePagto(registro));
        }

        [HttpPostBeltaro("RegistraPagamentosCliente", 412)]
        public ActionResult<string> RegistraPagamentosCliente(RegistraPagamentosClienteRequest registro)
        {
            return Ok(modulo.RegistraPagamentosCliente(registro));
        }

        [HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<FatClientePagtoDesCondicaoModel>> ListaRegistrosFatClientePagto(int cliente)
        {
            return Ok(modulo.ObterListaFatClientePagto(cliente));
        }

        [HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroFatClientePagto(FatClientePagtoModel registro)
        {
            return Ok(modulo.CriaRegistroFatClientePagto(registro));
        }

        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroFatClientePagto(FatClientePagtoEstruturaUpdateModel registro)
        {
            // The update wrapper carries the new values and the key of the row to change, which
            // are passed to the module as separate arguments.
            return Ok(modulo.AlteraRegistroFatClientePagto(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// A record is identified by client, company and payment condition together.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{cliente}/{empresa}/{condicao}", 412)]
        public ActionResult<string> ExcluiRegistroFatClientePagto(int cliente, int empresa, int condicao)
        {
            return Ok(modulo.ExcluiRegistroFatClientePagto(cliente, empresa, condicao));
        }
    }
}
