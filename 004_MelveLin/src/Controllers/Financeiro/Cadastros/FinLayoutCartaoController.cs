/*
 * Provides CRUD endpoints for card layout records keyed by Administradora, each delegating to one
 * FinLayoutCartaoModulo held by the controller. Reads return the module's data, while writes
 * return a fixed confirmation text built with string.Format. Failures always answer 400. Reads
 * send the raw exception message, while writes pass the exception through RetornaMensagemUsuario
 * on the Conexao instance.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using System.Data.SqlClient;
using MelveLin.Utils;
using System;
using MelveLin.Financeiro.Modulos;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/LayoutCartaoCredito")]
    [ApiController]
    public class FinLayoutCartaoController : ControllerBase
    {
        private FinLayoutCartaoModulo LayoutCartao = new FinLayoutCartaoModulo();


        [AcceptVerbs("GET")]
        [Route("ObterLista/")]
        public ActionResult<FinLayoutCartaoModel> Get()
        {
            try
            {

                // Returns the whole list from the module with no filtering, so an empty list is
                // still sent with 200.
                List<FinLayoutCartaoModel> result = LayoutCartao.GetLayoutCartao();
                return Ok(result);
            }
            catch (Exception e)
            {

                // Read errors skip the user-message mapping used by the write actions and expose
                // e.Message directly.
                return StatusCode(400, e.Message);
            }
        }


        [AcceptVerbs("GET")]
        [Route("ObterItem/{Administradora}")]
        public ActionResult<FinLayoutCartaoModel> GetItem(int Administradora)
        {
            try
            {

                // Administradora comes from the path, as in ObterItem/3, and whatever the module
                // returns is passed to Ok unchanged.
                FinLayoutCartaoModel result = LayoutCartao.GetItemLayoutCartao(Administradora);
                return Ok(result);
            }
            catch (Exception e)
            {

                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirLayoutCartao")]
        public ActionResult Post(FinLayoutCartaoModel layoutCartao)
        {
            try
            {
                LayoutCartao.PostLayoutCartao(layoutCartao);
                // The success text is fixed and reads "Cadastro de Layout de Cartão inserido(a)
                // com sucesso!" for any inserted record.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cadastro de Layout de Cartão"));
            }
            catch (Exception e)
            {
                Conexao conexao = Conexao.GetInstance();
                // RetornaMensagemUsuario turns the exception into the 400 body, with an empty
                // string as its second argument.
                var Erro = conexao.RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AtualizarLayoutCartao/{Administradora}")]
        public ActionResult Put(FinLayoutCartaoModel layoutCartao, int Administradora)
        {
            try
            {
                // The route's Administradora names the record to change and the body carries its
                // new values; both go to the module.
                LayoutCartao.PutLayoutCartao(layoutCartao, Administradora);
                return Ok(string.Format("{0} alterado com sucesso!", "Cadastro de Layout de Cartão"));
            }
            catch (Exception e)
            {
                Conexao conexao = Conexao.GetInstance();
                var Erro = conexao.RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarLayoutCartao/{Administradora}")]
        public ActionResult Delete(int Administradora)
        {
            try
            {
                LayoutCartao.DeleteLayoutCartao(Administradora);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Cadastro de Layout de Cartão"));
            }
            catch (Exception e)
            {
                Conexao conexao = Conexao.GetInstance();
                var Erro = conexao.RetornaMensagemUsuario(e, "");
                return StatusCode(400, Erro);
            }
        }

    }
}
