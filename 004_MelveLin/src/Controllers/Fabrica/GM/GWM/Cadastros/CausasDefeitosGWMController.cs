/*
 * Exposes HTTP endpoints to list, insert, change and delete causes of defects, each handing its
 * work to the one CausasDefeitosGWMModulo held by the controller. Change and delete first ask the
 * module's VerificaBanco whether the defeito key from the URL is recognised, and answer 400 with a
 * fixed text if it is not. Any exception raised inside the try blocks is passed to Conexao's
 * RetornaMensagemUsuario, and the resulting text goes back with status 400.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.GWM.Cadastros
{
    [Route("FabricaGM/GWM/Cadastros/CausasDefeitos")]
    [ApiController]

    public class CausasDefeitosGWMController : ControllerBase
    {

        /// <summary>
        /// Created together with the controller instance, so all four actions of that instance
        /// share this module.
        /// </summary>
        private CausasDefeitosGWMModulo modulo = new();

        [AcceptVerbs("GET")]
        [Route("CausasDefeitosGWM")]
        public ActionResult<CausasDefeitosGWMModel> GetCausasDefeitos()
        {
            try
            {
                var relE = modulo.GetCausasDefeitosGWM();
                return Ok(relE);
            }
            catch (Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirCausasDefeitos")]
        public ActionResult PostCausasDefeitos(CausasDefeitosGWMModel modelo)
        {
            try
            {
                modulo.PostCausasDefeitos(modelo);
                // Formats to "Causas Defeitos GWM inserido(a) com sucesso!"; modelo is read from
                // the request body, because [ApiController] binds complex parameters there.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Causas Defeitos GWM"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarCausasDefeitos/{defeito}")]
        public ActionResult PutCausasDefeitos(CausasDefeitosGWMModel model, string defeito)
        {
            // VerificaBanco runs before the try, so an exception it raises is not converted by the
            // catch below. A false result stops the request before UpdateCausasDefeitosGWM is
            // reached. Example: an unrecognised defeito "D1" gives 400 with "Erro ao identificar o
            // campo D1".
            if (modulo.VerificaBanco(defeito) == false)
                return StatusCode(400, $"Erro ao identificar o campo " + defeito);
            try
            {
                modulo.UpdateCausasDefeitosGWM(model, defeito);
                return Ok(string.Format("{0} alterado com sucesso!", "Causas Defeitos GWM"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarCausasDefeitos/{defeito}")]
        public ActionResult DeleteCausasDefeitosGWM(string defeito)
        {
            if (modulo.VerificaBanco(defeito) == false)
                return StatusCode(400, $"Erro ao identificar o campo " + defeito);
            try
            {
                modulo.DeleteCausasDefeitos(defeito);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Causas Defeitos GWM"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

    }

}
