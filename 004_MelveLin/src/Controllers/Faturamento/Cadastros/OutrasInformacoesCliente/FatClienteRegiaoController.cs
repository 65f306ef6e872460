/*
 * Serves client region routes under Faturamento/Cadastros/RegiaoCliente. A region lookup runs
 * through FatRegiaoModulo, and a described listing, create, alter and delete each run through a
 * new FatClienteRegiaoModulo per call. The write actions discard the module's work result and
 * answer with a fixed "Região" message. That message is formed only once the module call has
 * returned without throwing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/RegiaoCliente")]
    [ApiController]
    public class FatClienteRegiaoController : MelveLinControllerBase<FatClienteRegiaoController>
    {
        [HttpPostBeltaro("SelRegistroFatRegiao")]
        public ActionResult<SelRegistro> SelRegistroFatRegiao(SelRegistroFatRegiaoModel model)
        {
            // The lookup is always called with false and 3, whatever the request body holds; the
            // segment lookup in this folder passes 0 in the same position.
            return Ok(new FatRegiaoModulo().SelRegistroFatRegiao(model, false, 3));
        }

        [HttpGetBeltaro("ObterClienteRegiaoDescricao/{cliente}")]
        public ActionResult<List<ObterClienteRegiaoDescricaoModel>> ObterClienteRegiaoDescricao(int cliente) {
            // Returns description models for every region of the client, as produced by the
            // module.
            return Ok(new FatClienteRegiaoModulo().ObterClienteRegiaoDescricao(cliente));
        }

        [HttpPostBeltaro("CriaRegistroFatClienteRegiao")]
        public ActionResult<string> CriaRegistroFatClienteRegiao(FatClienteRegiaoModel model) {
            new FatClienteRegiaoModulo().CriaRegistroFatClienteRegiao(model);
            return Ok(String.Format("{0} inserido(a) com sucesso!", "Região")); 
        }

        [HttpPutBeltaro("AlteraRegistroFatClienteRegiao")]
        public ActionResult<string> AlteraRegistroFatClienteRegiao(FatClienteRegiaoEstruturaUpdateModel model) {
            // The new data and the key identifying the existing row are passed to the module as
            // separate arguments, in that order.
            new FatClienteRegiaoModulo().AlteraRegistroFatClienteRegiao(model.NovosDadosRegistro, model.IdentificadorRegistro);
            return Ok(String.Format("{0} alterado com sucesso!", "Região")); 
        }

        [HttpDeleteBeltaro("ExcluiRegistroFatClienteRegiao/{cliente}/{sequencia}")]
        public ActionResult<string> ExcluiRegistroFatClienteRegiao(int cliente, int sequencia) {
            // The row to remove is addressed by cliente and sequencia from the route, in route
            // order.
            new FatClienteRegiaoModulo().ExcluiRegistroFatClienteRegiao(cliente, sequencia);
            return Ok(String.Format("{0} excluído(s) com sucesso!", "Região")); 
        }
    }
}
