/*
 * Exposes HTTP endpoints for mechanic efficiency records. They read general data per empresa and
 * revenda, insert, update and delete records, query efficiency data, and update a motivo/ação,
 * with lookup lists of mechanics and departments alongside. Each action forwards its route or body
 * values to a module call and wraps the result in a 200 response. In the actions that have a try
 * block, failures go through ExceptionManager.RetornaMensagemDeErro, which yields an ObjectResult
 * whose status and value are sent back to the client.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// The base class is generic over this controller type. Routes below sit under the singular
    /// Oficina/Cadastro prefix, while the other controllers here use Cadastros.
    /// </summary>
    [ApiController]
    [Route("Oficina/Cadastro/OfiEficienciaMecanico")]
    public class OfiEficienciaMecanicoController : MelveLinControllerBase<OfiEficienciaMecanicoController>
    {
        /// <summary>
        /// Both modules are created with the controller. ASP.NET Core builds a controller per
        /// request by default, so no module instance is shared between requests.
        /// </summary>
        private readonly OfiEficienciaMecanicoModulo modulo = new OfiEficienciaMecanicoModulo();
        /// <summary>
        /// Used only by SelRegistroDepartamento.
        /// </summary>
        private readonly GerDepartamentoModulo gerDepartamentoModulo = new GerDepartamentoModulo();

        [HttpGet]
        [Route("GetMecanico/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<OfiEficienciaMecanicoAux>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiEficienciaMecanicoAux>> GetDadosGerais(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetDadosGerais(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult. Its StatusCode is
                // int?, so GetValueOrDefault(500) turns a missing code into 500, while a set code
                // such as 412 is kept as 412.
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpPost]
        [Route("SelecionaMecanico")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelOfiNomeMecanico(OfiMecanicoModulo pFiltro)
        {
            try
            {
                // A fresh OfiMecanicoModulo is built on each call, and the bound filter is itself
                // an OfiMecanicoModulo read from the request body.
                OfiMecanicoModulo mecModulo = new OfiMecanicoModulo();
                // The three trailing literals are fixed for this endpoint, and callers cannot
                // change them.
                return Ok(mecModulo.SelOfiNomeMecanico(pFiltro, "Mecanico", true, "MECANICO"));
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpPost]
        [Route("InserirEficienciaMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostEficienciaMecanico(OfiEficienciaMecanicoModel model)
        {
            try
            {
                // The success text is sent only after the module returns without throwing, which
                // yields "Eficiencia Mecanico inserido(a) com sucesso!".
                modulo.PostEficienciaMecanico(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Eficiencia Mecanico"));
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpPut]
        [Route("AlteraEficienciaMecanico/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutEficienciaMecanico(OfiEficienciaMecanicoModel model, int mecanico)
        {
            try
            {
                // The mecanico code comes from the route, separately from the body model, and both
                // are passed to the module.
                modulo.PutEficienciaMecanico(model, mecanico);
                return Ok(string.Format("{0} alterado com sucesso!", "Eficiencia Mecanico"));
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpDelete]
        [Route("DeletarEficienciaMecanico/{NroRegistro}/{Empresa}/{Revenda}/{Mecanico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteEficienciaMecanico(int NroRegistro, int Empresa, int Revenda, int Mecanico)
        {
            try
            {
                // The record is identified by all four route segments, passed in the order
                // NroRegistro, Empresa, Revenda, Mecanico.
                modulo.DeleteEficienciaMecanico(NroRegistro, Empresa, Revenda, Mecanico);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Delete Eficiencia Mecanico"));
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpGet("SelRegistroDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // The SelRegistro is returned directly, and ActionResult<T> converts it implicitly
                // into a 200 result. The two true flags are passed unchanged to the department
                // module.
                return gerDepartamentoModulo.SelRegistroDepartamento(Empresa, Revenda, true, true);
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        [HttpPost("ObterDadosConsulta")]
        [ProducesResponseType(200, Type = typeof(List<OfiEficienciaDadosOSResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiEficienciaDadosOSResponse>> ObterDadosConsulta(OfiEficienciaDadosRequest request)
        {
            try
            {
                // The filter comes from the POST body, so it can carry more fields than route
                // segments would.
                return Ok(modulo.ObterDadosConsulta(request));
            }
            catch (Exception ex)
            {
                ObjectResult x = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(x.StatusCode.GetValueOrDefault(500), x.Value);
            }
        }

        /// <summary>
        /// This action uses HttpPostBeltaroAttribute in place of the HttpPost/Route pair used
        /// elsewhere. It has no try/catch, so module exceptions are not passed through
        /// RetornaMensagemDeErro here.
        /// </summary>
        [HttpPostBeltaroAttribute("AtualizarMotivoAcaoControleEficienciaRennotia")]
        public ActionResult<string> AtualizarMotivoAcaoControleEficienciaRennotia(AtualizacaoAcaoMotivoRequest request)
        {
            return Ok(modulo.AtualizarMotivoAcaoControleEficienciaRennotia(request));
        }
    }
}
