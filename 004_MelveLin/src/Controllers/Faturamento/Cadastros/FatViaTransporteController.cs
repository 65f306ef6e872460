/*
 * ASP.NET Core API controller for the via-transporte maintenance screen, which reads, inserts,
 * updates, deletes and searches those records through one FatViaTransporteModulo held in a field.
 * A further action reports whether a revenda's TipoMarca is "P". Most actions turn exceptions into
 * user messages through Conexao.GetInstance().RetornaMensagemUsuario and answer 400. The search
 * action instead lets ExceptionManager choose the status code. Update and delete first confirm the
 * code exists with VerificaBanco and only then call the module.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Net.Http;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Each action's own template is appended to this prefix, so for example the delete action
    /// answers at Faturamento/Cadastros/MntViaTransporte/DeleteMntViaTransporte/{ViaTransporte}.
    /// </summary>
    [Route("Faturamento/Cadastros/MntViaTransporte")]
    [ApiController]
    public class FatViaTransporteController : ControllerBase
    {
        /// <summary>
        /// Built with a null argument when the controller instance is created; ASP.NET Core creates
        /// a controller per request by default, so each request gets its own module.
        /// </summary>
        private FatViaTransporteModulo modulo = new FatViaTransporteModulo(null);

        [HttpGet("ObterInputVisiveis/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // Builds the revenda from the route values, so a lookup failure inside the
                // constructor lands in the catch below as a 400.
                GerRevendaModulo revenda = new GerRevendaModulo(Empresa, Revenda);
                bool resultado = false;

                // Ordinal, case-sensitive comparison: only exactly "P" gives true; "p", null or
                // any other value leaves the default false.
                if (revenda.TipoMarca == "P")
                    resultado = true;

                return Ok(new r<bool>(resultado));
            }
            catch (Exception e)
            {
                // The empty second argument means no extra text is supplied with the exception;
                // the resulting message list becomes the 400 body.
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpGet("MntViaTransporte")]
        public ActionResult<FatViaTransporteModel> GetMntViaTransporte()
        {
            try
            {
                return Ok(modulo.GetFatViaTransporte());
            }
            catch(Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPost("PostMntViaTransporte")]
        public ActionResult PostMntViaTransporte(FatViaTransporteModel model)
        {
            try
            {
                // A 200 with the fixed success text is returned only if PostFatViaTransporte
                // returns without throwing.
                modulo.PostFatViaTransporte(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção das vias de transporte"));
            }
            catch (Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPut("PutMntViaTransporte/{ViaTransporte}")]
        public ActionResult PutMntViaTransporte(FatViaTransporteModel model, int ViaTransporte)
        {
            // This existence check runs outside the try, so an exception thrown by VerificaBanco
            // is not converted to a 400 here; a false result gives a 400 whose text names the
            // code, e.g. code 7 gives "Erro ao identificar o campo Código 7".
            if (!modulo.VerificaBanco(ViaTransporte))
            {
                return StatusCode(400,$"Erro ao identificar o campo Código {ViaTransporte}");
            }
            try
            {
                // The route code is passed separately from the body model.
                modulo.PutFatMntViaTransporte(model, ViaTransporte);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção das vias de transporte"));
            }
            catch (Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }

        }

        [HttpDelete("DeleteMntViaTransporte/{ViaTransporte}")]
        public ActionResult DeleteMntViaTransporte(int ViaTransporte)
        {
            // Same guard as the update: an unknown code stops here before any delete is attempted,
            // and errors from the check itself are not caught.
            if (!modulo.VerificaBanco(ViaTransporte))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {ViaTransporte}");
            }

            try
            {
                modulo.DeleteFatViaTransporte(ViaTransporte);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção das vias de transporte"));
            }
            catch (Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPost("SelRegistroViasTransporte")]
        [ProducesResponseType(200,Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(400,Type = typeof(string))]
        [ProducesResponseType(500,Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroViasTransporte(MelveLin.DTO.Models.Faturamento.FatViaTransporteSelRegistro request)
        {
            try
            {
                return Ok(modulo.ObterSelRegistro(request));
            }
            catch(Exception e)
            {
                // Unlike the other actions, the status comes from the ObjectResult that
                // ExceptionManager builds; when that result carries no status code, 500 is used.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
