/*
 * Exposes the ValorizacaoOs operations over POST: loading a record, listing, choosing and removing
 * payment methods, and closing it. Each action forwards its request to one ValorizacaoOsDLLModulo.
 * All five actions share one shape: return the module's result as 200, or convert a caught
 * exception into a status code and body through RetornaMensagemDeErro.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile
{
    /// <summary>
    /// This controller derives from ControllerBase rather than MelveLinControllerBase, so it
    /// handles its own errors instead of relying on the shared base.
    /// </summary>
    [Route("ValorizacaoOs")]
    [ApiController]
    public class ValorizacaoOsDLLController : ControllerBase
    {
        /// <summary>
        /// Without an access modifier this field is private. It is created with each controller
        /// instance, and since controllers are built per request, no module state is kept between
        /// calls.
        /// </summary>
        readonly ValorizacaoOsDLLModulo valorizacaoOsDLLModulo = new();

        /// <summary>
        /// MethodGroup lists the groups an action belongs to. CarregarOS is the only action listed
        /// under three groups, while the payment and closing actions are listed under
        /// OficinaPremium alone.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("CarregarOS")]
        [ProducesResponseType(200, Type = typeof(CarregarOsResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarOsResponse> CarregarOS(CarregarOSRequest request)
        {
            try
            {
                return Ok(valorizacaoOsDLLModulo.CarregarOS(request));
            }
            catch (Exception ex)
            {
                // The class is qualified twice because ExceptionManager on its own resolves to the
                // namespace here.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the mapped result has no status code, 500 is used. For example, a result
                // carrying 400 returns 400 with its Value, while one carrying null returns 500
                // with that Value.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("BuscarFormasPagamento")]
        [ProducesResponseType(200, Type = typeof(BuscarFormasPagamentoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarFormasPagamentoResponse> BuscarFormasPagamento(BuscarFormasPagamentoRequest request)
        {
            try
            {
                return Ok(valorizacaoOsDLLModulo.BuscarFormasPagamento(request));
            }
            catch (Exception ex)
            {
                // The error is mapped the same way as in CarregarOS, and a missing status becomes
                // 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("SelecionarFormaPagamento")]
        [ProducesResponseType(200, Type = typeof(SelecionarFormaPagamentoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelecionarFormaPagamentoResponse> SelecionarFormaPagamento(SelecionarFormaPagamentoRequest request)
        {
            try
            {
                return Ok(valorizacaoOsDLLModulo.SelecionarFormaPagamento(request));
            }
            catch (Exception ex)
            {
                // An exception from the selection becomes the mapped status, or 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("RemoverFormaPagamento")]
        [ProducesResponseType(200, Type = typeof(RemoverFormaPagamentoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RemoverFormaPagamentoResponse> RemoverFormaPagamento(RemoverFormaPagamentoRequest request)
        {
            try
            {
                return Ok(valorizacaoOsDLLModulo.RemoverFormaPagamento(request));
            }
            catch (Exception ex)
            {
                // An exception from the removal is converted with the same fallback to 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("EncerrarOs")]
        [ProducesResponseType(200, Type = typeof(EncerrarOsResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EncerrarOsResponse> EncerrarOs(EncerrarOsRequest request)
        {
            try
            {
                return Ok(valorizacaoOsDLLModulo.EncerrarOs(request));
            }
            catch (Exception ex)
            {
                // An exception while closing is mapped the same way, defaulting to 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
