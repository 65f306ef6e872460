/*
 * Serves HTTP endpoints to read, insert, update and delete agreement types (tipo de convênio) for
 * a company and dealer. Every operation is delegated to one FatTipoConvenioModulo held by the
 * controller. Update and delete first run the module's VerificaBanco on the route keys, and answer
 * 400 with the code when it returns false. Otherwise each action maps any exception from the
 * module to a 400 whose body is the message list from Conexao.RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Controller para tipo de convênio.
    /// </summary>
    [Route("Faturamento/Cadastros")]
    [ApiController]
    public class FatTipoConvenioController : ControllerBase
    {
        
        /// <summary>
        /// Shared by the four actions of the same controller instance.
        /// </summary>
        private FatTipoConvenioModulo modulo = new FatTipoConvenioModulo();


        /// <summary>
        /// Obtém o Tipo Convênio.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("FatTipoConvenio/{empresa}/{revenda}")]
        public ActionResult<FatTipoConvenioModel> GetFatTipoConvenio(int empresa, int revenda)
        {
            try
            {
                // Only an exception produces the 400 below; whatever the module returns is passed
                // straight to Ok.
                return Ok(modulo.GetFatTipoConvenio(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Inserir os dados do Tipo Convênio.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("InserirFatTipoConvenio")]
        public ActionResult PostFatTipoConvenio(FatTipoConvenioModel model)
        {
            try
            {
                modulo.PostFatTipoConvenio(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de Convênio"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Alterar os dados do Tipo Convênio.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("AlterarFatTipoConvenio/{empresa}/{revenda}/{tipoConvenio}")]
        public ActionResult PutFatTipoConvenio(FatTipoConvenioModel model, int empresa, int revenda, int tipoConvenio)
        {
            // Only the route values are checked, and the model's own key fields are not compared
            // with them here. The check sits outside the try, so an exception it throws skips the
            // message-list handling.
            if (!modulo.VerificaBanco(empresa, revenda, tipoConvenio))
            {
                // Example: PUT AlterarFatTipoConvenio/1/2/5 with no identifiable record answers
                // 400 with "Erro ao identificar o campo Código 5" and never calls
                // PutFatTipoConvenio.
                return StatusCode(400, $"Erro ao identificar o campo Código {tipoConvenio}");
            }
            

        
            try
            {
                modulo.PutFatTipoConvenio(model, empresa, revenda, tipoConvenio);
                return Ok(string.Format("{0} alterado com sucesso!", "Tipo de Convênio"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Deletar os dados do Tipo Convênio.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("DeletarFatTipoConvenio/{empresa}/{revenda}/{tipoConvenio}")]
        public ActionResult DeleteFatTipoConvenio(int empresa, int revenda, int tipoConvenio)
        {
            // Same guard as the update, so a delete of an unidentified code returns before
            // DeleteFatTipoConvenio runs.
            if (!modulo.VerificaBanco(empresa, revenda, tipoConvenio))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {tipoConvenio}");
            }

            try
            {
                modulo.DeleteFatTipoConvenio(empresa, revenda, tipoConvenio);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de Convênio"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }
    }
}
