/*
 * Manages publication records through GET, POST, PUT and DELETE endpoints that delegate to one
 * ManutencaoPublicacaoGSAModulo. A publication is addressed by three route values: empresa,
 * publicacao and tipoPublicacao. PUT and DELETE pass all three to VerificaBanco before touching
 * data, and answer 400 when it returns false. Module exceptions raised inside the try blocks are
 * turned into a 400 response carrying the message from Conexao's RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    [Route("FabricaGM/Oficina/GSA/ManutencaoPublicacao")]
    [ApiController]
    public class ManutencaoPublicacaoGSAController : ControllerBase
    {

        /// <summary>
        /// Constructed with the controller and reused by each action of that instance.
        /// </summary>
        private ManutencaoPublicacaoGSAModulo modulo = new();

        [AcceptVerbs("GET")]
        [Route("ManutencaoPublicacaoGSA/{empresa}")]
        public ActionResult<ManutencaoPublicacaoGSAModel> GetManutencaoPublicacao(int empresa)
        {
            try
            {
                // Reading is filtered only by empresa; publicacao and tipoPublicacao play no part
                // here.
                var modelo = modulo.GetManutencaoPublicacaoGSA(empresa);
                return Ok(modelo);
            }
            catch (Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirManutencaoPublicacaoGSA")]
        public ActionResult PostManutencaoPublicacao(ManutencaoPublicacaoGSAModel model)
        {
            try
            {
                modulo.PostManutencaoPublicacaoGSA(model);
                // Result text: "Manutenção de Publicação GSA inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Publicação GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarManutencaoPublicacaoGSA/{empresa}/{publicacao}/{tipoPublicacao}")]
        public ActionResult PutManutencaoPublicacao(ManutencaoPublicacaoGSAModel model, int empresa, int publicacao, string tipoPublicacao)
        {
            // The error text names publicacao and tipoPublicacao but not empresa. For example,
            // publicacao 5 with tipoPublicacao "A" gives "Erro ao identificar os campos Publicação
            // 5 e TIPO DA PUBLICACAO 'A'".
            if (modulo.VerificaBanco(empresa, publicacao, tipoPublicacao) == false)
                return StatusCode(400, $"Erro ao identificar os campos Publicação {publicacao} e TIPO DA PUBLICACAO '{tipoPublicacao}'");
            try
            {
                modulo.PutManutencaoPublicacaoGSA(model, empresa, publicacao, tipoPublicacao);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Publicação GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarManutencaoPublicacaoGSA/{empresa}/{publicacao}/{tipoPublicacao}")]
        public ActionResult DeleteManutencaoPublicacao(int empresa, int publicacao, string tipoPublicacao)
        {
            // Same three-key check as PUT, so DeleteManutencaoPublicacaoGSA is reached only when
            // VerificaBanco returns true.
            if (modulo.VerificaBanco(empresa, publicacao, tipoPublicacao) == false)
                return StatusCode(400, $"Erro ao identificar os campos Publicação {publicacao} e TIPO DA PUBLICACAO '{tipoPublicacao}'");
            try
            {
                modulo.DeleteManutencaoPublicacaoGSA(empresa, publicacao, tipoPublicacao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Publicação GSA"));
            }
            catch (System.Exception erro)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, msg);
            }
        }

    }

}
