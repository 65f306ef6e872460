/*
 * Exposes HTTP endpoints to list, insert, update and delete vehicle subsidies and the periods that
 * belong to each subsidy. Each group uses its own module instance. Update and delete first call
 * VerificaBanco to confirm that the target row exists, answering 400 with a fixed message if it
 * does not. Every caught exception is turned into a user message by the shared Conexao instance
 * and returned with status 400, whatever the cause.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    [ApiController]
    [Route("Veiculos/Cadastros/Financeiro/VeiSubsidio")]
    public class VeiSubsidioController : ControllerBase
    {
        /// <summary>
        /// Module for the subsidy rows themselves; period rows go through the separate module
        /// declared in the region below.
        /// </summary>
        private VeiSubsidioModulo modulo = new VeiSubsidioModulo();

        [AcceptVerbs("GET")]
        [Route("GetVeiSubsidio/{Empresa}")]
        public ActionResult GetVeiSubsidio(int Empresa)
        {
            try
            {
                // Lists all subsidies of the company given in the route.
                var lista = modulo.GetVeiSubsidio(Empresa);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                // Errors are never split by cause here: the user-facing message from the
                // connection singleton is always sent with 400.
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }

        }

        [AcceptVerbs("POST")]
        [Route("PostVeiSubsidio")]
        public ActionResult PostVeiSubsidio(VeiSubsidioModel model)
        {
            try
            {
                modulo.PostVeiSubsidio(model);
                // Reaching this line means the module returned without throwing, so the success
                // text is fixed.
                return Ok("Subsídio inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutVeiSubsidio/{Subsidio}")]
        public ActionResult PutVeiSubsidio(VeiSubsidioModel model, string Subsidio)
        {
            // The company comes from the body and the subsidy key from the route. This check runs
            // outside the try, so an exception it throws does not get the 400 treatment of the
            // catch below.
            if (!modulo.VerificaBanco(model.Empresa, Subsidio))
            {
                return StatusCode(400, "Erro ao identificar o Subsídio");
            }

            try
            {
                // Passing the route key separately lets the module find the stored row even if the
                // body carries a different subsidy value.
                modulo.PutVeiSubsidio(model,Subsidio);
                return Ok("Subsídio alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteVeiSubsidio/{Empresa}/{Subsidio}")]
        public ActionResult DeleteVeiSubsidio(int Empresa, string Subsidio)
        {
            // Delete is refused with 400 when company and subsidy do not match a stored row.
            if (!modulo.VerificaBanco(Empresa, Subsidio))
            {
                return StatusCode(400, "Erro ao identificar o Subsídio");
            }

            try
            {
                modulo.DeleteVeiSubsidio(Empresa, Subsidio);
                return Ok("Subsídio excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        #region Subsidio Período

        /// <summary>
        /// Periods are keyed by company, subsidy and a numeric period, so every period call carries
        /// all three values.
        /// </summary>
        private VeiSubsidioPeriodoModulo moduloSubsidioPeriodo = new VeiSubsidioPeriodoModulo();

        [AcceptVerbs("GET")]
        [Route("GetSubsidioPeriodo/{Empresa}/{Subsidio}")]
        public ActionResult GetSubsidioPeriodo(int Empresa, string Subsidio)
        {
            try
            {
                // Lists only the periods of the given subsidy within the given company.
                var lista = moduloSubsidioPeriodo.GetVeiSubsidioPeriodo(Empresa, Subsidio);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }

        }

        [AcceptVerbs("POST")]
        [Route("PostSubsidioPeriodo")]
        public ActionResult PostSubsidioPeriodo(VeiSubsidioPeriodoModel model)
        {
            try
            {
                moduloSubsidioPeriodo.PostVeiSubsidioPeriodo(model);
                return Ok("Período inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutSubsidioPeriodo/{Periodo}")]
        public ActionResult PutSubsidioPeriodo(VeiSubsidioPeriodoModel model, int Periodo)
        {
            // Company and subsidy come from the body while the period number comes from the route,
            // and all three must match a stored row.
            if (!moduloSubsidioPeriodo.VerificaBanco(model.Empresa, model.Subsidio, Periodo))
            {
                return StatusCode(400, "Erro ao identificar o Período");
            }

            try
            {
                // The route period is passed alongside the model so the module can address the
                // existing row by its stored number.
                moduloSubsidioPeriodo.PutVeiSubsidioPeriodo(model,Periodo);
                return Ok("Período alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteSubsidoPeriodo/{Empresa}/{Subsidio}/{Periodo}")]
        public ActionResult DeleteSubsidioPeriodo(int Empresa, string Subsidio, int Periodo)
        {
            // The same existence check as the update, with all three key parts taken from the
            // route.
            if (!moduloSubsidioPeriodo.VerificaBanco(Empresa, Subsidio, Periodo))
            {
                return StatusCode(400, "Erro ao identificar o Período");
            }

            try
            {
                // Runs only after the existence check passed.
                moduloSubsidioPeriodo.DeleteVeiSubsidioPeriodo(Empresa, Subsidio, Periodo);
                return Ok("Período excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var resultado = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, resultado);
            }
        }

        #endregion
    }
}
