/*
 * Reads and updates the workshop customer classification models for a given empresa and revenda
 * through OfiClassificacaoClienteModulo. The update first asks the module to check the percentages
 * and writes only if that check returns "Ok". Failures become 400 responses built by Conexao
 * message helpers.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntModeloClassificacaoClienteOficina")]
    [ApiController]
    public class MntModeloClassificacaoClientesOficinaController : ControllerBase
    {
        /// <summary>
        /// Set when the controller is constructed and used by both actions.
        /// </summary>
        private OfiClassificacaoClienteModulo modulo = new OfiClassificacaoClienteModulo();

        [HttpGet, Route("MntModeloClassificacaoClientesOficina/{empresa}/{revenda}")]
        public ActionResult<OfiClassificacaoClienteModel> GetModeloClassificacaoClientes(int empresa, int revenda)
        {
            try
            {
                // The module's result is returned directly with a 200.
                return Ok(this.modulo.GetMntModeloClassificacaoClientesOficina(empresa, revenda));
            }
            catch (Exception e)
            {
                // Every exception becomes a 400 whose body is the list of user messages from
                // Conexao.
                List<string> errors = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errors);
            }
        }

        [HttpPut, Route("UpdateModeloClassificacaoClientesOficina/{Empresa}/{Revenda}")]
        public ActionResult UpdateModeloClassificacaoClientes([FromBody] List<OfiClassificacaoClienteModel> listaModelClassificacao, int Empresa, int Revenda)
        {
            // Validation runs before the try block. Any return other than the exact string "Ok" is
            // treated as a warning message and sent back as a 400, and the update is never
            // attempted.
            var retorno = modulo.VerificaPercentual(listaModelClassificacao);
            if(retorno != "Ok")
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(retorno));
            }  
            try
            {      
                var result = this.modulo.UpdateMntModeloClassificacaoClientesOficina(listaModelClassificacao, Empresa, Revenda);
                // The success text is fixed and does not depend on the update's result.
                return this.Ok($"{"Manutenção de Modelo de Classificação de Clientes da Oficina"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<string> errors = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errors);
            }
        }
    }
}
