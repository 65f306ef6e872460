/*
 * Handles CRUD for specialities scoped by empresa and revenda, plus three lookups. These are a
 * code list that takes no scope parameters, a flag deciding whether the client shows one brand's
 * grids, and a flag for service category checkboxes. Reads and writes go through
 * OfiEspecialidadeModulo, except the grid flag, which queries GER_REVENDA directly through
 * Conexao. Caught failures are answered with 400 and the message list from RetornaMensagemUsuario.
 * Update and delete must pass VerificaBanco before they touch the module.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [ApiController]
    [Route("Oficina/Cadastros/MntEspecialidades")]
    public class OfiEspecialidadeController : ControllerBase
    {
        /// <summary>
        /// The module is readonly and created with the controller, so each controller instance has
        /// its own module.
        /// </summary>
        private readonly OfiEspecialidadeModulo modulo = new OfiEspecialidadeModulo();

		[HttpGet]
        [Route("OfiMntEspecialidades/{empresa}/{revenda}")]
        public ActionResult<OfiEspecialidadeModel> GetMntEspecialidades(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetOfiMntEspecialidades(empresa, revenda));
            }
            catch (Exception e)
            {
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
                bool MostrarGridsVW = false;
                // The column is aliased to marca so it maps onto the property read below. Empresa
                // and revenda are ints interpolated into the SQL text.
                var sqlRev = @$"select MARCA as marca from GER_REVENDA where EMPRESA={empresa} and REVENDA={revenda}";
                var rev = Conexao.GetInstance().Obter<Marca>(sqlRev, false);

                 // The comparison is ordinal and case-sensitive. Only an exact "VW" turns the flag
                 // on, and any other value leaves it false.
                 if (rev.marca == "VW")
                 {
                    MostrarGridsVW = true;
                 }

                // The property name matches the variable, so the client reads a field named
                // MostrarGridsVW.
                return Ok(new
                {
                    MostrarGridsVW = MostrarGridsVW
                });
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagens);
            }
        }

		[HttpGet]
		[Route("GetListaCodigosVw")]
		public ActionResult<VWB_CORES_SERVICOModel> GetListaCodigosVw()
		{
			try
			{
				// No empresa or revenda is passed to the module here, unlike the other actions of
				// this controller.
				return Ok(modulo.GetListaCodigoVw());
			}
			catch (Exception e)
			{
				List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
			}
		}

		[HttpPost]
        [Route("InserirOfiMntEspecialidades")]
        public ActionResult PostMntEspecialidades(OfiEspecialidadeModel model)
        {
            try
            {
                modulo.PostOfiMntEspecialidades(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção de Especialidades"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagens);
            }
        }

        [HttpPut]
        [Route("AlterarOfiMntEspecialidades/{especialidade}")]
        public ActionResult PutOfiMntEspecialidades(OfiEspecialidadeModel model, int especialidade)
        {
            // Empresa and Revenda come from the body, but the speciality code comes from the
            // route. The check runs outside the try, so an exception from VerificaBanco is not
            // mapped to the 400 list.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, especialidade)) { return StatusCode(400, $"Erro ao identificar o campo Código {especialidade}"); }
            try
            {
                modulo.PutOfiMntEspecialidades(model, especialidade);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção de Especialidades"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagens);
            }

        }

        [HttpDelete]
        [Route("DeletarOfiMntEspecialidades/{empresa}/{revenda}/{especialidade}")]
        public ActionResult DeleteMntEspecialidades(int empresa, int revenda, int especialidade)
        {
            // All three keys come from the route. A false check returns 400 with the code in the
            // text and skips the delete.
            if (!modulo.VerificaBanco(empresa, revenda, especialidade)) { return StatusCode(400, $"Erro ao identificar o campo Código {especialidade}"); }
            try
            {
                modulo.DeleteOfiMntEspecialidades(empresa, revenda, especialidade);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção de Especialidades"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagens);
            }
        }

		[HttpGet]
        [Route("MostrarCheckboxesCategoriasServico/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> MostrarCheckboxesCategoriasServico(int empresa, int revenda)
        {
            try
            {
                // The boolean from the module is returned as the whole response body.
                return Ok(modulo.MostrarCheckboxesCategoriasServico (empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagens);
            }
        }
	}
}
