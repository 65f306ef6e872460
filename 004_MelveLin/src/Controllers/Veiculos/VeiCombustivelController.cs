using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// Every failure in this controller is answered with HTTP 400, never 500, and the body is the
    /// list of user messages built from the exception.
    /// </summary>
    [Route("Veiculos/Cadastros/ManutencaoDeCombustiveis")]
    [ApiController]
    public class VeiCombustivelController : ControllerBase
    {
        private DataSet dataSet = new DataSet();
        private VeiCombustivelModulo Modulo = new VeiCombustivelModulo();
        private IcaCombustivelModulo ModuloICarros = new IcaCombustivelModulo();

        [HttpGet("ObterLista")]
        public ActionResult<VeiCombustivelModel[]> Get()
        {
            try
            {
                // The whole fuel list is returned unfiltered; an empty list still returns 200.
                return Ok(Modulo.GetCombustivel()); // Retorna código HTTP 200 e lista de Combustível
            }
            catch (Exception e)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// Returns the fuel codes of the external car portal, so a client can pick one to link to a
        /// local fuel.
        /// </summary>
        [HttpGet("ObterListaICarros")]
        public ActionResult<IcaCombustivelModel[]> GetICarros()
        {
            try
            {
                return Ok(ModuloICarros.GetICarros()); // Retorna código HTTP 200 e lista de Combustível
            }
            catch (Exception e)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// The fuel key comes from the route, and the new data comes from the request body.
        /// </summary>
        [HttpPut("AtualizaCodigoICarros/{codigo}")]
        public ActionResult PutCombustivel(VeiCombustivelModel model, string codigo)
        {
            // The existence check runs before the update, so an unknown key gets a fixed 400 text
            // and no update is attempted.
            if (!Modulo.ExisteRegistro(codigo))
            {
                // Não foi retornado nenhum registro. Retorna o código 400 com uma mensagem informando o erro.
                return StatusCode(400, "Erro ao identificar o Combustível");
            }

            try
            {
                // Alterado com sucesso
                Modulo.PutCombustivel(model, codigo);
                return Ok(string.Format("{0} alterado com sucesso!", "Combustível")); // Retorna código 200 e a mensagem de sucesso
            }
            catch (Exception e)
            {
                // Retorna o código HTTP 400 e a mensagem de erro para o usuário.
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }
    }
}
