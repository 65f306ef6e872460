/*
 * Serves create, read, update and delete for recall campaigns keyed by company and campaign code,
 * plus lookups for vehicle models and stock items. Each action hands its arguments to one of three
 * module objects and wraps the result in a 200. Update and delete first ask the recall module
 * whether the key exists and refuse with a 400 if it does not. Most errors become a 400 carrying
 * the connection instance's user message, while the stock item search maps exceptions through the
 * exception manager, which can pick another status code.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastro
{
    [Route("Oficina/Cadastros/OfiRecall")]
    [ApiController]
    public class OfiRecallController : ControllerBase
    {
        /// <summary>
        /// Each module is built with the controller instance, so no caller state carries over
        /// between requests through these fields.
        /// </summary>
        private readonly OfiRecallModulo modulo = new OfiRecallModulo();
        private readonly VeiModeloModulo moduloVeiculo = new VeiModeloModulo();
        private readonly PecItemEstoqueModulo moduloItemEstoque = new PecItemEstoqueModulo();

        [Route("ManutencaoRecallDropDown/{empresa}"), AcceptVerbs("GET")]
        public ActionResult<VeiModeloModel> GetVeiModeloDropdown(int empresa)
        {
            try
            {
                return Ok(moduloVeiculo.GetModelo(empresa));
            }
            catch (Exception e)
            {
                // The caught exception is turned into readable text, and the client always gets
                // status 400, whatever the underlying cause.
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagem);
            }
        }

        [Route("OfiRecall/{empresa}"), AcceptVerbs("GET")]
        public ActionResult<OfiRecallModel> GetOfiRecall(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiRecall(empresa));
            }
            catch (Exception e)
            {
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagem);
            }
        }

        [Route("InserirOfiRecall"), AcceptVerbs("POST")]
        public ActionResult PostOfiRecall(OfiRecallModel model)
        {
            try
            {
                // The model comes from the request body, and any validation failure inside the
                // module reaches the catch block as a 400.
                modulo.PostOfiRecall(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Recall"));
            }
            catch (Exception e)
            {
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, mensagem);
            }
        }

        [Route("AlterarOfiRecall/{empresa}/{campanha}"), AcceptVerbs("PUT")]
        public ActionResult PutOfiRecall(OfiRecallModel model, int empresa, string campanha)
        {
            // This existence check runs outside the try block, so an exception thrown by
            // VerificaBanco itself is not turned into a 400 here. A false result stops the update
            // and names the campaign code from the route.
            if (!modulo.VerificaBanco(empresa, campanha))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + campanha);
            }

            try
            {
                // The route's company and campaign values are passed separately from the model, so
                // the module receives the record's key alongside the body.
                modulo.PutOfiRecall(model, empresa, campanha);
                return Ok(string.Format("{0} alterado com sucesso!", "Recall"));
            }
            catch (Exception e)
            {
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagem);
            }
        }

        [Route("DeleteOfiRecall/{empresa}/{campanha}"), AcceptVerbs("DELETE")]
        public ActionResult DeleteOfiRecall(int empresa, string campanha)
        {
            // The same existence guard runs before deletion, so an unknown code returns 400 and
            // the delete is never called.
            if (!modulo.VerificaBanco(empresa, campanha))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + campanha);
            }

            try
            {
                modulo.DeleteOfiRecall(empresa, campanha);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Recall"));
            }
            catch (Exception e)
            {
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagem);
            }
        }

        [Route("ObterPecItemEstoque"), AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<PecSelecaoPecas>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecSelecaoPecas>> GetPecItemEstoque(RequestPacItemEstoqueModel request)
        {
            try
            {
                // The filter arrives as a body object, and the module returns the matching
                // selection list.
                return Ok(moduloItemEstoque.GetListaPecItemEstoque(request));
            }
            catch (Exception e)
            {
                // The exception manager supplies both status and body. When it sets no status
                // code, the response falls back to 500, as the declared 500 response type expects.
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [Route("ObterPecItemEstoqueDes/{empresa}/{itemEstoque}"), AcceptVerbs("GET")]
        public ActionResult GetPecItemEstoqueDes(int empresa, int itemEstoque)
        {
            try
            {
                // The module is asked for the description of one stock item, identified by company
                // and item number from the route.
                return Ok(moduloItemEstoque.ObterDescricaoItem(empresa, itemEstoque));
            }
            catch (Exception e)
            {
                var mensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagem);
            }
        }
    }
}
