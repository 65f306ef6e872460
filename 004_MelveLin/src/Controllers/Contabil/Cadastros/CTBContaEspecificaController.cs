using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    /// <summary>
    /// The routes are under Parametros, not Cadastros, and the actions work on the closing-account
    /// settings module.
    /// </summary>
    [Route("Contabilidade/Parametros/ContaEspecifica")]
    [ApiController]
    public class CTBContaEspecificaController : ControllerBase
    {
        /// <summary>
        /// This module serves every action except GetContaContabil, which makes its own account
        /// module.
        /// </summary>
        private CTBContaEncerramentoModulo modulo = new CTBContaEncerramentoModulo();

        [HttpGet]
        [Route("GetContaContabil/{Empresa}/{Revenda}")]
        public ActionResult<CTBContaDividido> GetContaContabil(int Empresa, int Revenda)
        {
            try
            {
                CTBContaModulo moduloCTB = new CTBContaModulo();
                // The third argument is fixed at 1 for this lookup.
                var retorno = moduloCTB.GetCTBContaCompacta(Empresa, Revenda, 1);


                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Retorna o model de Conta Especifica, solicitado.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetContaEspecifica/{Empresa}/{Revenda}")]
        public ActionResult<CTBContaEncerramentoModel> GetContaEspecifica(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetCTBContaEncerramento(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Inseri de acordo com as informaçoẽs passadas no model os valores na tabela.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostContaEspecifica")]
        public ActionResult PostContaEspecifica(CTBContaEncerramentoModel model)
        {
            try
            {
                modulo.PostCTBContaEncerramento(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manuteção de Conta Especifica"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Altera a informação solicitada através dos campos do model passado, caso nao seja localizado informação correspode na tabela dara o retorno 400 e a mensagem para usuario
        /// que a informação nao foi encontrada.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut]
        [Route("PutContaEspecifica")]
        public ActionResult PutContaEspecifica(CTBContaEncerramentoModel model)
        {
            // The check runs before the try block, so an exception thrown while checking is not
            // turned into the user message and leaves the action unhandled.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda))
            {
                // A missing company and dealership pair gives a 400 with a fixed text instead of
                // an attempt to update.
                return StatusCode(400, "Informação não encontrada.");
            }

            try
            {
                modulo.PutCTBContaEncerramento(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Manuteção de Conta Especifica"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Exclui a informação solicitada, caso nao seja localizado informação correspode na tabela dara o retorno 400 e a mensagem para usuario
        /// que a informação nao foi encontrada.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteContaEspecifica/{Empresa}/{Revenda}")]
        public ActionResult DeleteContaEspecifica(int Empresa, int Revenda)
        {
            // Deletion is refused with 400 when no record exists for this company and dealership,
            // and the existence check runs outside the try block.
            if (!modulo.VerificaBanco(Empresa, Revenda))
            {
                return StatusCode(400, "Informação não encontrada.");
            }

            try
            {
                modulo.DeleteCTBContaEncerramento(Empresa, Revenda);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manuteção de Conta Especifica"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }
    }
}
