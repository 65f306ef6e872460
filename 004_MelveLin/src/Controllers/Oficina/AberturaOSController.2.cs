/*
 * Adds two POST search endpoints that fill a SelRegistro from a request body. One searches motivos
 * through GerMotivoModulo, scoped to rework; the other searches mechanics through
 * OfiMecanicoModulo. Neither writes a request log, and both turn any exception into the status
 * code and body of the error result from RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http.Extensions;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Oficina
{
    public partial class AberturaOSController
    {
        /// <summary>
        /// Returns the SelRegistro built by the static GerMotivoModulo.SelRegistroMotivo for the
        /// posted filter; false is passed as a fixed second argument.
        /// </summary>
        [HttpPost("SelRegistroMotivoRetrabalho")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<SelRegistro> SelRegistroMotivoRetrabalho([FromBody] GerMotivoSelRegistro request)
        {
            try
            {
                // The search is scoped to rework reasons by passing the OficinaRetrabalho
                // search-user code.
                var selRegistro = GerMotivoModulo.SelRegistroMotivo(request, false, (int)UsuarioBuscaE.OficinaRetrabalho);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result has no status code,
                // HttpStatusE.Sys_InternalProcessingError cast to int is used, which is the same
                // status the attributes declare for the exception model.
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Returns the SelRegistro of OfiMecanico records that match the posted
        /// OfiMecanicoSelRegistro filter.
        /// </summary>
        [HttpPost("SelRegistroMecanicoCotech")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<SelRegistro> SelRegistroMecanicoCotech([FromBody] OfiMecanicoSelRegistro request)
        {
            try
            {
                // A fresh mechanic module is created per call rather than kept as a field; the
                // OficinaMecanicoCotech code scopes which mechanics are returned.
                var selRegistro = new OfiMecanicoModulo().SelRegistroOfiMecanico(request, (int)UsuarioBuscaE.OficinaMecanicoCotech);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the same fallback as the motivo search, so both endpoints report errors the
                // same way.
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }
    }
}
