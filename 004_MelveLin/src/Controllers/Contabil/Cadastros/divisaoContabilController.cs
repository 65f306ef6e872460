/*
 * Offers endpoints to list, insert, change and delete divisão contábil records, plus two option
 * lists, tipos de divisão and divisões pai, that take no parameters. All work goes through the
 * DivisaoContabilModulo held in a private field. The write actions catch any exception and return
 * the RetornaMensagemUsuario message list as a 400. The three GET actions have no try block, so an
 * exception there reaches the framework's own error handling.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Microsoft.AspNetCore.Mvc.Route("Contabilidade/Cadastro/DivisaoContabil")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class divisaoContabilController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        /// <summary>
        /// This is created with each controller instance, which by default means once per request.
        /// </summary>
        private DivisaoContabilModulo DivisaoContabil = new DivisaoContabilModulo();

        public System.Data.DataSet dataSet { get; private set; }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("ObterLista/{Empresa}/{Revenda}")]
        public Microsoft.AspNetCore.Mvc.ActionResult<divisaoContabilModels> Get(int Empresa, int Revenda)
        {
            // Ok wraps the whole List, so the response body is an array of divisaoContabilModels
            // for the given Empresa and Revenda.
            List<divisaoContabilModels> listaDivisaoContabil = DivisaoContabil.GetLista(Empresa, Revenda);

            return Ok(listaDivisaoContabil);
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("ObterListaTipoDivisao")]
        public Microsoft.AspNetCore.Mvc.ActionResult<TipoDivisaoModel> GetTipoDivisao()
        {
            // There are no route values, so every caller gets the same list whatever their Empresa
            // or Revenda.
            List<TipoDivisaoModel> listaDivisaoContabil = DivisaoContabil.GetListaTipoDivisao();

            return Ok(listaDivisaoContabil);
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("GET")]
        [Microsoft.AspNetCore.Mvc.Route("ObterListaDivisaoPai")]
        public Microsoft.AspNetCore.Mvc.ActionResult<TipoDivisaoModel> GetDivisaoPai()
        {
            // This follows the same pattern as the tipo list: no parameters, and a list of
            // DivisaoPai wrapped by Ok.
            List<DivisaoPai> listaDivisaoContabil = DivisaoContabil.GetListaDivisaoPai();

            return Ok(listaDivisaoContabil);
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("InserirRegistro")]
        public Microsoft.AspNetCore.Mvc.ActionResult Post(divisaoContabilModels divisaoContabil)
        {
            try
            {
                // The success text is only built after Post returns; an exception skips it and
                // goes to the catch.
                DivisaoContabil.Post(divisaoContabil);

                return Ok(String.Format("{0} inserido(a) com sucesso!", "Divisão Contábil"));

            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("PUT")]
        [Microsoft.AspNetCore.Mvc.Route("AlterarRegistro/{TipoDivisaoAntigo}")]
        public Microsoft.AspNetCore.Mvc.ActionResult Put(divisaoContabilModels divisaoContabil, string TipoDivisaoAntigo)
        {
            try
            {
                // TipoDivisaoAntigo comes only from the route and is passed to Put as an argument
                // separate from the body model, so the two values can differ.
                DivisaoContabil.Put(divisaoContabil, TipoDivisaoAntigo);

                return Ok(String.Format("{0} alterado com sucesso!", "Divisão Contábil"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.AcceptVerbs("DELETE")]
        [Microsoft.AspNetCore.Mvc.Route("DeletarRegistro/{Empresa}/{Revenda}/{Tipodivisao}")]

        public Microsoft.AspNetCore.Mvc.ActionResult ExcluirDivisao(int Empresa, int Revenda, string Tipodivisao)
        {
            try
            {
                // All three key parts come from the URL: DeletarRegistro/1/2/X gives Empresa 1,
                // Revenda 2 and Tipodivisao "X".
                DivisaoContabil.Delete(Empresa, Revenda, Tipodivisao);

                // The returned text reads "Divisão Contábil excluído(s) com sucesso!".
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Divisão Contábil"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }
    }
}
