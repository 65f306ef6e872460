/*
 * Serves endpoints under FluxoAtendimento/TestDriveFluxoAtendimento that list brands, models and
 * reasons a test drive did not happen. They also save, delete and read a contact's test-drive
 * records. Every action goes through one CacContatoTestDriveModulo held in a field. Saving also
 * calls the GM CRM integration once the record is stored. All failures pass through
 * ExceptionManager, and 500 is used when it sets no status.
 */
using MelveLin.Application;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/TestDriveFluxoAtendimento")]
    [ApiController]
    public class TestDriveFluxoAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Set by a field initializer, so a new module comes with each controller instance. By
        /// default ASP.NET Core creates one controller per request, so actions never share it
        /// across requests.
        /// </summary>
        private readonly CacContatoTestDriveModulo Modulo = new CacContatoTestDriveModulo();

        [AcceptVerbs("GET")]
        [Route("GetMarca")]
        [ProducesResponseType(200, Type = typeof(List<GerMarcaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMarcaModel>> GetMarcaTestDriveFaa()
        {
            try
            {
                return Ok(Modulo.GetMarcaTestDriveFaa());
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<MarcaModeloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MarcaModeloModel>> GetModeloTestDriveFaa(int empresa, string marca, int? opcaoIndex)
        {
            try
            {
                return Ok(Modulo.GetModeloTestDriveFaa(empresa, marca, opcaoIndex));
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetMotivoNaoRealizacao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ComboGerMotivo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComboGerMotivo> GetMotivoNaoRealizacaoTestDriveFaa(int empresa, int revenda)
        {
            try
            {
                // Only empresa and revenda from the route take part in the lookup.
                return Ok(Modulo.GetMotivoNaoRealizacaoTestDriveFaa(empresa, revenda));
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravaRegistroTestDriveFaa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarRegistroTestDriveFaa(CacContatoGravarTestDriveFaaModel model)
        {
            try
            {
                // A new integration object is built on every save, before the record is written.
                IntegracaoCrmGM integracaoGMA = new IntegracaoCrmGM();
                // The record is written before the integration runs. If RealizaIntegracaoCrmGm
                // throws, the record stays saved and the client still gets the error response.
                Modulo.GravarRegistroTestDriveFaa(model);
                integracaoGMA.RealizaIntegracaoCrmGm(model, 8); // ID 8 TestDrive
                return Ok("Registro realizado com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluirRegistroTestDriveFaa/{empresa}/{revenda}/{contato}/{sequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirRegistroTestDriveFaa(int empresa, int revenda, long contato, int sequencia)
        {
            try
            {
                // A record is picked by all four route values. Contato is a long, so it must fit
                // Int64 or route binding fails.
                Modulo.ExcluirRegistroTestDriveFaa(empresa, revenda, contato, sequencia);
                return Ok("Registro excluído com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [HttpGet, Route("ObterTestDriveFaa/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<CacContatoTestDriveFaaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacContatoTestDriveFaaModel>> ObterTestDriveFaa(int empresa, int revenda, long contato)
        {
            try
            {
                // Returns the records of one contact, found by company, revenda and contact
                // number.
                var retorno = Modulo.ObterDadosTestDriveFaa(empresa, revenda, contato);

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
