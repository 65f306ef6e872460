/*
 * Exposes ImportarNotaFiscalEletronica, a POST that passes an ImportarNotaFiscalModel to the
 * controller's modulo field and returns its ImportarNotaFiscalResult as 200. The action does not
 * create modulo, so it depends on that field being set before it runs. A null modulo would throw
 * inside the try and be mapped like any other error.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Veiculo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Utils.Model;
using MelveLin.Utils.Enums;

namespace MelveLin.Controllers.Veiculos
{
    public partial class SaidaVeiculosController
    {
        #region Metodos
        /// <summary>
        /// The 500 response type is written with the ExceptionManager namespace prefix because this
        /// file has no using directive for that namespace.
        /// </summary>
        [HttpPost]
        [Route("ImportarNotaFiscalEletronica")]
        [ProducesResponseType(200, Type = typeof(ImportarNotaFiscalResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ImportarNotaFiscalResult> ImportarNotaFiscalEletronica(ImportarNotaFiscalModel model)
        {
            try
            {
                return Ok(modulo.ImportarNotaFiscalEletronica(model));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // ?? 500 covers a null status. Otherwise the code from RetornaMensagemDeErro, such
                // as 412, is sent with its Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion
    }
}
