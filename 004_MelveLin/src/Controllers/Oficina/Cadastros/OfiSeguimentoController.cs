/*
 * Exposes workshop segment records and their links to fleet types over HTTP, and delegates all
 * data work to one OfiSeguimentoModulo. Each action catches errors and returns them as 400 with
 * the user message list built by Conexao. Update and delete check the segment code with
 * VerificaBanco first. Deleting a segment is the one action here with an explicit transaction: the
 * module's DbContext opens it, both delete calls receive it, and the controller commits it or
 * rolls it back.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{   
    /// <summary>
    /// The segment name is part of the class route, so GET
    /// Oficina/Cadastros/OfiSeguimento/OfiSeguimento lists segments with no key at all.
    /// </summary>
    [Route("Oficina/Cadastros/OfiSeguimento")]
    [ApiController]
    public class OfiSeguimentoController : ControllerBase
    {   

        private OfiSeguimentoModulo modulo = new OfiSeguimentoModulo();

        #region Selecionar
        [AcceptVerbs("GET")]
        [Route("OfiSeguimento")]
        public ActionResult<OfiSeguimentoModel> GetSeguimento()
        {
            try
            {
                return Ok(modulo.GetOfiSeguimento());
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region Inserir
        [AcceptVerbs("POST")]
        [Route("InserirOfiSeguimento")]
        public ActionResult PostSeguimento(OfiSeguimentoModel model)
        {
            try
            {
                modulo.PostOfiSeguimento(model);
                return Ok($"{"Seguimento"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region Alterar
        [AcceptVerbs("PUT")]
        [Route("AlterarOfiSeguimento/{seguimento}")]
        public ActionResult PutSeguimento(OfiSeguimentoModel model, int seguimento)
        {
            // A false result means the module did not find the code. The 400 text then names it,
            // for example "Erro ao identificar o campo Código 7" for seguimento 7.
            if (!modulo.VerificaBanco(seguimento))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {seguimento}");
            }
            try
            {
                modulo.PutOfiSeguimento(model, seguimento);
                return Ok($"{"Seguimento"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region Deletar
        [AcceptVerbs("DELETE")]
        [Route("DeletarOfiSeguimento/{seguimento}")]
        public ActionResult DeleteSeguimento(int seguimento)
        {
            if (!modulo.VerificaBanco(seguimento))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {seguimento}");
            }
            try
            {
                // Fleet-type links are removed first, passing null for the fleet type, before the
                // segment itself is deleted. Both run in one transaction, so if the second call
                // fails the links are restored with it.
                var transacao = modulo.DbContext.BeginTrasaction();
                modulo.DeleteOfiSeguimentoTipoFrota(seguimento, null, transacao);
                modulo.DeleteOfiSeguimento(seguimento, transacao);
                // The commit is the last step in the try, so the success response is sent only
                // after both deletes have been committed.
                modulo.DbContext.CommitTransaction(transacao);
                return Ok($"{"Seguimento"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                // This is reached on a failure anywhere in the try, including the commit, and it
                // runs before the error message is built.
                modulo.DbContext.RollbackTransaction();
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region OfiTipoFrota
        [AcceptVerbs("GET")]
        [Route("ListasOfiTipoFrota/{seguimento}")]
        public ActionResult<ListasOfiSeguimento> GetListasOfiTipoFrota(int seguimento)
        {
            try
            {
                // GetListas receives the segment code, and the resulting ListasOfiSeguimento goes
                // back unchanged with 200.
                return Ok(modulo.GetListas(seguimento));
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AddOfiSeguimentoTipoFrota")]
        public ActionResult AddSeguimentoTipoFrota(OfiSeguimentoTipoFrotaModel model)
        {
            try
            {
                // The link is created from the posted model alone. No existence check on the
                // segment runs in the controller.
                modulo.PostOfiSeguimentoTipoFrota(model);
                return Ok($"{"Seguimento Tipo Frota"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        /// <summary>
        /// Removal is a POST with a body rather than a DELETE. The model's Seguimento and TipoFrota
        /// select the link to remove, while segment deletion passes null for the fleet type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RemoveOfiSeguimentoTipoFrot")]
        public ActionResult RemoveSeguimentoTipoFrota(OfiSeguimentoTipoFrotaModel model)
        {
            try
            {
                // This call passes no transaction argument, unlike the call in DeleteSeguimento.
                modulo.DeleteOfiSeguimentoTipoFrota(model.Seguimento, model.TipoFrota);
                return Ok($"{"Seguimento Tipo Frota"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion
    }
}
