using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.Oficina.GSA
{
    #region versão 1

    [Route("FabricaGM/Oficina/GSA/ManutencaoAdicionalServico")]
    [ApiController]
    public class ManutencaoAdicionalServicoGSAController : ControllerBase
    {
        #region Controlle

        /// <summary>
        /// This controller derives from ControllerBase instead of the Beltaro base, so it does its
        /// own error handling and returns 400 for every failure.
        /// </summary>
        ManutencaoAdicionalServicoGSAModulo modulo = new ManutencaoAdicionalServicoGSAModulo();

        #region GetManutencaoAdicionalServico

        /// <summary>
        /// Esse método GetManutencaoAdicionalServico tem como objetivo retornar todas as manuntenções de adicional serviço do GSA com base na empresa informada na rota.
        /// </summary>
        /// <param name="empresa">Chama a empresa pela rota</param>
        /// <returns>Retorna todas as manuntenções de serviços adicionais da empresa informada</returns>
        [HttpGet]
        [Route("ManutencaoAdicionalServicoGSA/{empresa}")]
        public ActionResult<ManutencaoAdicionalServicoGSAModel> GetManutencaoAdicionalServico(int empresa)
        {
            try
            {
                // Para obter todos os registros
                return Ok(modulo.GetManutencaoAdicionalServicoGSA(empresa));
            }
            catch (Exception ex)
            {
                // Any exception, including server-side faults, is turned into a user message and
                // returned as 400, not 500.
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagens);
            }
        }
        #endregion

        #region PostManutencaoAdicionalServico
        
        /// <summary>
        /// Esse método PostManutencaoAdicionalServico tem como objetivo inserir uma manuntenções de adicional serviço GSA no model enviado pela rota.
        /// </summary>
        /// <param name="model">Envia o model para escolher quais são os dados que vão ser inseridos</param>
        /// <returns> Retorna uma mensagem de sucesso ou falha da inclusão de adicional serviço</returns>
        [HttpPost]
        [Route("InserirManutencaoAdicionalServicoGSA")]
        public ActionResult PostManutencaoAdicionalServico(ManutencaoAdicionalServicoGSAModel model)
        {
            try
            {
                modulo.PostManutencaoAdicionalServicoGSA(model);
                // The interpolated constant only inserts the literal label; the message does not
                // depend on the model contents.
                return Ok($"{"Manutenção de Serviço Adicional"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagens);
            }
        }

        #endregion

        #region PutManutencaoAdicionalServico

        /// <summary>
        /// Esse método PutManutencaoAdicionalServico tem como objetivo alterar uma manuntenções de adicional serviço GSA com base nos model e na rota.
        /// </summary>
        /// <param name="model">Envia o model enviado pela rota</param>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="adicionalServico">Código do adicional serviço</param>
        /// <returns>Retorna uma mensagem de sucesso ou falha da alteração de adicional serviço</returns>
        [HttpPut]
        [Route("AlterarManutencaoAdicionalServicoGSA/{empresa}/{adicionalServico}")]
        public ActionResult PutManutencaoAdicionalServico(ManutencaoAdicionalServicoGSAModel model, int empresa, string adicionalServico)
        {
            // The key is checked before the try block, so an exception thrown by VerificaBanco is
            // not converted into a 400 by the catch below.
            if (!modulo.VerificaBanco(empresa, adicionalServico))
            {
                // A key that fails the check is reported as 400 with the route values echoed back,
                // not as 404.
                return StatusCode(400, $"Erro ao identificar os campos {empresa} e '{adicionalServico}'");
            }
            try
            {
                // The key comes from the route, not from the model, and both are passed to the
                // module.
                modulo.PutManutencaoAdicionalServicoGSA(model, empresa, adicionalServico);
                return Ok($"{"Manutenção de Seriço Adicional"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagens);
            }
        }

        #endregion

        #region DeleteManutencaoAdicionalServico

        /// <summary>
        /// Esse método DeleteManutencaoAdicionalServico tem como objetivo deletar uma manuntenções de adicional serviço GSA com base na rota enviada.
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="adicionalServico">Código do adicional serviço</param>
        /// <returns>Retorna uma mensagem de sucesso ou falha da exclusão de adicional serviço</returns>
        [HttpDelete]
        [Route("DeletarManutencaoAdicionalServicoGSA/{empresa}/{adicionalServico}")]
        public ActionResult DeleteManutencaoAdicionalServico(int empresa, string adicionalServico)
        {
            // Deletion uses the same pre-check as the update, so a key that fails VerificaBanco
            // never reaches DeleteManutencaoAdicionalServicoGSA.
            if (!modulo.VerificaBanco(empresa, adicionalServico))
            {
                return StatusCode(400, $"Erro ao identificar os campos {empresa} e '{adicionalServico}'");
            }
            try
            {
                modulo.DeleteManutencaoAdicionalServicoGSA(empresa, adicionalServico);
                // The success text is fixed and does not say how many rows were removed.
                return Ok($"{"Manutenção de Seriço Adicional"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                // Delete failures, such as a database error, come back as 400 with the user
                // message from Conexao.
                var mensagens = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagens);
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
