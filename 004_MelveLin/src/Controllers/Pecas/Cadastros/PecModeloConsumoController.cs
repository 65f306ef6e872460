/*
 * Handles consumption-model maintenance under "Pecas/Cadastro/PecManutencaoModelosConsumo" and
 * forwards a company's reads and writes to PecModeloConsumoModulo. Change and delete call
 * VerificaBanco with empresa and modelo from the route before touching data. When it returns false
 * they answer 400 with a single plain string. Exceptions from the module calls answer 400 with the
 * list from Conexao.GetInstance().RetornaMensagemUsuario, so clients can receive two different 400
 * body shapes.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/PecManutencaoModelosConsumo")]
    [ApiController]
    public partial class PecModeloConsumoController : ControllerBase
    {
        /// <summary>
        /// One module per controller instance, shared by the existence check and the write within
        /// the same request.
        /// </summary>
        PecModeloConsumoModulo modulo = new PecModeloConsumoModulo();



        [AcceptVerbs("GET")]
        [Route("ManutencaoModelosConsumo/{empresa}")]
        public ActionResult<PecManutencaoModelosConsumoModel> GetMantencaoModelosConsumo(int empresa)
        {
            try
            {
                // Returns the module's result for the company with status 200. Failures become 400
                // with the message list.
                return Ok(modulo.GetPecManutencaoModelosConsumo(empresa));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirPecManutencaoModelosConsumo")]
        public ActionResult PostManutencaoModelosConsumo(PecManutencaoModelosConsumoModel model)
        {
            try
            {
                modulo.PostPecManutencaoModelosConsumo(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Modelos de Consumo"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarPecManutencaoModelosConsumo/{empresa}/{modelo}")]
        public ActionResult PutManutencaoModelosConsumo(PecManutencaoModelosConsumoModel model, int empresa, int modelo)
        {
            if (!modulo.VerificaBanco(empresa, modelo))
            {
                // Example: if modelo 7 is not found, the response is status 400 with the body
                // "Erro ao identificar o Modelo 7".
                return StatusCode(400, $"Erro ao identificar o Modelo {modelo}");
            }

            try
            {
                // This line runs only after VerificaBanco has accepted the company and model pair,
                // so the module is never asked to change a model it did not find.
                modulo.PutManutencaoModelosConsumo(model, empresa, modelo);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Modelos de Consumo"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarPecManutencaoModelosConsumo/{empresa}/{modelo}")]
        public ActionResult DeleteManutencaoModelosConsumo(int empresa, int modelo)
        {
            if (!modulo.VerificaBanco(empresa, modelo))
            {
                return StatusCode(400, $"Erro ao identificar o Modelo {modelo}");
            }

            try
            {
                // Same guard as in the change action: the delete runs only for a pair that
                // VerificaBanco accepted.
                modulo.DeletePecManutencaoModelosConsumo(empresa, modelo);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Modelos de Consumo"));

            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }
    }
}
