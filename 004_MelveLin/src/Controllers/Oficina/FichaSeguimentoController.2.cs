/*
 * Adds two revenda lookups for FichaSeguimento maintenance that differ only in the type passed to
 * SelRegistroGerRevenda: Empresa for one, Franquia for the other. Each builds a new
 * GerRevendaModulo and hands it the posted filter. Errors become the status and body of the error
 * result, with 500 when no status is set.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Oficina;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.Model;
using MelveLin.Utils;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Oficina
{
    public partial class FichaSeguimentoController
    {
        /// <summary>
        /// The route starts with a slash, so it is used as an absolute path and is not combined
        /// with any controller route prefix.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroEmpresa")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresa(GerRevendaModulo pFiltro)
        {
            try
            {
                // The posted pFiltro is itself a GerRevendaModulo, and it is passed as the filter
                // to a separate new instance; false is a fixed argument.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, Geral.Enumerador.enuGerRevendaTipoRevenda.Empresa, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // Makes the same call as the Empresa lookup, with Franquia as the type.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, Geral.Enumerador.enuGerRevendaTipoRevenda.Franquia, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }
    }
}
