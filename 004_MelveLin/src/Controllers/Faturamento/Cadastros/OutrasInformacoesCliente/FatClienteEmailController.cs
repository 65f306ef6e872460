/*
 * Handles HTTP requests for a client's electronic addresses: a read by client, and creation,
 * change and removal of single entries. Every action builds a new FatClienteEmailModulo. The read
 * wraps the route value in a FatClienteEmailRequest. The write actions answer with fixed
 * confirmation text that is sent only after the module call returns without an exception.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Faturamento/Cadastros/EnderecoEletronico")]
    [ApiController]
    public class FatClienteEmailController : MelveLinControllerBase<FatClienteEmailController>
    {
        [HttpGetBeltaro("RetornaListaFatClienteEmailPeloCliente/{cliente}")]
        public ActionResult<FatClienteEmailModel> RetornaListaFatClienteEmailPeloCliente(int cliente)
        {
            // The module takes a request object rather than a bare id, so only Cliente is set here
            // and every other property of that request keeps its default value.
            return Ok(new FatClienteEmailModulo().RetornaListaFatClienteEmailPeloCliente(new FatClienteEmailRequest() { Cliente = cliente }, null));
        }
        [HttpPostBeltaro("CriaRegistroFatClienteEmail")]
        public ActionResult<string> CriaRegistroFatClienteEmail(FatClienteEmailModel model)
        {
            new FatClienteEmailModulo().CriaRegistroFatClienteEmail(model, null);
            return Ok(string.Format("{0} inserido(a) com sucesso!", "Endereço Eletrônico"));
        }
        [HttpPutBeltaro("AlteraRegistroFatClienteEmail")]
        public ActionResult<string> AlteraRegistroFatClienteEmail(FatClienteEmailEstruturaUpdateModel model)
        {
            new FatClienteEmailModulo().AlteraRegistroFatClienteEmail(model.NovosDadosRegistro, model.IdentificadorRegistro, null);
            return Ok(string.Format("{0} alterado com sucesso!", "Endereço Eletrônico"));
        }
        [HttpDeleteBeltaro("ExcluiRegistroFatClienteEmail/{cliente}/{sequencia}")]
        public ActionResult<string> ExcluiRegistroFatClienteEmail(int cliente, int sequencia)
        {
            new FatClienteEmailModulo().ExcluiRegistroFatClienteEmail(cliente, sequencia, null);
            return Ok(string.Format("{0} excluído(s) com sucesso!", "Endereço Eletrônico"));
        }
    }
}
