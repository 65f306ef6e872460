/*
 * Groups client segment routes under Faturamento/Cadastros/SegmentoCliente. It offers a segment
 * lookup, a listing, create, alter and delete, and the setting of a default segment. Each action
 * news up its own module, so nothing is shared between requests. Write actions return fixed text
 * that is built only after the module call returns.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;
using System.Transactions;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/SegmentoCliente")]
    [ApiController]
    public class FatClienteSegmentoController : MelveLinControllerBase<FatClienteSegmentoController>
    {
        [HttpPostBeltaro("SelRegistroSegmento")]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroSegmentoRequest model)
        {
            FatSegmentoModulo modulo = new FatSegmentoModulo();
            // The lookup is always called with false and 0; the region lookup passes 3 in that
            // position.
            return Ok(modulo.SelRegistroSegmento(model, false, 0));
        }

        [HttpGetBeltaro("ObterListaFatClienteSegmento/{cliente}")]
        public ActionResult<List<FatClienteSegmentoModel>> ObterListaFatClienteSegmento(int cliente) {
            return Ok(new FatClienteSegmentoModulo().ObterListaFatClienteSegmento(cliente));
        }

        [HttpPostBeltaro("PostFatClienteSegment")]
        public ActionResult<string> PostFatClienteSegment(FatClienteSegmentoModel model) {
            var cliSegmentoModule = new FatClienteSegmentoModulo();
            // Creation goes through PostFatClienteSegmentDescricao, and its route
            // PostFatClienteSegment departs from the CriaRegistro naming of the alter and delete
            // routes, so clients must post to this exact path.
            cliSegmentoModule.PostFatClienteSegmentDescricao(model);
            return Ok(String.Format("{0} inserido(a) com sucesso!", "Segmento")); 
        }

        [HttpPutBeltaro("AlteraRegistroFatClienteSegmento")]
        public ActionResult<string> AlteraRegistroFatClienteSegmento(FatClienteSegmentoEstruturaUpdateModel model) {
            new FatClienteSegmentoModulo().AlteraRegistroFatClienteSegmento(model.NovosDadosRegistro, model.IdentificadorRegistro);
            return Ok(String.Format("{0} alterado com sucesso!", "Segmento")); 
        }

        [HttpDeleteBeltaro("ExcluiRegistroFatClienteSegmento/{cliente}/{segmento}")]
        public ActionResult<string> ExcluiRegistroFatClienteSegmento(int cliente, int segmento) {
            // The segment link is deleted by the cliente and segmento route values, passed in
            // route order.
            new FatClienteSegmentoModulo().ExcluiRegistroFatClienteSegmento(cliente, segmento);
            return Ok(String.Format("{0} excluído(s) com sucesso!", "Segmento")); 
        }

        /// <summary>
        /// This is the only route in this controller that passes an int array, holding 208, to its
        /// Beltaro attribute.
        /// </summary>
        [HttpPostBeltaro("DefinirSegmentoPadrao", new int[] { 208 })]
        public ActionResult<string> DefinirSegmentoPadrao(DefinirSegmentoPadraoRequest model)
        {
            new FatClienteSegmentoModulo().DefinirSegmentoPadrao(model);
            // Unlike the other write actions, the reply does not name Segmento; it is reached only
            // when DefinirSegmentoPadrao returns without throwing.
            return Ok("Ação realizada com sucesso!");
        }
    }
}
