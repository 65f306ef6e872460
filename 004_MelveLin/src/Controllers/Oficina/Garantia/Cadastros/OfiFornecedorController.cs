/*
 * Exposes HTTP endpoints to read, insert, change and delete Fornecedor records for a company, and
 * passes each request straight to one OfiFornecedorModulo instance held by the controller. Change
 * and delete first ask the module, through VerificaBanco, whether the given code exists for that
 * company, and stop with a 400 if it does not. Any exception raised inside a try block is turned
 * by Conexao into a list of user messages and sent back with status 400.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;
namespace MelveLin.Controllers.Oficina.Garantia.Cadastros
{
    [Route("Oficina/Garantia/Cadastros/OfiFornecedor")]
    [ApiController]

    public class OfiFornecedorController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, so every action in a request uses the same module object,
        /// and ASP.NET Core builds a new controller for each request.
        /// </summary>
        private OfiFornecedorModulo modulo = new OfiFornecedorModulo();
        /// <summary>
        /// The route joins the class prefix and this template, so company 5 is read with GET
        /// Oficina/Garantia/Cadastros/OfiFornecedor/OfiFornecedor/5.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("OfiFornecedor/{empresa}")]
        public ActionResult<OfiFornecedorModel> GetOfiFornecedor(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiFornecedor(empresa));
            }
            catch (Exception ex)
            {
                // Errors reach the client as a list of strings, not as a 500, so the caller always
                // gets status 400 whatever failed in the module.
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        /// <summary>
        /// Because of [ApiController], the model comes from the request body, and an invalid model
        /// is rejected with 400 before this method runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirOfiFornecedor")]
        public ActionResult PostOfiFornecedor(OfiFornecedorModel model)
        {
            try
            {
                modulo.PostOfiFornecedor(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Fornecedor"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        [AcceptVerbs("PUT")]
        [Route("AlterarOfiFornecedor/{empresa}/{fornecedor}")]
        public ActionResult PutOfiFornecedor(OfiFornecedorModel model, int empresa, string fornecedor)
        {
            // The check is outside the try, so an exception thrown by VerificaBanco is not turned
            // into the message list below.
            bool valorRetorno = modulo.VerificaBanco(empresa, fornecedor);

            if (valorRetorno == false)
            {
                // A missing code yields a single string, while other failures yield a list, so
                // callers see two body shapes for status 400.
                return StatusCode(400, "Erro ao identificar o campo Código " + fornecedor);
            }

            try
            {
                modulo.PutOfiFornecedor(model, empresa, fornecedor);
                return Ok(string.Format("{0} alterado com sucesso!", "Fornecedor"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }
        [AcceptVerbs("DELETE")]
        [Route("DeleteOfiFornecedor/{empresa}/{fornecedor}")]
        public ActionResult DeleteOfiFornecedor(int empresa,string fornecedor)
        {
            // The delete is only attempted when the code exists for this company.
            bool valorRetorno = modulo.VerificaBanco(empresa, fornecedor);

            if (valorRetorno == false)
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + fornecedor);
            }

            try
            {

                modulo.DeleteOfiFornecedor(empresa,fornecedor);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Fornecedor"));
            }
            catch (Exception ex)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, erros);
            }
        }

    }
}
