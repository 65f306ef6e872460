/*
 * Exposes HTTP endpoints for workshop section records, keyed by empresa and revenda plus a section
 * code, and hands every call to one OfiSecaoModulo instance. Each action wraps its module call in
 * a try. The four CRUD actions turn any exception into a 400 that carries the user message list
 * from Conexao, while SelRegistroSecao lets ExceptionManager choose both status and body. Update
 * and delete first ask the module whether the key exists, and answer 400 without calling the write
 * when it does not.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// With [ApiController], complex parameters such as OfiSecaoModel bind from the request body,
    /// and an invalid model is answered with 400 before the action runs.
    /// </summary>
    [Route("Oficina/Cadastros")]
    [ApiController]
    public class OfiSecaoController : ControllerBase
    {
        
        /// <summary>
        /// The module is created with the controller, and ASP.NET Core activates a controller per
        /// request by default, so each request gets its own module instance.
        /// </summary>
        private OfiSecaoModulo modulo = new OfiSecaoModulo();

        #region Selecionar
        /// <summary>
        /// For example, GET Oficina/Cadastros/OfiSecao/1/2 binds empresa 1 and revenda 2, and the
        /// module's result goes back unchanged with 200.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("OfiSecao/{empresa}/{revenda}")]
        public ActionResult<OfiSecaoModel> GetSecao(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetSecao(empresa, revenda));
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
        [Route("InserirOfiSecao2")]
        public ActionResult PostSecao(OfiSecaoModel secao)
        {
            try
            {
                modulo.PostSecao(secao);
                // The interpolation only inlines a constant, so the response text is "Seção
                // inserido(a) com sucesso!".
                return Ok($"{"Seção"} inserido(a) com sucesso!");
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
        [Route("AlterarOfiSecao/{empresa}/{revenda}/{secao}")]
        public ActionResult PutSecao(OfiSecaoModel model, int empresa, int revenda, int secao)
        {
            // The existence check sits before the try, so an exception it raises is not turned
            // into the 400 message list by the catch below.
            if (!modulo.VerificaBanco(empresa, revenda, secao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {secao}");
            }
            try
            {
                modulo.PutSecao(model, empresa, revenda, secao);
                return Ok($"{"Seção"} alterado com sucesso!");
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
        [Route("DeletarOfiSecao/{empresa}/{revenda}/{secao}")]
        public ActionResult DeleteSecao(int empresa, int revenda, int secao)
        {
            if (!modulo.VerificaBanco(empresa, revenda, secao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {secao}");
            }
            try
            {
                modulo.DeleteSecao(empresa, revenda, secao);
                return Ok($"{"Seção"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region SelRegistroSecao

        /// <summary>
        ///   Método que retorna os registros das grids OfiSecao
        /// </summary>
        /// <param name="request"></param> 
        [AcceptVerbs("POST")]
        [Route("SelRegistroSecao")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroSecao(OfiSecaoSelRegistro request)
        {
            try
            {
                return Ok(modulo.SelRegistroSecao(request));
            }
            catch (System.Exception ex)
            {
                // RetornaMensagemDeErro builds the response. Its status code is reused, or 500
                // when it is null.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
