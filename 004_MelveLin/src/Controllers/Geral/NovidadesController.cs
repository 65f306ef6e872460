/*
 * Handles news endpoints with three modules. NovidadesModulo's AtualizaNovidades is exposed
 * directly, GerNovNovidadesModulo returns the news for a user id, and GerNovMovimentoModulo writes
 * read and like movements. Every movement write is followed by NovidadesModulo.Sincroniza, and
 * success is reported only after both calls return. Each action catches any exception and answers
 * 400 with a message built by Conexao.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Novidades")]
    [ApiController]
    public class NovidadesController : ControllerBase
    {
        /// <summary>
        /// The modules are created with each controller instance and live only as long as it does.
        /// </summary>
        private NovidadesModulo modulo = new NovidadesModulo();
        private GerNovNovidadesModulo modNovNovidades = new GerNovNovidadesModulo();
        private GerNovMovimentoModulo modNovMovimento = new GerNovMovimentoModulo();

        [AcceptVerbs("POST")]
        [Route("AtualizaNovidades")]
        public ActionResult AtualizaNovidades()
        {
            try
            {
                modulo.AtualizaNovidades();

                return Ok(string.Format("Novidades atualizadas com sucesso"));
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetNovidades")]
        public ActionResult<GerNovNovidadesCompletoModel> GetNovidades(int id_usuario)
        {
            try
            {
                return Ok(modNovNovidades.GetGerNovNovidade(id_usuario));
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("POST")]
        [Route("DefinirNovidadesLidas")]
        public ActionResult PostGerNovMovimento(InsereNovMovimentoModel model)
        {
            try
            {
                // When the module reports an existing movement for this news item, user code and
                // CNPJ, the action answers 200 and stops. No second movement is inserted and
                // Sincroniza is not called.
                if (modNovMovimento.verificaBanco(model.id_novidade, model.codigo_usuario, model.cnpj))
                    return Ok("Novidade já foi marcada como lida anteriormente".ToString());

                modNovMovimento.PostGerNovMovimento(model);

                // Runs after the insert. If it throws, the response is 400 even though the insert
                // has already been attempted.
                modulo.Sincroniza();

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Movimento de novidade"));
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraNovidadesLidas")]
        public ActionResult PutGerNovMovimento(GerNovMovimentoModel model, int id)
        {
            try
            {
                modNovMovimento.PutGerNovMovimento(model, id);

                modulo.Sincroniza();

                return Ok(string.Format("{0} alterado com sucesso!", "Movimento de novidade"));
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("RealizaLikeNovidades")]
        public ActionResult PutLikeGerNovMovimento(int id_novidade, int id_usuario, string cnpj)
        {
            try
            {
                modNovMovimento.PutLikeGerNovMovimento(id_novidade, id_usuario, cnpj);

                modulo.Sincroniza();

                return Ok(string.Format("{0} alterado com sucesso!", "Like na novidade"));
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }
    }
}
