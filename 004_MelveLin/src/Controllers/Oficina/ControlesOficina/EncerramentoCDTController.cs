/*
 * Exposes HTTP endpoints under Oficina/ControlesOficina/EncerramentoCDT that read the last CDT
 * date, read the mechanic team, run the automatic CDT closing and read a report configuration.
 * Each action hands its route or body values straight to a module and wraps the result in a 200
 * response. Failures do not escape: every action catches any exception, passes it to
 * ExceptionManager.RetornaMensagemDeErro and answers with the status code it yields, or 500 when
 * it yields none. The two module fields are created with each controller instance and are shared
 * by the actions of that instance.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.EncerramentoCdt;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Controllers.Oficina.ControlesOficina
{
    [Route("Oficina/ControlesOficina/EncerramentoCDT")]
    [ApiController]
    public class EncerramentoCDTController : ControllerBase
    {
        /// <summary>
        /// Shared by EncerrarCDT and ObterConfiguracao; it is built in the field initializer, so
        /// the controller takes no constructor dependencies.
        /// </summary>
        private readonly EncerramentoCdtModulo moduloApplication = new EncerramentoCdtModulo(null);
        /// <summary>
        /// Used only by GetMntEquipeMecanico.
        /// </summary>
        private readonly OfiEquipeMecanicoModulo moduloMecanico = new OfiEquipeMecanicoModulo();


        /// <summary>
        /// Retorna a data do ultimo cdt efetivado na empresa e revenda
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaDataUltimoCDT/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RetornaDataUltimoCDT
        (
            int Empresa,
            int Revenda
        )
        {
            try
            {
                // Unlike the other actions, this one builds its module on each call instead of
                // keeping it in a field.
                var moduloConsulta = new OfiParametroCDTModulo();

                // Ok wraps whatever the module returns without checking it.
                return Ok(moduloConsulta.RetornaDataUltimoCDT(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // The mapped result may carry no status code; the next line then falls back to 500
                // and still sends the mapped body.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetMntEquipeMecanico/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(OfiEquipeMecanicoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiEquipeMecanicoModel> GetMntEquipeMecanico(int empresa, int revenda)
        {
            try
            {
                return Ok(moduloMecanico.GetOfiMntEquipeMecanico(empresa, revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("EncerrarCDT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EncerrarCDT(EncerramentoCDTModel Filtro)
        {
            try
            {
                // The success text is sent only when this call throws nothing. The 208, 400 and
                // 412 responses declared above can arise only from the exception mapping in the
                // catch block.
                moduloApplication.RealizarEncerramentoAutomaticoCdt(Filtro);

                return Ok("Encerramento automático do CDT executado com sucesso");
            }
            catch (Exception ex)
            {
                // Same mapping as the other actions, so a closing failure reaches the client as a
                // status and body instead of an unhandled exception.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Configuracao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PecConfiguracaoRelatorioItensModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConfiguracaoRelatorioItensModel> ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            try
            {
                // Uses the same module instance as EncerrarCDT, keyed by empresa, revenda and
                // usuario from the route.
                return Ok(moduloApplication.ObterConfiguracao(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
