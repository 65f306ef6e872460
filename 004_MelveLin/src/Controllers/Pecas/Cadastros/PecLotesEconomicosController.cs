/*
 * Serves the economic-lot maintenance screen under "Pecas/Cadastros/LotesEconomicos" and passes
 * every read and write to PecLotesEconomicosModulo. The GET action puts three brand-dependent
 * flags and the company's lot list into one anonymous object. Insert and change compare the
 * module's return value with the string held in ok. On any other value they read the error text
 * from the same module instance through ReturnMensagemErro, so that call must come after the write
 * on that instance. Change and delete first check that the lot exists with VerificaBanco and reply
 * 400 with a warning if it does not. Two actions report errors through ExceptionManager instead of
 * the Conexao message list.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Security.Claims;


namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastros/LotesEconomicos")]
    [ApiController]
    public class PecLotesEconomicosController : ControllerBase
    {
        /// <summary>
        /// A new instance is created per request. PostLotesEconomicos and PutLotesEconomicos rely
        /// on it still holding the error text set by the write call just before.
        /// </summary>
        PecLotesEconomicosModulo modulo = new PecLotesEconomicosModulo();

        /// <summary>
        /// Write results are compared against this value. Any other returned string, null included,
        /// goes to the 400 warning branch.
        /// </summary>
        string ok = "Ok";


        [HttpGet]
        [Route("{empresa}/{marca}")]
        public ActionResult<PecLotesEconomicoModel> GetLotesEconomicos(int empresa, string marca)
        {
            // These three calls run before the try block, so an exception from them is not caught
            // by the 400 handler. Only GetMntLotesEconomicosPecas is covered.
            var LiberarMultimarca = modulo.LiberarQuantidadeMultimarca(marca);

            var LiberarDatasValidade = modulo.LiberarDatasValidadeItensPromocao(marca);

            var FordCamposLE = modulo.FordCamposLotesEconomicos(marca);

            try
            {

                // The anonymous object has properties named after the three locals plus result, so
                // a client gets the flags and the lot list in a single response.
                return Ok(new
                {
                    LiberarMultimarca,
                    LiberarDatasValidade,
                    FordCamposLE,
                    result = modulo.GetMntLotesEconomicosPecas(empresa)
                });

            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [HttpPost]
        [Route("InserirPecasLotesEconomicos/{marca}")]
        public ActionResult PostLotesEconomicos(PecLotesEconomicoModel model, string marca)
        {
            try
            {
                if(modulo.PostMntLotesEconomicosPecas(model, marca) == ok)
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Peças Lotes Econômicos"));

                else
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(modulo.ReturnMensagemErro()));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [HttpPost("SelRegistroPecLotesEconomicos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroLotesEconomicos(SelRegistroLotesEconomicosModel filtro)
        {
            try
            {
                // Uses a new module rather than the shared field. Exceptions go to
                // ExceptionManager, and its StatusCode falls back to 500 when it is null.
                return Ok(new PecLotesEconomicosModulo().SelRegistroLotesEconomicos(filtro));
            }
            catch (Exception erro)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [HttpGet("ListarLotesEconomicosDropDown")]
        [ProducesResponseType(200, Type = typeof(List<PecLotesEconomicoDropDownModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecLotesEconomicoDropDownModel>> ListarLotesEconomicosDropDown(int empresa)
        {
            try
            {
                // empresa has no route segment, so under ApiController it binds from the query
                // string.
                return Ok(modulo.ListarLotesEconomicosDropDown(empresa));
            }
            catch (Exception e)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [HttpPut]
        [Route("AlterarPecasLotesEconomicos/{codLoteUpdate}/{marca}")]
        public ActionResult PutLotesEconomicos(PecLotesEconomicoModel model, string codLoteUpdate, string marca)
        {

            // This check runs outside the try block. It pairs model.empresa from the body with
            // codLoteUpdate from the route and returns a 400 warning naming the code when no lot
            // is found.
            if (!modulo.VerificaBanco(model.empresa, codLoteUpdate))
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning("O Código Lote " + codLoteUpdate + " não foi encontrado para alterá-lo."));
            }

            try
            {
                if(modulo.PutMntLotesEconomicosPecas(model, codLoteUpdate, marca) == ok)
                return Ok(string.Format("{0} alterado com sucesso!", "Peças Lotes Econômicos"));
                else
                 return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(modulo.ReturnMensagemErro()));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }

        [HttpDelete]
        [Route("ExcluirPecasLotesEconomicos/{empresa}/{codLote}")]
        public ActionResult DeleteLotesEconomicos(int empresa, string codLote)
        {
            // This is the same existence check as in the change action, here using empresa from
            // the route. A missing lot never reaches DeleteMntLotesEconomicosPecas.
            if (!modulo.VerificaBanco(empresa, codLote))
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning("O Código Lote " + codLote + " não foi encontrado para excluí-lo."));
            }

            try
            {
                modulo.DeleteMntLotesEconomicosPecas(empresa, codLote);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Peças Lotes Econômicos"));

            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }
    }
}
