/*
 * Exposes vehicle-information lookups as ASP.NET Core endpoints, each keyed by a chassis number
 * for a given Empresa and Revenda pair. Each Clara action builds a new
 * RennotiaClaraInformacaoVeiculoModulo from that request's Empresa and Revenda, calls one module
 * method with the Chassi and returns the result as 200. SelRegistroModelo instead reuses a module
 * the constructor creates. Every action catches any exception and hands it to
 * ExceptionManager.RetornaMensagemDeErro, then replies with that result's status code and body,
 * using 500 when no code is set.
 */
using MelveLin.Application.Fabrica.RENNOTIA.GarantiaClara;
using MelveLin.Controllers;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA.Clara
{
    [Route("Fabrica/RENNOTIA/RennotiaClaraInformacaoVeiculo")]
    [ApiController]
    public partial class RennotiaClaraInformacaoVeiculoController : MelveLinControllerBase<RennotiaClaraInformacaoVeiculoController>
    {
        private readonly VeiVeiculoModulo _veiVeiculoModulo;
        /// <summary>
        /// Built once in the constructor and reused by SelRegistroModelo for every call this
        /// controller instance handles; the Clara actions do not use it.
        /// </summary>
        private readonly VeiModeloModulo _veiModeloModulo;

        /// <summary>
        /// The modules are created with new instead of being taken as constructor parameters, so
        /// the framework can build this controller without any service registrations for them.
        /// </summary>
        public RennotiaClaraInformacaoVeiculoController()
        {
            _veiVeiculoModulo = new VeiVeiculoModulo();
            _veiModeloModulo = new VeiModeloModulo();
        }

        [HttpPost("SelRegistroModelo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest request)
        {
            try
            {
                // The request is passed through unchanged; because the class has [ApiController],
                // this complex parameter is bound from the JSON body even without [FromBody].
                return Ok(_veiModeloModulo.SelRegistroModelo(request));
            }
            catch (System.Exception ex)
            {
                // The mapper turns the exception into an ObjectResult whose StatusCode is
                // nullable. Its code and Value are copied into a new response so the client sees
                // the mapped status, for example 412 for a failed precondition, and 500 when the
                // mapper leaves the code null.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [HttpPost("VehicleHeaderExtension")]
        [ProducesResponseType(typeof(RennotiaClaraVehicleHeaderResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraVehicleHeaderResponse> VehicleHeaderExtension([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                // A fresh module is built per call because it is bound to this request's Empresa
                // and Revenda, so no company or dealer context carries over between requests.
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Only Chassi selects the vehicle here; Empresa and Revenda were already fixed
                // when the module was constructed.
                return Ok(claraModulo.VehicleHeaderExtension(request.Chassi));

            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same error mapping as the other actions: the mapped status is kept, or 500 is
                // used when the mapper leaves it null.
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        /// <summary>
        /// Clients call the route name WarrantyCoverageExtension, not the C# method name, so
        /// renaming the method does not change the URL.
        /// </summary>
        [HttpPost("WarrantyCoverageExtension")]
        [ProducesResponseType(typeof(RennotiaClaraCoberturaGarantiaResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraCoberturaGarantiaResponse> ExtensaoCoberturaGarantia([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Returns the warranty coverage data the module finds for this chassis under the
                // module's company and dealer.
                return Ok(claraModulo.ExtensaoCoberturaGarantia(request.Chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [HttpPost("ExtensaoContratoServico")]
        [ProducesResponseType(typeof(RennotiaClaraContratoServicoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraContratoServicoResponse> ExtensaoContratoServico([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Returns the service contract data for the chassis, with the module scoped the
                // same way as in the other actions.
                return Ok(claraModulo.ExtensaoContratoServico(request.Chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [HttpPost("ExtensaoMedidaCampo")]
        [ProducesResponseType(typeof(RennotiaClaraMedidaCampoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraMedidaCampoResponse> ExtensaoMedidaCampo([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Returns the field measure data for the chassis under the body's Empresa and
                // Revenda.
                return Ok(claraModulo.ExtensaoMedidaCampo(request.Chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        /// <summary>
        /// The English route ClaimHistoryExtension is served by the module method
        /// ExtensaoHistoricoReclamacao.
        /// </summary>
        [HttpPost("ClaimHistoryExtension")]
        [ProducesResponseType(typeof(RennotiaClaraHistoricoReclamacaoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraHistoricoReclamacaoResponse> ClaimHistoryExtension([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Returns the claim history for this chassis as the module builds it.
                return Ok(claraModulo.ExtensaoHistoricoReclamacao(request.Chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        [HttpPost("ActivePreAuthorizationExtension")]
        [ProducesResponseType(typeof(RennotiaPreAutorizacaoAtivaResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]//pré-condição falhou
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaPreAutorizacaoAtivaResponse> ActivePreAuthorizationExtension([FromBody] RennotiaClaraInformacaoVeiculoBaseModel request)
        {
            try
            {
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(request.Empresa, request.Revenda);
                // Returns the active pre-authorization data for the chassis through the
                // per-request module.
                return Ok(claraModulo.ActivePreAuthorizationExtension(request.Chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        /// <summary>
        /// Unlike the POST actions, this one reads empresa, revenda and chassi from the URL. With
        /// [ApiController], a segment that cannot bind to int produces an automatic 400 before the
        /// method runs.
        /// </summary>
        [HttpGet("ObterInfoVeiculos/{empresa}/{revenda}/{chassi}")]
        [ProducesResponseType(typeof(DetalhesReclamacaoClaraResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaClaraInfoVeiculoGeralModel> ObterInfoVeiculos(int empresa, int revenda, string chassi)
        {
            try
            {
                // The module is built from route values rather than a body, but it is scoped to
                // one company and dealer exactly as in the POST actions.
                var claraModulo = new RennotiaClaraInformacaoVeiculoModulo(empresa, revenda);
                // Returns the general vehicle information the module gathers for the chassis.
                return Ok(claraModulo.ObterInfoVeiculos(chassi));
            }
            catch (System.Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
