#region Referencias

using AutoMapper;
using MelveLin.CRM.Compartilhado;
using MelveLin.CRM.Modulo;
using MelveLin.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


#endregion

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Classe responsável por todas as requisições do controller CacRamoAtividade.
    /// </summary>
    [ApiController]
    [Route("CRMPlus/Cadastros/RamoAtividade")]
    public class CacRamoAtividadeController : ControllerBase
    {
        // Instancia o módulo de CacRamoAtividade.
        CacRamoAtividadeModulo modulo = new CacRamoAtividadeModulo(new HonParametroModulo(), null);

        /// <summary>
        /// Returns the code-release flags, the MyLorneren flag and the full list of activity branches
        /// in one anonymous object, so the client must read these four property names rather than
        /// the declared model type.
        /// </summary>
        [HttpGet]
        [Route("{empresa}/{revenda}/{marca}")]
        public ActionResult<CacRamoAtividadeModel> GetRamo(int empresa, int revenda, string marca)
        {
            bool pEhMyhonda = false;
            // These three lookups and the branch list run before the try block, so an exception
            // thrown by any of them is not turned into the 400 message list below.
            bool pLiberarCodigoH3S = modulo.LiberarCodigoH3S(marca);
            bool pLiberarCodigoDCL = modulo.LiberarCodigoDCL(marca);

            List<CacRamoAtividadeModel> pRamos = modulo.GetRamoAtividade();

            // The MyLorneren flag can only be true when the H3S code is released for this brand;
            // otherwise the per-company lookup is skipped entirely.
            try
            {
                // Caso libere o código H3S e use MyLorneren.
                if (pLiberarCodigoH3S && modulo.GetUtilizaMyLorneren(empresa, revenda))
                    pEhMyhonda = true;

                // retorna 200.
                return Ok(new
                {
                    pLiberarCodigoH3S,
                    pEhMyhonda,
                    pLiberarCodigoDCL,
                    pRamos
                });
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                // Any failure becomes a 400 carrying the user-facing messages built from the
                // exception, not a 500.
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        [HttpGet]
        [Route("GetListaCodigoMyLorneren")]
        public ActionResult GetListaCodigoMyLorneren()
        {
            try
            {
                // retorna 200.
                return Ok(modulo.GetListaRamosCodigoMyLorneren());
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        /// <summary>
        /// Success text is fixed; the created record itself is not returned to the caller.
        /// </summary>
        [HttpPost]
        [Route("InserirRamoAtividade")]
        public ActionResult PostRamo(CacRamoAtividadeModel model)
        {
            try
            {
                modulo.PostRamoAtividade(model);

                // retorna 200.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        /// <summary>
        /// The record to change is identified by the route value, not by the model, so the model
        /// may carry a different code for the same row.
        /// </summary>
        [HttpPut]
        [Route("AlterarRamoAtividade/{ramoAtividadeUpdate}")]
        public ActionResult UpdateRamo(CacRamoAtividadeModel model, int ramoAtividadeUpdate)
        {
            // Chama o método para verificar se o valor passado no model existe no banco.
            if (!modulo.VerificaBanco(ramoAtividadeUpdate))
                return StatusCode(StatusCodes.Status400BadRequest, $"O campo Ramo de Atividade {ramoAtividadeUpdate} não foi encontrado " +
                    $" para excluí-lo.");

            // The existence check above runs outside the try, so a database error during it is not
            // converted into the message list.
            try
            {
                modulo.UpdateRamoAtividade(model, ramoAtividadeUpdate);

                // retorna 200.
                return Ok(string.Format("{0} alterado com sucesso!", "Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }

        /// <summary>
        /// A missing branch answers 400 with a single string, unlike the failure path below, which
        /// answers with a list of messages.
        /// </summary>
        [HttpDelete]
        [Route("ExcluirRamoAtividade/{ramoAtividade}")]
        public ActionResult DeleteRamo(int ramoAtividade)
        {
            // Chama o método para verificar se o valor passado no model existe no banco.
            if (!modulo.VerificaBanco(ramoAtividade))
                return StatusCode(StatusCodes.Status400BadRequest, $"O campo Ramo de Atividade {ramoAtividade} não foi encontrado" +
                    $" para excluí-lo.");

            try
            {
                modulo.DeleteRamoAtividade(ramoAtividade);

                // retorna 200.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Ramo de Atividade"));
            }
            catch (Exception ex)
            {
                // retorna 400.
                List<string> pMessageList = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(StatusCodes.Status400BadRequest, pMessageList);
            }
        }
    }
}
