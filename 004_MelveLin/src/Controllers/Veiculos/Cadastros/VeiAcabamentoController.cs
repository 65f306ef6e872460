/*
 * Handles the Acabamento records of one Empresa over HTTP: list, insert, update and delete each
 * forward to one shared VeiAcabamentoModulo field. Each action wraps the outcome as 200 with a
 * fixed Portuguese message, or as 400 with the message built by Conexao. Update and delete first
 * ask the module's VerificaBanco whether the Empresa and Acabamento key is valid, and stop with a
 * warning before touching data when it is not.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    [Route("Veiculos/Cadastros/Acabamento")]
    [ApiController]
    public class VeiAcabamentoController : ControllerBase
    {
        #region PROPERTYS
        /// <summary>
        /// Created along with each controller instance, so every request works with a fresh module.
        /// </summary>
        VeiAcabamentoModulo modulo = new VeiAcabamentoModulo();
        #endregion

        [AcceptVerbs("GET"), Route("GetVeiAcabamento/{Empresa}")]
        public ActionResult<List<VeiAcabamentoModel>> GetVeiAcabamento(int Empresa)
        {
            try
            {
                return Ok(modulo.GetVeiAcabamento(Empresa));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("POST"), Route("PostVeiAcabamento")]
        public ActionResult PostVeiAcabamento(VeiAcabamentoModel model)
        {
            try
            {
                modulo.PostVeiAcabamento(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Acabamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("PUT"), Route("PutVeiAcabamento/{Acabamento}")]
        public ActionResult PutVeiAcabamento(VeiAcabamentoModel model, string Acabamento)
        {
            // The key comes from the route while Empresa comes from the body. This check runs
            // before the try block, so only exceptions from the update itself become the 400
            // message.
            if (!modulo.VerificaBanco(model.Empresa, Acabamento))
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao identificar o campo Código"));
            }
            
            try
            {
                modulo.PutVeiAcabamento(model, Acabamento);
                return Ok(string.Format("{0} alterado com sucesso!", "Acabamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("DELETE"), Route("DeleteVeiAcabamento/{Empresa}/{Acabamento}")]
        public ActionResult DeleteVeiAcabamento(int Empresa, string Acabamento)
        {
            if (!modulo.VerificaBanco(Empresa, Acabamento)){
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao identificar o campo Código"));
            }
            try
            {
                // Reached only after VerificaBanco accepted the same Empresa and Acabamento taken
                // from the route.
                modulo.DeleteVeiAcabamento(Empresa, Acabamento);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Acabamento"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }
    }
}
