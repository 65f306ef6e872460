/*
 * Sends the delivery checklist report for one proposal as a PDF the browser is told to show
 * inline. The company, revenda and proposal keys come from the URL, and failures are mapped to a
 * status and body by the exception manager.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using BeltaroExceptionManager = MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulos;

namespace MelveLin.Controllers.Veiculos.Atendimento.EntregaDoVeiculo
{
    public partial class AgendaEntregaVeiculosController
    {
        #region Botões
        [HttpGet, Route("GeraRelatorioChecklistEntrega/{Empresa}/{Revenda}/{Proposta}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionManager.BeltaroExceptionModel))]
        public ActionResult GeraRelatorioChecklistEntrega(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                RelatorioChecklistEntregaModulo rel = new RelatorioChecklistEntregaModulo(Empresa, Revenda, Proposta);
                var pdfBytes = rel.GeraRelatorio();
                // With Inline set, ToString gives a value like inline; filename=1_2_3.pdf for
                // Empresa 1, Revenda 2 and Proposta 3.
                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"{Empresa}_{Revenda}_{Proposta}.pdf",
                    Inline = true,
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells the browser to keep to the declared application/pdf type instead
                // of guessing a type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                
                return File(pdfBytes, "application/pdf", $"{Empresa}-{Revenda}-{Proposta}.pdf");

            }
            catch (Exception ex)
            {
                var retorno = BeltaroExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Uses the same fallback as the other controllers: a null StatusCode from the
                // mapping becomes 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);

            }
        }
        #endregion
    }
}
