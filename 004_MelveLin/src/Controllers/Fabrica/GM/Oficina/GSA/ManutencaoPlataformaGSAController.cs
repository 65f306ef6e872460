/*
 * Handles platform maintenance records keyed by empresa and plataforma through GET, POST, PUT and
 * DELETE endpoints that forward to one ManutencaoPlataformaGSAModulo. PUT and DELETE first call
 * VerificaBanco with both route keys and reply 400 with a message naming them when it returns
 * false, so the module's update or delete runs only for a recognised pair. Exceptions from module
 * calls inside the try blocks become status 400 with the text from Conexao's
 * RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    [Route("FabricaGM/Oficina/GSA/ManutencaoPlataforma")]
    [ApiController]
    public class ManutencaoPlataformaGSAController : ControllerBase
    {

        /// <summary>
        /// One module per controller instance, shared by all four actions.
        /// </summary>
        private ManutencaoPlataformaGSAModulo modulo = new();

        [AcceptVerbs("GET")]
        [Route("ManutencaoPlataformaGSA/{empresa}")]
        public ActionResult<ManutencaoPlataformaGSAModel> GetManutencaoPlataforma(int empresa)
        {
            try
            {
                // empresa comes from the route, so ManutencaoPlataformaGSA/3 reads data for
                // empresa 3. A non-numeric segment makes model binding fail, and [ApiController]
                // answers 400 before this action runs.
                var modelo = modulo.GetManutencaoPlataformaGSA(empresa);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirManutencaoPlataformaGSA")]
        public ActionResult PostManutencaoPlataforma(ManutencaoPlataformaGSAModel model)
        {
            try
            {
                modulo.PostManutencaoPlataformaGSA(model);
                // Yields "Manutenção de Plataforma inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Plataforma"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarManutencaoPlataformaGSA/{empresa}/{plataforma}")]
        public ActionResult PutManutencaoPlataforma(ManutencaoPlataformaGSAModel model, int empresa, int plataforma)
        {
            // Example: an unrecognised pair of empresa 1 and plataforma 2 gives 400 with "Erro ao
            // identificar os campos EMPRESA = 1 e PLATAFORMA = 2". The check sits outside the try,
            // so its own exceptions bypass the catch.
            if (modulo.VerificaBanco(empresa, plataforma) == false)
                return StatusCode(400, $"Erro ao identificar os campos EMPRESA = {empresa} e PLATAFORMA = {plataforma}");
            try
            {
                modulo.PutManutencaoPlataformaGSA(model, empresa, plataforma);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Plataforma"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarManutencaoPlataformaGSA/{empresa}/{plataforma}")]
        public ActionResult DeleteManutencaoPlataforma(int empresa, int plataforma)
        {
            if (modulo.VerificaBanco(empresa, plataforma) == false)
                return StatusCode(400, $"Erro ao identificar os campos EMPRESA = {empresa} e PLATAFORMA = {plataforma}");
            try
            {
                modulo.DeleteManutencaoPlataformaGSA(empresa, plataforma);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Plataforma"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

    }

}
