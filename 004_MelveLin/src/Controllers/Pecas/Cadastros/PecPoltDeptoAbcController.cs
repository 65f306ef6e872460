/*
 * Exposes HTTP endpoints for department and ABC-curve policy records. It hands each request to a
 * PecPoltDeptoAbcModulo instance, except the department lookup, which calls GerDepartamento
 * directly. Update and delete first ask VerificaBanco whether the row named by Empresa, Revenda,
 * department and curve exists, and answer 400 without calling the module when it does not. Each
 * action catches its own failures. The department lookup keeps the status code chosen by
 * ExceptionManager, while the other actions always answer 400 with the text built by Conexao.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/PoltDepartamentoClassificacaoAbc")]
    [ApiController]
    public class PecPoltDeptoAbcController : ControllerBase
    {
        /// <summary>
        /// Created with the controller and used by every action below except the department lookup.
        /// </summary>
        private PecPoltDeptoAbcModulo modulo = new PecPoltDeptoAbcModulo();

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        public ActionResult SelRegistroDepartamento(GerDepartamento pFiltro)
        {
            try
            {

                return Ok(GerDepartamento.SelRegistroGerDepartamento(pFiltro, 0, false));

            }
            catch (Exception ErroGeral)
            {
                // RetornaMensagemDeErro yields an ObjectResult whose StatusCode may be null, in
                // which case 500 is used, and whose Value becomes the response body.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ErroGeral);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), retorno.Value);
            }
        }

        [HttpGet]
        [Route("GetPoltDeptoAbc/{Empresa}/{Revenda}")]
        public ActionResult GetPoltDeptoAbc(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetPecPoltDeptoAbc(Empresa, Revenda));
            }
            catch (Exception erro)
            {
                Conexao conexao = Conexao.GetInstance();
                // Unlike the department lookup, this path always answers 400, using the message
                // produced by the shared Conexao instance with an empty second argument.
                return BadRequest(conexao.RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpPost]
        [Route("PostPoltDeptoAbc")]
        public ActionResult PostPoltDeptoAbc(PecPoltDeptoAbcModel model)
        {
            try
            {
                modulo.PostPecPoltDeptoAbc(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Políticas por Departamento e Classificação ABC"));
            }
            catch (Exception erro)
            {
                Conexao conexao = Conexao.GetInstance();
                return BadRequest(conexao.RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpPut]
        [Route("PutPoltDeptoAbc/{Depto}/{Curva}")]
        public ActionResult PutPoltDeptoAbc(PecPoltDeptoAbcModel model, int Depto, char Curva)
        {
            // The route values Depto and Curva name the row as it is stored, while Empresa and
            // Revenda come from the body. The check runs before the try block, so only failures of
            // the update itself reach the handler below.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, Depto, Curva))
            {
                return BadRequest("Erro ao identificar a informação");
            }

            try
            {
                modulo.PutPecPoltDeptoAbc(model, Depto, Curva);

                return Ok(string.Format("{0} alterado com sucesso!", "Políticas por Departamento e Classificação ABC"));
            }
            catch (Exception erro)
            {
                Conexao conexao = Conexao.GetInstance();
                return BadRequest(conexao.RetornaMensagemUsuario(erro, ""));
            }
        }

        [HttpDelete]
        [Route("DeletePoltDeptoAbc/{Empresa}/{Revenda}/{Depto}/{Curva}")]
        public ActionResult DeletePoltDeptoAbc(int Empresa, int Revenda, int Depto, char Curva)
        {
            // All four key parts come from the route here, so the same values both pass the
            // existence check and select the row to remove.
            if (!modulo.VerificaBanco(Empresa, Revenda, Depto, Curva))
            {
                return BadRequest("Erro ao identificar a informação");
            }

            try
            {
                modulo.DeletePecPoltDeptoAbc(Empresa, Revenda, Depto, Curva);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Políticas por Departamento e Classificação ABC"));
            }
            catch (Exception erro)
            {
                Conexao conexao = Conexao.GetInstance();
                return BadRequest(conexao.RetornaMensagemUsuario(erro, ""));
            }
        }
    }
}
