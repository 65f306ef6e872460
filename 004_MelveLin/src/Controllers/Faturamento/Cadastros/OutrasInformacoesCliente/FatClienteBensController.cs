/*
 * Provides the HTTP endpoints for listing, adding, changing and removing a client's asset records,
 * each one creating a new FatClienteBensModulo per call and passing null as its last argument. The
 * list action returns the module's list as is. The three write actions ignore any module result
 * and reply with a fixed confirmation built with string.Format, which is only reached when the
 * module call does not throw.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/BensCliente")]
    [ApiController]
    public class FatClienteBensController : MelveLinControllerBase<FatClienteBensController>
    {
        [HttpGetBeltaro("ObterRegistroFatClienteBens/{cliente}")]
        public ActionResult<List<FatClienteBensModel>> ObterRegistroFatClienteBens(int cliente)
        {
            return Ok(new FatClienteBensModulo().ObterRegistroFatClienteBens(cliente, null));
        }
        [HttpPostBeltaro("CriaRegistroFatClienteBens")]
        public ActionResult<string> CriaRegistroFatClienteBens(FatClienteBensModel model)
        {
            new FatClienteBensModulo().CriaRegistroFatClienteBens(model, null);
            return Ok(string.Format("{0} inserido(a) com sucesso!", "Bens"));
        }
        [HttpPutBeltaro("AlteraRegistroFatClienteBens")]
        public ActionResult<string> AlteraRegistroFatClienteBens(FatClienteBensEstruturaUpdateModel model)
        {
            new FatClienteBensModulo().AlteraRegistroFatClienteBens(model.NovosDadosRegistro, model.IdentificadorRegistro, null);
            return Ok(string.Format("{0} alterado com sucesso!", "Bens"));
        }
        [HttpDeleteBeltaro("ExcluiRegistroFatClienteBens/{cliente}/{sequencia}")]
        public ActionResult<string> ExcluiRegistroFatClienteBens(int cliente, int sequencia)
        {
            new FatClienteBensModulo().ExcluiRegistroFatClienteBens(cliente, sequencia, null);
            return Ok(string.Format("{0} excluído(s) com sucesso!", "Bens"));
        }
    }
}
