/*
 * Handles HTTP requests that read, insert, alter and delete PecEmbalagem records for an empresa,
 * each delegating to PecEmbalagemModulo. Alter and delete first call VerificaBanco and stop with a
 * 400 message when it returns false. Exceptions from the module calls are turned into a message by
 * Conexao.GetInstance().RetornaMensagemUsuario and always answered with status 400.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/Embalagem")]
    [ApiController]
    public class PecEmbalagemController : ControllerBase
    {
        /// <summary>
        /// By default a new controller is created for each request, so this module instance is
        /// never shared between requests.
        /// </summary>
        private PecEmbalagemModulo modulo = new PecEmbalagemModulo();

        [HttpGet("PecEmbalagem/{empresa}")]
        public ActionResult<PecEmbalagemModel> GetEmbalagem(int empresa)
        {
            try
            {
                return Ok(modulo.GetPecEmbalagem(empresa));
            }
            catch (Exception ex)
            {
                var listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, listaMsg);
            }
        }

        [HttpPost("InserirEmbalagem")]
        public ActionResult PostEmbalagem(PecEmbalagemModel model)
        {
            try
            {
                modulo.PostPecEmbalagem(model);
                // The interpolation inserts a fixed literal, so the success body is always the
                // same confirmation text, whatever the module does with the model.
                return Ok($"{"Embalagem"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, listaMsg);
            }
        }

        [HttpPut("AlterarEmbalagem/{empresa}/{idEmbalagem}")]
        public ActionResult PutEmbalagem(PecEmbalagemModel model, int empresa, int idEmbalagem)
        {
            // When VerificaBanco returns false, no update is attempted and the body names the
            // code. For idEmbalagem 7 it reads "Erro ao identificar o campo Código 7".
            if (!modulo.VerificaBanco(empresa, idEmbalagem))
                return StatusCode(400, $"Erro ao identificar o campo Código {idEmbalagem}");

            try
            {
                // Only idEmbalagem reaches the module here; empresa is used for the existence
                // check alone.
                modulo.PutPecEmbalagem(model, idEmbalagem);
                return Ok($"{"Embalagem"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, listaMsg);
            }
        }

        [HttpDelete("DeletarEmbalagem/{empresa}/{idEmbalagem}")]
        public ActionResult DeletePecEmbalagem(int empresa, int idEmbalagem)
        {
            if (!modulo.VerificaBanco(empresa, idEmbalagem))
                return StatusCode(400, $"Erro ao identificar o campo Código {idEmbalagem}");

            try
            {
                // Unlike the update, deletion passes both empresa and idEmbalagem to the module.
                modulo.DeletePecEmbalagem(empresa, idEmbalagem);

                return Ok($"{"Embalagem"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, listaMsg);
            }
        }
    }
}
