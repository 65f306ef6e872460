/*
 * Provides endpoints for section records keyed by empresa and secao. A GET returns the list of
 * sections for one empresa, and POST, PUT and DELETE forward to one ManutencaoSecaoGSAModulo. PUT
 * and DELETE stop with 400 when VerificaBanco returns false for the pair. Exceptions from module
 * calls inside the try blocks become 400 with the text built by Conexao's RetornaMensagemUsuario.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    [Route("FabricaGM/Oficina/GSA/ManutencaoSecao")]
    [ApiController]
    public class ManutencaoSecaoGSAController : ControllerBase
    {

        /// <summary>
        /// The field initialiser gives each controller instance its own module.
        /// </summary>
        private ManutencaoSecaoGSAModulo modulo = new();

        [AcceptVerbs("GET")]
        [Route("ManutencaoSecaoGSA/{empresa}")]
        public ActionResult<List<ManutencaoSecaoGSAModel>> GetManutencaoSecao(int empresa)
        {
            try
            {
                // Returns the module's list as it is; an empty list still produces status 200.
                List<ManutencaoSecaoGSAModel> modelo = modulo.GetManutencaoSecaoGSA(empresa);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirManutencaoSecaoGSA")]
        public ActionResult PostManutencaoSecao(ManutencaoSecaoGSAModel model)
        {
            try
            {
                modulo.PostManutencaoSecaoGSA(model);
                // Yields "Manutenção de Seção GSA inserido(a) com sucesso!"; the model comes from
                // the request body.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Seção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarManutencaoSecaoGSA/{empresa}/{secao}")]
        public ActionResult PutManutencaoSecao(ManutencaoSecaoGSAModel model, int empresa, int secao)
        {
            // Example: secao 7 not recognised for empresa 1 gives 400 with "Erro ao identificar o
            // campo Seção 7"; only secao appears in the message.
            if (modulo.VerificaBanco(empresa, secao) == false)
                return StatusCode(400, $"Erro ao identificar o campo Seção {secao}");
            try
            {
                modulo.PutManutencaoSecaoGSA(model, empresa, secao);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Seção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarManutencaoSecaoGSA/{empresa}/{secao}")]
        public ActionResult DeleteManutencaoSecao(int empresa, int secao)
        {
            if (modulo.VerificaBanco(empresa, secao) == false)
                return StatusCode(400, $"Erro ao identificar o campo Seção {secao}");

            try
            {
                // The delete goes through DeleteManutencaoGSA with the same empresa and secao
                // already checked above.
                modulo.DeleteManutencaoGSA(empresa, secao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Seção GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

    }
}
