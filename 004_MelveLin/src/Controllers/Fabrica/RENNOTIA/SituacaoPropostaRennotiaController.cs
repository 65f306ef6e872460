/*
 * Exposes proposal-situation operations: one GET that lists situations for an empresa and revenda,
 * and two POSTs that take the same AlterarStatusPropostaRennotiaRequest, one to save the situation
 * and one to check the vehicle category. Each action returns the service result through Ok and
 * does not catch exceptions itself.
 */
#pragma warning disable
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica/RENNOTIA/SituacaoProposta")]
    [ApiController]
    public class SituacaoPropostaRennotiaController : MelveLinControllerBase<SituacaoPropostaRennotiaController>
    {
        /// <summary>
        /// Both service objects are created together with the controller instead of being injected,
        /// so each controller instance gets its own pair.
        /// </summary>
        private readonly RennotiaIntegracaoSituacaoPropostaService situacaoPropostaService =
               new RennotiaIntegracaoSituacaoPropostaService();

        private readonly RennotiaIntegracaoEnvioPropostaSituacaoService envioSituacaoPropostaService =
               new RennotiaIntegracaoEnvioPropostaSituacaoService();

        [Infra.Atributos.HttpGetBeltaro("ObterListaSituacaoProposta", 412)]
        public ActionResult<List<RennotiaSituacaoPropostaModel>> ObterListaSituacaoProposta(int empresa, int revenda)
        {
            return Ok(situacaoPropostaService.ObtemListaSituacaoProposta(empresa, revenda));
        }

        [Infra.Atributos.HttpPostBeltaro("SalvarSituacaoProposta", 412)]
        public ActionResult<string> SalvarSituacaoPropostaRennotia(AlterarStatusPropostaRennotiaRequest request)
        {
            // Saving and the category check share envioSituacaoPropostaService and the same
            // request type, but in this controller neither call depends on the other.
            return Ok(envioSituacaoPropostaService.SalvarSituacaoPropostaRennotia(request));
        }

        [Infra.Atributos.HttpPostBeltaro("VerificarCategoriaEspecificaoVeiculoRennotia", 412)]
        public ActionResult<string> VerificarCategoriaEspecificaoVeiculoRennotia(AlterarStatusPropostaRennotiaRequest request)
        {
            return Ok(envioSituacaoPropostaService.VerificarCategoriaEspecificaoVeiculoRennotia(request));
        }
    }
#pragma warning restore
}
