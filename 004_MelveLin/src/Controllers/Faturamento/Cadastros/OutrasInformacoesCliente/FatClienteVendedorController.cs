/*
 * Maps client salesperson routes under Faturamento/Cadastros/ClienteVendedor: a salesperson
 * lookup, a described listing, create, alter and delete. The lookup calls FatVendedorModulo on the
 * type itself. The other actions each create a FatClienteVendedorModulo. Write actions answer with
 * a fixed "Vendedor" message formed after the module returns.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/ClienteVendedor")]
    [ApiController]
    public class FatClienteVendedorController : MelveLinControllerBase<FatClienteVendedorController>
    {
        [HttpPostBeltaro("SelRegistroVendedor")]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorModel model) {
            // SelRegistroVendedor is static and takes the number before the flag, 9 then false,
            // the reverse of the region and segment lookups' order.
            return Ok(FatVendedorModulo.SelRegistroVendedor(model, 9, false));
        }

        [HttpGetBeltaro("ObterRegistroFatClienteVendedor/{cliente}")]
        public ActionResult<List<FatClienteVendedorDescricaoModel>> ObterRegistroFatClienteVendedor(int cliente) {
            // Returns the module's description models for the client unchanged.
            return Ok(new FatClienteVendedorModulo().ObterRegistroFatClienteVendedor(cliente));
        }

        [HttpPostBeltaro("PostClienteVendedor")]
        public ActionResult<string> PostClienteVendedor(FatClienteVendedorModel model) {
            new FatClienteVendedorModulo().PostClienteVendedor(model);
            return Ok(String.Format("{0} inserido(a) com sucesso!", "Vendedor"));
        }

        [HttpPutBeltaro("AlteraRegistroFatClienteVendedor")]
        public ActionResult<string> AlteraRegistroFatClienteVendedor(FatClienteVendedorEstruturaUpdateModel model) {
            // The new data and the identifier come from the same body and reach the module as
            // separate arguments.
            new FatClienteVendedorModulo().AlteraRegistroFatClienteVendedor(model.NovosDadosRegistro, model.IdentificadorRegistro);
            return Ok(String.Format("{0} alterado com sucesso!", "Vendedor"));
        }

        [HttpDeleteBeltaro("ExcluiRegistroFatClienteVendedor/{cliente}/{empresa}/{revenda}/{vendedor}")]
        public ActionResult<string> ExcluiRegistroFatClienteVendedor(int cliente, int empresa, int revenda, int vendedor) {
            // Deletion needs all four route values, and the module gets them in route order:
            // cliente, empresa, revenda, vendedor.
            new FatClienteVendedorModulo().ExcluiRegistroFatClienteVendedor(cliente, empresa, revenda, vendedor);
            return Ok(String.Format("{0} excluído(s) com sucesso!", "Vendedor"));
        }
    }
}
