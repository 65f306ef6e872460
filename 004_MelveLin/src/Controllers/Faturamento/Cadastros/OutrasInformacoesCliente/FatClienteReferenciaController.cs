/*
 * Exposes routes under Faturamento/Cadastros/ReferenciaCliente to list, create, alter and delete a
 * client's reference records. Each action builds a new FatClienteReferenciaModulo, so no module
 * state carries over between calls. The list action returns the module's result as it is. The
 * write actions build their own fixed confirmation text instead of passing a module result back.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/ReferenciaCliente")]
    [ApiController]
    public class FatClienteReferenciaController : MelveLinControllerBase<FatClienteReferenciaController>
    {
        [HttpGetBeltaro("ObterListaFatClienteReferencia/{cliente}")]
        public ActionResult<List<FatClienteReferenciaModel>> ObterListaFatClienteReferencia(int cliente)
        {
            return Ok(new FatClienteReferenciaModulo().ObterListaFatClienteReferencia(cliente));
        }

        [HttpPostBeltaro("CriaRegistroFatClienteReferencia")]
        public ActionResult<string> CriaRegistroFatClienteReferencia
            (FatClienteReferenciaModel model)
        {
            new FatClienteReferenciaModulo().CriaRegistroFatClienteReferencia(model);
            // The text is built only after the module call returns, so if the module throws, this
            // message is never sent; the caller receives "Referencia inserido(a) com sucesso!".
            return Ok(String.Format("{0} inserido(a) com sucesso!", "Referencia"));
        }

        [HttpPutBeltaro("AlteraRegistroFatClienteReferencia")]
        public ActionResult<string> AlteraRegistroFatClienteReferencia
            (FatClienteReferenciaEstruturaUpdateModel model)
        {
            // The module takes the new values first and the identifying key second, both read from
            // the one request body.
            new FatClienteReferenciaModulo().AlteraRegistroFatClienteReferencia(model.NovosDadosRegistro, model.IdentificadorRegistro);
            return Ok(String.Format("{0} alterado com sucesso!", "Referencia"));
        }

        [HttpDeleteBeltaro("ExcluiRegistroFatClienteReferencia/{cliente}/{segmento}")]
        public ActionResult<string> ExcluiRegistroFatClienteReferencia
            (int cliente, int segmento)
        {
            // The row is chosen by the cliente and segmento route values; text that does not parse
            // as int fails binding before the module is reached.
            new FatClienteReferenciaModulo().ExcluiRegistroFatClienteReferencia(cliente, segmento);
            return Ok(String.Format("{0} excluído(s) com sucesso!", "Referencia"));
        }
    }
}
