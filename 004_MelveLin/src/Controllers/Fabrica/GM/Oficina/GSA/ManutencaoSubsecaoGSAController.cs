/*
 * Serves subsection records keyed by empresa and subsecao through GET, POST, PUT and DELETE
 * endpoints backed by ManutencaoSubsecaoGSAModulo, plus a POST that builds a section picker from
 * ManutencaoSecaoGSAModulo. PUT and DELETE call VerificaBanco first and answer 400 if it returns
 * false. Exceptions inside the try blocks become status 400 with the message from Conexao's
 * RetornaMensagemUsuario. The section picker has no try/catch, so its exceptions leave the action
 * unhandled here.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    [Route("FabricaGM/Oficina/GSA/ManutencaoSubsecao")]
    [ApiController]
    public class ManutencaoSubsecaoGSAController : ControllerBase
    {
        private ManutencaoSubsecaoGSAModulo modulo = new();
        /// <summary>
        /// Used only by SelecionarPlataforma, to obtain section data.
        /// </summary>
        private ManutencaoSecaoGSAModulo moduloSecao = new();

        [AcceptVerbs("GET")]
        [Route("ManutencaoSubsecaoGSA/{empresa}")]
        public ActionResult<List<ManutencaoSubsecaoGSAModel>> ManutencaoSubsecao(int empresa)
        {
            try
            {
                List<ManutencaoSubsecaoGSAModel> modelo = modulo.GetManutencaoSubsecaoGSA(empresa);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarSecao/{empresa}/{selecionados}")]
        public SelRegistro SelecionarPlataforma(int empresa, string selecionados)
        {
            SelRegistro selRegistro = this.moduloSecao.SelRegistroSecao(empresa, selecionados);
            // execute() is called before returning, so the response carries the SelRegistro as it
            // stands after that call has run, not as first built.
            selRegistro.execute();
            return selRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("InserirManutencaoSubsecaoGSA")]
        public ActionResult PostManutencaoSubsecao(ManutencaoSubsecaoGSAModel model)
        {
            try
            {
                modulo.PostManutencaoSubsecaoGSA(model);
                // Yields "Manutenção de Subseção GSA inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Subseção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarManutencaoSubsecaoGSA/{empresa}/{subsecao}")]
        public ActionResult PutManutencaoSubsecao(ManutencaoSubsecaoGSAModel model, int empresa, int subsecao)
        {
            // Example: subsecao 4 not recognised for empresa 2 gives 400 with "Erro ao identificar
            // o campo Subseção 4". VerificaBanco sits outside the try, so exceptions it raises
            // skip the catch.
            if (modulo.VerificaBanco(empresa, subsecao) == false)
                return StatusCode(400, $"Erro ao identificar o campo Subseção {subsecao}");
            try
            {
                modulo.PutManutencaoSubsecaoGSA(model, empresa, subsecao);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Subseção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarManutencaoSubsecaoGSA/{empresa}/{subsecao}")]
        public ActionResult DeleteManutencaoSubsecao(int empresa, int subsecao)
        {
            if (modulo.VerificaBanco(empresa, subsecao) == false)
                return StatusCode(400, $"Erro ao identificar o campo Subseção {subsecao}");
            try
            {
                // Reached only after the same empresa and subsecao check as PUT.
                modulo.DeleteManutencaoSubsecaoGSA(empresa, subsecao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Subseção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

    }

}
