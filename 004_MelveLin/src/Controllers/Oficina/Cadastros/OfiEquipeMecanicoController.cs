/*
 * Serves CRUD endpoints for mechanic teams scoped by empresa and revenda, plus a flag telling the
 * client whether to show a matrícula input. Actions delegate to OfiEquipeMecanicoModulo, or to
 * GerRevendaModulo for the flag, and answer 200 with data or a fixed success text. Errors go
 * through Conexao.GetInstance().RetornaMensagemUsuario, which turns the exception into a list of
 * messages sent with status 400. Update and delete first call VerificaBanco for the team code and
 * stop with a 400 text when it returns false.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [ApiController]
    [Route("Oficina/Cadastros/MntEquipeMecanico")]
    public class OfiEquipeMecanicoController : ControllerBase
    {
        /// <summary>
        /// The module is created with the controller instance and used by every action.
        /// </summary>
        OfiEquipeMecanicoModulo modulo = new OfiEquipeMecanicoModulo();

        [HttpGet]
        [Route("GetMntEquipeMecanico/{empresa}/{revenda}")]
        public ActionResult<OfiEquipeMecanicoModel> GetMntEquipeMecanico(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetOfiMntEquipeMecanico(empresa, revenda));
            }
            catch (Exception e)
            {
               // Every action in this controller answers errors with status 400, whatever the
               // exception type.
               List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }

        }
        [HttpGet]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        public ActionResult ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // Loading the revenda by empresa and revenda exposes its Marca.
                GerRevendaModulo rev = new GerRevendaModulo(empresa, revenda);
				bool NISS = false;

                // C# string == is ordinal and case-sensitive. Marca "NISS" gives true, while
                // "Niss" or null gives false.
                if (rev.Marca == "NISS")
                {
                    NISS = true;
                }

                // The body is an anonymous object with a single boolean property.
                return Ok(new
                {
                    MatriculaVisivel = NISS
                });
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }
        }

        [HttpPost]
        [Route("PostMntEquipeMecanico")]
        public ActionResult PostMntEquipeMecanico(OfiEquipeMecanicoModel model)
        {
            try
            {
                modulo.PostOfiMntEquipeMecanico(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção de Equipes de Mecânicos"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }
        }

        [HttpPut]
        [Route("PutMntEquipeMecanico/{equipe}")]
        public ActionResult PutMntEquipeMecanico(OfiEquipeMecanicoModel model, int equipe)
        {
            // This check runs before the try, so an exception thrown by VerificaBanco itself is
            // not turned into the 400 message list. Empresa and revenda come from the body, and
            // the team code comes from the route.
            if (!modulo.VerificaBanco(model.empresa, model.revenda, equipe)) { return StatusCode(400, $"Erro ao identificar o campo Código {equipe}"); }
            try
            {
                modulo.PutOfiMntEquipeMecanico(model, equipe);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção de Equipes de Mecânicos"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }

        }

        [HttpDelete]
        [Route("DeleteMntEquipeMecanico/{empresa}/{revenda}/{equipe}")]
        public ActionResult DeleteMntEquipeMecanico(int empresa, int revenda, int equipe)
        {
            // Same existence check as the update, but all three keys come from the route, and a
            // false result skips the delete.
            if (!modulo.VerificaBanco(empresa, revenda, equipe)) { return StatusCode(400, $"Erro ao identificar o campo Código {equipe}"); }
            try
            {
                modulo.DeleteOfiMntEquipeMecanico(empresa, revenda, equipe);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção de Equipes de Mecânicos"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }
        }
    }

}
