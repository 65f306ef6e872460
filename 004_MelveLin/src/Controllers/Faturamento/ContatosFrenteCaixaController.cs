/*
 * Exposes HTTP endpoints under the Cadastro route that pass route values or a request body to a
 * single ContatosFrenteCaixaModulo field and wrap what it returns in a 200 response. Errors leave
 * by two paths. Two actions ask ExceptionManager for an ObjectResult and reuse its status, falling
 * back to 500. The other four build a message list from the Conexao singleton and always answer
 * 400. Get is the only action that shapes data itself, copying rows of the DataSet it stores in
 * the dataSet property into listaCaixas objects.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.Data;
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Cadastro")]
    [ApiController]
    public class ContatosFrenteCaixaController : ControllerBase
    {
        /// <summary>
        /// A new module is created with each controller instance, and ASP.NET Core builds a new
        /// controller per request by default, so this field carries no state across requests.
        /// </summary>
        ContatosFrenteCaixaModulo frenteCaixa = new ContatosFrenteCaixaModulo();
        /// <summary>
        /// Only Get writes this property, with the DataSet returned by GetCaixa, so it holds data
        /// only after Get has run on the same instance.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [AcceptVerbs("GET")]
        [Route("ObterInputsFrenteCaixaContato/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(InputsFrenteCaixaContato))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputsFrenteCaixaContato> ObterInputsFrenteCaixaContato(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // The module result is returned unchanged. When ExceptionManager supplies an
                // ObjectResult with no status code, GetValueOrDefault makes the response 500.
                return Ok(frenteCaixa.ObterInputsFrenteCaixaContato(Empresa, Revenda, Contato));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        /// <summary>
        /// Pesquisa lista de nomes de caixa
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ContatosFrenteCaixaLista/{Empresa}/{Revenda}")]
        public ActionResult<listaCaixas[]> Get(int Empresa, int Revenda)
        {
            try
            {
                dataSet = frenteCaixa.GetCaixa(Empresa, Revenda);
                // The array is sized from the first table's row count, so an empty table yields an
                // empty array with status 200, and three rows give a length-3 array filled in row
                // order.
                listaCaixas[] arrCaixas = new listaCaixas[dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    arrCaixas[i] = new listaCaixas();
                    // CAIXA goes through ToString and then int.Parse, so a database null becomes
                    // an empty string that cannot be parsed.
                    arrCaixas[i].caixa = int.Parse(dataSet.Tables[0].Rows[i]["CAIXA"].ToString());
                    arrCaixas[i].desCaixa = dataSet.Tables[0].Rows[i]["DES_CAIXA"].ToString();
                }

                return Ok(arrCaixas);
            }
            catch (Exception ex)
            {
                // Any failure here, including parse errors, returns 400 with a user message list
                // as the body.
                List<string> lstErro = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lstErro);
            }
        }

        /// <summary>
        /// Insere Contatos Frente Caixa
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ContatosFrenteCaixa")]
        public ActionResult<List<ResultadoCaixa>> Post(FrenteCaixa fCaixa)
        {
            try
            {
                // [ApiController] binds the complex FrenteCaixa parameter from the request body,
                // and the module's ResultadoCaixa list is returned as it is.
                List<ResultadoCaixa> lstRetorno = frenteCaixa.PostContatos(fCaixa);

                return Ok(lstRetorno);
            }
            catch (Exception ex)
            {
                List<string> lstErro = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lstErro);
            }
        }

        /// <summary>
        /// Atualiza Contatos Frente Caixa
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("ContatosFrenteCaixa/{Caixa}")]
        public ActionResult Put(ContatosFrenteCaixaModels fCaixa, int Caixa)
        {
            try
            {
                string retorno = frenteCaixa.PutContatos(fCaixa, Caixa);
                // A null string from PutContatos means success. Any other string is taken as
                // warning text and turned into a 400 response through RetornaMensagemWarning,
                // without an exception being thrown.
                if (retorno == null)
                    return Ok(string.Format("{0} alterado com sucesso!", "Manutenção Contatos Frente Caixa"));
                else
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(retorno));
            }
            catch (Exception ex)
            {
                List<string> lstErro = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lstErro);
            }
        }

        /// <summary>
        /// Takes only route values and sends back a fixed success text, since the module call
        /// returns nothing to report. Failures take the ExceptionManager path, as in
        /// ObterInputsFrenteCaixaContato.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("LimpaIdSessaoUsuarioFrenteCaixa/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> LimpaIdSessaoUsuarioFrenteCaixa(int Empresa, int Revenda, int Contato)
        {
            try
            {
                frenteCaixa.LimpaIdSessaoUsuarioFrenteCaixa(Empresa, Revenda, Contato);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "ID da sessão"));
            }
            catch (Exception ex) { ObjectResult exRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex); return StatusCode(exRetorno.StatusCode.GetValueOrDefault(500), exRetorno.Value); }
        }

        /// <summary>
        /// Deleta Contatos Frente Caixa
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ContatosFrenteCaixa/{Empresa}/{Revenda}/{Contato}/{Origem}/{TipoOs}")]
        public ActionResult Delete(int Empresa, int Revenda, int Contato, string Origem, string TipoOs)
        {
            try
            {
                // Origem and TipoOs arrive as raw string path segments and go to the module
                // unchanged with the three integers. This route shares the ContatosFrenteCaixa
                // prefix with Post and Put and is told apart by verb and segment count.
                frenteCaixa.Delete(Empresa, Revenda, Contato, Origem, TipoOs);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção Contatos Frente Caixa"));
            }
            catch (Exception ex)
            {
                List<string> lstErro = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lstErro);
            }
        }
    }

}
