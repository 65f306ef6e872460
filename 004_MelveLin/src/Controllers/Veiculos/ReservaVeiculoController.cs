/*
 * Exposes vehicle reservation operations over HTTP under the Veiculos/Cadastros/ReservaVeiculos
 * route: updating reservation permissions, lookups for departments, sellers and clients, querying,
 * saving and cancelling reservations, and a Salesforce integration call. The controller holds no
 * state: each action either creates a new module instance or calls a static module method, then
 * wraps the result in a 200 response. Apart from IntegraSalesforce, every action follows the same
 * shape, catching any exception and letting ExceptionManager.RetornaMensagemDeErro turn it into a
 * status code and body.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// Because of ApiController, complex parameters on the POST actions are bound from the JSON
    /// body, and a request that fails model binding gets an automatic 400 before the action runs.
    /// </summary>
    [Route("Veiculos/Cadastros/ReservaVeiculos")]
    [ApiController]
    public class ReservaVeiculoController : ControllerBase
    {
        [HttpPost]
        [Route("AtualizaPermissoesReserva")]
        [ProducesResponseType(200, Type = typeof(AtualizaPermissoesReservaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtualizaPermissoesReservaResult> AtualizaPermissoesReserva(AtualizaPermissoesReservaRequest request)
        {

            try
            {
                return Ok(new VeiVeiculoModulo().AtualizaPermissoesReserva(request));
            }

            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides both the HTTP status and the body from the
                // exception. This is the only path that can produce the 412 and 208 responses
                // declared on the actions, because the success branches always return 200.
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                // When the exception manager leaves StatusCode null, the response falls back to
                // 500 but still carries the body it built.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro request)
        {
            try
            {
                // Unlike the neighbouring lookups, this one calls a static method directly,
                // passing the literal 1 and null as extra arguments next to the request.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(request, 1, null));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroDepartamentoVendedorRequest request)
        {
            try
            {
                // A static call. The true flag is passed unchanged to the module, and its effect
                // is decided there.
                return Ok(FatVendedorModulo.SelRegistroDepartamentoVendedor(request, true));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("SelRegistroCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCliente(SelRegistroReservaVeiculoClienteRequest request)
        {
            try
            {
                // A new FatClienteModulo is created for every request. The false flag is passed
                // through to the module.
                return Ok(new FatClienteModulo().SelRegistroReservaVeiculoCliente(request, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("ConsultaReservaVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaReservaVeiculoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaReservaVeiculoModel>> ConsultaReservaVeiculo(ConsultaReservaVeiculoRequest request)
        {
            try
            {
                // The module returns the list that is serialized as the 200 body. Validation
                // failures raised inside the module come back through the catch block, for example
                // as the declared 412.
                return Ok(new VeiVeiculoModulo().ConsultaReservaVeiculo(request));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [HttpGet]
        [Route("ListaTipoReservaUsuario/{empresa}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<TipoReservaUsuarioResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoReservaUsuarioResult>> ListaTipoReservaUsuario(int empresa, int usuario)
        {
            try
            {
                // Both values come from the URL path segments and are bound as ints. With
                // ApiController, a segment that cannot be parsed as an int fails model binding and
                // is answered with 400 before this line runs.
                return Ok(new VeiTipoReservaModulo().ListaTipoReservaUsuario(empresa, usuario));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroReservaVeiculoVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroReservaVeiculoVendedor(SelRegistroReservaVeiculoVendedorRequest pFiltro)
        {
            try
            {
                // The filter is passed with false as the second argument, while
                // SelRegistroVendedor passes true to its own module method.
                return Ok(new VeiVeiculoModulo().SelRegistroReservaVeiculoVendedor(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("SalvaReservaVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaReservaVeiculo(SalvaReservaVeiculoRequest pFiltro)
        {
            try
            {
                // Nothing from the module call is sent back. Success is signalled only by the call
                // returning without throwing.
                new VeiVeiculoModulo().SalvaReservaVeiculo(pFiltro);

                // The body is always this fixed message, whatever the module did.
                return Ok("Reserva atualizado com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("CancelarTodasReservas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarTodasReservas(ConsultaReservaVeiculoRequest request)
        {
            try
            {
                // The same request type as ConsultaReservaVeiculo serves as the filter here, so a
                // filter sent to the query can be reused to cancel every reservation it matches.
                new VeiVeiculoModulo().CancelarTodasReservas(request);

                return Ok("Reservas canceladas com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        [HttpPost]
        [Route("CancelarReservaVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarReservaVeiculo(CancelarReservaVeiculoRequest pFiltro)
        {
            try
            {
                // Both boolean arguments are passed as true. A confirmation that the client must
                // answer can only arrive as an exception that the exception manager maps, for
                // example to the declared 208 with a BeltaroDialogConfirmationModel.
                new VeiVeiculoModulo().CancelarReservaVeiculo(pFiltro, true, true);

                return Ok("Reserva cancelada com sucesso!");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }

        }

        /// <summary>
        /// A custom attribute supplies the POST route here, and no ProducesResponseType is
        /// declared.
        /// </summary>
        [HttpPostBeltaro("IntegraSalesforce")]
        public ActionResult<string> IntegraSalesforce(IntegraSalesforceRequest request)
        {
            // No try/catch surrounds this call, so any exception from the module goes on to the
            // ASP.NET Core pipeline instead of through ExceptionManager. The status and body then
            // depend on the app's own exception handling.
            return Ok(new VeiVeiculoModulo().IntegraSalesforce(request));
        }
    }
}
