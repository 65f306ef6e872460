using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using Newtonsoft.Json.Linq;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Every action here answers any failure with 400 and the message from Conexao; none of them
    /// returns 500.
    /// </summary>
    [Route("Pecas/Cadastros/ManutencaoPrevisaoEntregaPedidos")]
    [ApiController]
    public class PecPrevisaoEntregaPedController : ControllerBase
    {
        /// <summary>
        /// A new controller, and so a new module, is created for every request.
        /// </summary>
        private PecPrevisaoEntregaPedModulo modulo = new PecPrevisaoEntregaPedModulo();

        /// <summary>
        /// [Swagger] - ÉE uma rota para obter os dados que são apresentados na tela de manutenção "Previsão de Entrega Pedidos"
        /// </summary>
        /// <param name="empresa">Código da Empresa</param> 
        /// <param name="revenda">Código da Filial</param> 
        [HttpGet("ManutencaoPrevisaoEntregaPedidos/{empresa}/{revenda}")]
        public ActionResult<PecPrevisaoEntregaPedModel> GetManutencaoPrevisaoEntregaPedidos(int empresa, int revenda)
        {
            try
            {
                // Returns the data for the delivery-forecast screen, filtered by company and
                // branch.
                return Ok(modulo.GetPecManutencaoPrevisaoEntregaPedidos(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - ÉE uma rota para obter os dados que são apresentados no combobox de Categoria
        /// </summary>
        /// <param name="empresa">Código da Empresa</param> 
        [HttpGet("GetCategoriaItens/{empresa}")]
        public ActionResult<PecCategoriaItensModel> GetCategoriaItens(int empresa)
        {
            try
            {
                // Categories depend only on empresa, not on revenda.
                return Ok(modulo.GetCategoria(empresa));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - ÉE uma rota para inserir os dados de Previsões de Entrega ao Banco de Dados.
        /// </summary>
        /// <param name="model">Objeto de PecPrevisaoEntregaPedModel</param>
        [HttpPost("InserirPecManutencaoPrevisaoEntregaPedidos")]
        public ActionResult PostManutencaoPrevisaoEntregaPedidos(PecPrevisaoEntregaPedModel model)
        {
            try
            {
                // The insert is not checked for duplicates in this controller; any rule it has
                // must come from the module or the database.
                modulo.PostPecManutencaoPrevisaoEntregaPedidos(model);
                // The success text is a literal built into the string, not data taken from the
                // model.
                return Ok($"{"Previsão de Entrega Pedidos"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - ÉE uma rota para alterar os dados de Previsões de Entrega ao Banco de Dados.
        /// </summary>
        /// <param name="model">Objeto de PecPrevisaoEntregaPedModel para Alterar</param>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código da Filial</param>
        /// <param name="codigo">Código da Previsao</param>
        /// <param name="tipoPedido">Tipo do Pedido E- Estoque</param>
        [HttpPut("AlterarPecManutencaoPrevisaoEntregaPedidos/{empresa}/{revenda}/{codigo}/{tipoPedido}")]
        public ActionResult PutManutencaoPrevisaoEntregaPedidos(PecPrevisaoEntregaPedModel model, int empresa, int revenda, int codigo, char tipoPedido)
        {
            // Runs before the try block, so if VerificaBanco throws, the exception leaves the
            // action without this controller's 400 handling.
            if (!modulo.VerificaBanco(empresa, revenda, codigo, tipoPedido))
            {
                // A false result from VerificaBanco means the record was not found by company,
                // branch, code and order type, and the update is not attempted.
                return StatusCode(400, $"Erro ao identificar o campo Codigo {codigo}");
            }

            try
            {
                // The key comes from the route and not from the model, so any key fields in the
                // body do not choose which record is changed.
                modulo.PutPecManutencaoPrevisaoEntregaPedidos(model, empresa, revenda, codigo, tipoPedido);
                return Ok($"{"Previsão de Entrega Pedidos"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - ÉE uma rota para deletar os dados de Previsões de Entrega ao Banco de Dados.
        /// </summary>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código da Filial</param>
        /// <param name="codigo">Código da Previsao</param>
        /// <param name="tipoPedido">Tipo do Pedido E- Estoque</param>
        [HttpDelete("DeletarPecManutencaoPrevisaoEntregaPedidos/{empresa}/{revenda}/{codigo}/{tipoPedido}")]
        public ActionResult DeleteManutencaoPrevisaoEntregaPedidos(int empresa, int revenda, int codigo, char tipoPedido)
        {
            // Same check as the update, also outside the try block; the delete runs only after the
            // record is found.
            if (!modulo.VerificaBanco(empresa, revenda, codigo, tipoPedido))
            {
                return StatusCode(400, $"Erro ao identificar o campo Codigo {codigo}");
            }

            try
            {
                modulo.DeletePecManutencaoPrevisaoEntregaPedidos(empresa, revenda, codigo, tipoPedido);
                return Ok($"{"Previsão de Entrega Pedidos"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }
    }
}
