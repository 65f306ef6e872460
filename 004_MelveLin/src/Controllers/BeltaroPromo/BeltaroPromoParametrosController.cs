/*
 * Exposes HTTP endpoints under BeltaroPromo/Parametros that read, save and replicate promo
 * parameters per company, select company records and return a BeltaroPromoModel. Each action
 * forwards its bound input to a single call on the GerParametroBeltaroPromoModulo field and wraps
 * the result in 200 OK. When that call throws, ExceptionManager.RetornaMensagemDeErro turns the
 * exception into a status code and body, and 500 is used if it gives no status.
 */
using System;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.BeltaroPromo;

namespace MelveLin.Controllers.BeltaroPromo
{
    [Route(rota)]
    [ApiController]
    public class BeltaroPromoParametrosController : ControllerBase
    {
        /// <summary>
        /// Created along with the controller, and ASP.NET Core builds a new controller for each
        /// request by default, so each request gets its own module instance.
        /// </summary>
        private readonly GerParametroBeltaroPromoModulo parametrosModulo = new GerParametroBeltaroPromoModulo();
        /// <summary>
        /// Must stay a constant because the class-level Route attribute needs a compile-time value;
        /// each action route below is appended to it, so ObterRegistro/7 is served at
        /// BeltaroPromo/Parametros/ObterRegistro/7.
        /// </summary>
        private const string rota = "BeltaroPromo/Parametros";

        /// <summary>
        /// The {empresa} segment binds to the int parameter; a segment that isn't an integer fails
        /// model binding, and [ApiController] then answers 400 before the method body runs.
        /// </summary>
        [Route("ObterRegistro/{empresa}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(GerParametroBeltaroPromoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerParametroBeltaroPromoModel> ObterRegistro(int empresa)
        {
            try
            {
                return Ok(parametrosModulo.ObterRegistro(empresa));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // RetornaMensagemDeErro may leave StatusCode null, and the ?? then falls back to
                // 500; otherwise its code and Value are passed through unchanged, and every action
                // in this controller ends the same way.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// With [ApiController], the complex registro parameter is read from the JSON request body,
        /// and the bool that Salvar returns is sent as-is inside the 200 OK.
        /// </summary>
        [Route("Salvar")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> Salvar(GerParametroBeltaroPromoModel registro)
        {
            try
            {
                return Ok(parametrosModulo.Salvar(registro));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [Route("RetornarBeltaroPromoModel")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoModel> RetornarBeltaroPromoModel()
        {
            try
            {
                return Ok(parametrosModulo.RetornarBeltaroPromoModel());
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// [HttpPost] acts the same as AcceptVerbs("POST"); the filter comes from the request body
        /// and the SelRegistro result is returned unchanged.
        /// </summary>
        [Route("SelRegistroEmpresa")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresa(GerEmpresaSelRegistro pFiltro)
        {
            try
            {
                return Ok(parametrosModulo.SelRegistroEmpresa(pFiltro));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        [Route("ReplicarConfiguracao")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ReplicarConfiguracao(ReplicarParametrosModel model)
        {
            try
            {
                return Ok(parametrosModulo.ReplicarConfiguracao(model));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
