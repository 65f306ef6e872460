/*
 * Manages Forma de Contato records for a company. Listing, insert, update and delete go through
 * the Contato module instance, while SelFormaContato calls a static method of
 * CacFormaContatoModulo. Update and delete check the record with VerificaBanco and answer 404
 * naming the code when it is absent. Listing errors return 400 with the bare exception message,
 * and write errors return 400 with the RetornaMensagemUsuario list. Selection errors take their
 * status and body from ExceptionManager, with 500 as the fallback status.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastro/FormaContato")]
    [ApiController]
    public class CacFormaContatoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates the controller per request by default, so every instance action in
        /// one request uses this same module.
        /// </summary>
        private CacFormaContatoModulo Contato = new CacFormaContatoModulo();

        [AcceptVerbs("GET")]
        [Route("ObterFormaContato/{Empresa}")]
        public ActionResult<Cac_FormaContatoModel[]> Get(int Empresa)
        {
            try
            {
                Cac_FormaContatoModel[] formaContatos = Contato.GetFormaContato(Empresa);

                return Ok(formaContatos);
            }
            catch (System.Exception ex)
            {
                // Unlike write errors, a listing error returns only the raw exception message,
                // with no prefix and no message list.
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirFormaContato")]
        public ActionResult Post(Cac_FormaContatoModel formaContato)
        {
            try
            {
                Contato.PostFormaContato(formaContato);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Forma de Contato"));
            }
            catch (System.Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarFormaContato/{FormaContatoAntigo}")]
        public ActionResult Put(int FormaContatoAntigo,Cac_FormaContatoModel formaContato)
        {

            // The old code comes from the route and the company from the body.
            // AlterarFormaContato/3 with Empresa 1 checks the pair (1, 3), and PutFormaContato
            // then receives 3 first and the model second.
            if (Contato.VerificaBanco(formaContato.Empresa, FormaContatoAntigo))
            {
                try
                {
                    Contato.PutFormaContato(FormaContatoAntigo, formaContato);

                    return Ok(string.Format("{0} alterado com sucesso!", "Forma de Contato"));
                }
                catch (System.Exception ex)
                {
                    List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, list);
                }
            }
            else
            {
                // A missing record answers 404 with the old code and never calls PutFormaContato.
                return StatusCode(404, "Não foi encontrado o código " + FormaContatoAntigo.ToString() + " para alterá-lo.");
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarFormaContato/{Empresa}/{FormaContato}")]
        public ActionResult Delete(int Empresa, int FormaContato)
        {

            // Both key values come from the route, so DELETE DeletarFormaContato/1/3 checks the
            // pair (1, 3) before deleting it.
            if (Contato.VerificaBanco(Empresa, FormaContato))
            {
                try
                {
                    Contato.DeleteFormaContato(Empresa, FormaContato);

                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Forma de Contato"));
                }
                catch (System.Exception ex)
                {
                    List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                    return StatusCode(400, list);
                }
            }
            else
            {
                // If the check fails, DeleteFormaContato is not called and the 404 body names only
                // the FormaContato code, not the company.
                return StatusCode(404, "Não foi encontrado o código " + FormaContato.ToString() + " para excluí-lo.");
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelFormaContato")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelFormaContato(CacFormaContatoSelRegistro pFiltro)
        {
            try
            {
                // Called on the type itself, so this lookup does not touch the Contato instance.
                // The filter comes from the POST body.
                SelRegistro vSelr = CacFormaContatoModulo.SelRegistroFormaContatoCodigo(pFiltro);
                return Ok(vSelr);
            }
            catch (System.Exception erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // ExceptionManager's ObjectResult gives the status and body, and a missing status
                // code falls back to 500.
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }
    }
}
