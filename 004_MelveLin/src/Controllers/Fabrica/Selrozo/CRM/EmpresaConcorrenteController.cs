/*
 * Exposes HTTP endpoints that read, insert, update and delete competitor-company records keyed by
 * Empresa and Revenda, plus IdConcorrente for changes. Every action passes its work to the single
 * CacEmpresaConcorrenteModulo held by the controller. Each action wraps the module call in
 * try/catch and turns an exception into a 400 whose body comes from
 * Conexao.GetInstance().RetornaMensagemUsuario. Update and delete first ask the module's
 * VerificaBanco whether the key exists, and return 400 without calling the write method when it
 * does not. Successful writes answer with fixed text messages, not the stored record.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.CRM
{
    /// <summary>
    /// Controller responsável pelas ações da tabela Cac_EmpresaConcorrente
    /// </summary>
    [Route("Fabrica/Selrozo/EmpresaConcorrente")]
    [ApiController]
    public class EmpresaConcorrenteController : ControllerBase
    {
        /// <summary>
        /// All actions of this controller instance use this one module; ASP.NET Core creates a new
        /// controller per request by default, so it is not shared across requests.
        /// </summary>
        private CacEmpresaConcorrenteModulo modulo = new CacEmpresaConcorrenteModulo();

        /// <summary>
        /// Método respónsavel por pesquisar um registro por (Empresa e Revenda)
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCacEmpresaConcorrente/{Empresa}/{Revenda}")]
        public ActionResult<CacEmpresaConcorrenteModel> GetCacEmpresaConcorrente(int Empresa, int Revenda)
        {
            try
            {
                // Whatever the module returns is sent unchanged as the body; no not-found check is
                // made here.
                return Ok(modulo.GetCacEmpresaConcorrente(Empresa, Revenda));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por inserir um novo registro
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("PostCacEmpresaConcorrente")]
        public ActionResult PostCacEmpresaConcorrente(CacEmpresaConcorrenteModel model)
        {
            try
            {
                // model is bound from the request body, as [ApiController] infers for complex
                // parameters.
                modulo.PostCacEmpresaConcorrente(model);
                // The response carries only a confirmation string, so a client that needs the new
                // record's keys has to query again.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Empresa Concorrete"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por alterar um registro
        /// </summary>
        /// <param name="model"></param>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="IdConcorrente"></param>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("PutCacEmpresaConcorrente/{Empresa}/{Revenda}/{IdConcorrente}")]
        public ActionResult PutCacEmpresaConcorrente(CacEmpresaConcorrenteModel model,
                                     int Empresa, int Revenda, int IdConcorrente)
        {
            // Existence check on the three-part key; when it returns false the action ends with
            // 400 naming IdConcorrente, e.g. "Erro ao identificar o campo Código 7" for
            // PutCacEmpresaConcorrente/1/2/7.
            if (!modulo.VerificaBanco(Empresa, Revenda, IdConcorrente))
            {
                return BadRequest($"Erro ao identificar o campo Código {IdConcorrente}");
            }

            try
            {
                // The path values, not fields inside model, identify the row to change.
                modulo.PutCacEmpresaConcorrente(model, Empresa, Revenda, IdConcorrente);
                return Ok(string.Format("{0} alterado com sucesso!", "Empresa Concorrente"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por excluir um registro
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="IdConcorrente"></param>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteCacEmpresaConcorrente/{Empresa}/{Revenda}/{IdConcorrente}")]
        public ActionResult DeleteCacEmpresaConcorrente(int Empresa, int Revenda,
                                                    int IdConcorrente)
        {
            // Same existence gate as the update: the delete runs only once VerificaBanco confirms
            // the key.
            if (!modulo.VerificaBanco(Empresa, Revenda, IdConcorrente))
            {
                return BadRequest($"Erro ao identificar o campo Código {IdConcorrente}");
            }

            try
            {
                modulo.DeleteCacEmpresaConcorrente(Empresa, Revenda, IdConcorrente);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Empresa Concorrente"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
    }
}
