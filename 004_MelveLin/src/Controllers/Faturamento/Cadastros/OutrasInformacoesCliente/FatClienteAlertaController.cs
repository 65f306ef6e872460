/*
 * Exposes create, read, update and delete HTTP endpoints for a client's alert records under one
 * route prefix, each action handing its input straight to a freshly constructed
 * FatClienteAlertaModulo. Reads return the module's result. The write actions ignore any value the
 * module returns and answer with a fixed confirmation text, which reaches the caller only when the
 * module call returns without throwing.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/AlertaCliente")]
    [ApiController]
    public class FatClienteAlertaController : MelveLinControllerBase<FatClienteAlertaController>
    {
        [HttpGetBeltaro("ObterRegistrosFatClienteAlerta/{cliente}")]
        public ActionResult<FatClienteAlertaModel> ObterRegistrosFatClienteAlerta(int cliente)
        {
            // The route segment cliente is the only key for this read, so one call returns
            // whatever the module gathers for that client.
            return Ok(new FatClienteAlertaModulo().ObterRegistrosFatClienteAlerta(cliente, null));
        }
        [HttpPostBeltaro("CriaRegistroFatClienteAlerta")]
        public ActionResult<string> CriaRegistroFatClienteAlerta(FatClienteAlertaModel model)
        {
            new FatClienteAlertaModulo().CriaRegistroFatClienteAlerta(model, null);
            return Ok(string.Format("{0} inserido(a) com sucesso!", "Alerta Cliente"));
        }
        [HttpPutBeltaro("AlteraRegistroFatClienteAlerta")]
        public ActionResult<string> AlteraRegistroFatClienteAlerta(FatClienteAlertaEstruturaUpdateModel model)
        {
            // The update body carries both the new values and the identifier of the record to
            // change, and they are passed on in that order.
            new FatClienteAlertaModulo().AlteraRegistroFatClienteAlerta(model.NovosDadosRegistro, model.IdentificadorRegistro, null);
            return Ok(string.Format("{0} alterado com sucesso!", "Alerta Cliente"));
        }
        [HttpDeleteBeltaro("ExcluiRegistroFatClienteAlerta/{cliente}/{sequencia}")]
        public ActionResult<string> ExcluiRegistroFatClienteAlerta(int cliente, int sequencia)
        {
            new FatClienteAlertaModulo().ExcluiRegistroFatClienteAlerta(cliente, sequencia, null);
            return Ok(string.Format("{0} excluído(s) com sucesso!", "Alerta Cliente"));
        }
    }
}
