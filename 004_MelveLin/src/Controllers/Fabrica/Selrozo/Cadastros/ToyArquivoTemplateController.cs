/*
 * Serves create, read, alter and delete endpoints for template files, all through one
 * ToyArquivoTemplateModulo held in a field. Each write path first calls VerificarArquivo with the
 * file name and branches on its result. Adding proceeds only when it returns false, and altering
 * or deleting only when it returns true. Otherwise a warning built by
 * Conexao.GetInstance().RetornaMensagemWarning is sent as a 400. Exceptions from every action
 * except the list selection are wrapped by RetornaMensagemUsuario into a 400 response.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/ArquivoTemplate")]
    [ApiController]
    public class ToyArquivoTemplateController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, so every action of that instance uses the same
        /// module object.
        /// </summary>
        ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();

        [AcceptVerbs("GET")]
        [Route("SelecionaListaArquivoTemplate")]
        public SelListaArquivoTemplate[] SelecionarArquivoTemplate()
        {
            // This action has no try/catch, so an exception from the module reaches the
            // framework's own error handling instead of the RetornaMensagemUsuario wrapper the
            // other actions use.
            return ArquivoTemplate.SelecaoArquivoTemplate();
        }

        [AcceptVerbs("GET")]
        [Route("ObterArquivoTemplate/{NomeTemplate}")]
        public ActionResult<ToyArquivoTemplateModel> Get(string NomeTemplate)
        {
            try
            {
                // The check guards the read. For a name like "x", a false result yields the
                // warning "Não foi encontrado o template x." and GetToyArquivoTemplate is never
                // called.
                if (ArquivoTemplate.VerificarArquivo(NomeTemplate))
                {
                    return Ok(ArquivoTemplate.GetToyArquivoTemplate(NomeTemplate));
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + NomeTemplate + "."));
                }
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }

        }

        [AcceptVerbs("POST")]
        [Route("AdicionarArquivoTemplate")]
        public ActionResult PostAdicionar([FromBody] ToyArquivoCaminhoTemplate CaminhoTemplate)
        {
            try
            {
                // The existence check uses CaminhoTemplate.nomeArquivo, so the body must carry
                // that name. A name that already checks true is rejected rather than overwritten.
                if(ArquivoTemplate.VerificarArquivo(CaminhoTemplate.nomeArquivo) == false)
                {
                    ArquivoTemplate.PostToyArquivoTemplate(CaminhoTemplate);
                    return Ok(String.Format("{0} inserido(a) com sucesso!", "Arquivo Template"));
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Template " + CaminhoTemplate.nomeArquivo + " já existente!"));
                }                
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarArquivoTemplate")]
        public ActionResult Put([FromBody] ToyArquivoCaminhoTemplate CaminhoTemplate)
        {
            try
            {

                // This mirrors the add rule: PutToyArquivoTemplate runs only for a name that
                // VerificarArquivo reports as present.
                if (ArquivoTemplate.VerificarArquivo(CaminhoTemplate.nomeArquivo) == true)
                {
                    ArquivoTemplate.PutToyArquivoTemplate(CaminhoTemplate);
                    return Ok(String.Format("{0} alterado com sucesso!", "Arquivo Template"));
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o arquivo de template " + CaminhoTemplate.nomeArquivo + " para alterá-lo."));
                }
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarArquivoTemplate/{NomeArquivo}")]
        public ActionResult Deletar(string NomeArquivo)
        {
            try
            {
                
                // NomeArquivo comes from the URL path and is used both for the check and for
                // DeleteToyArquivoTemplate.
                if(ArquivoTemplate.VerificarArquivo(NomeArquivo) == true)
                {
                    ArquivoTemplate.DeleteToyArquivoTemplate(NomeArquivo);
                    return Ok(String.Format("{0} excluído(s) com sucesso!", "Arquivo Template"));
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o arquivo de template " + NomeArquivo + " para excluí-lo."));
                }

            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterListaNomeArquivos")]
        public ActionResult<string> ObterListaNomeArquivos()
        {
            try
            {

                // Whatever ObterListaNomeArquivos returns is sent as the 200 body.
                return Ok(ArquivoTemplate.ObterListaNomeArquivos());

            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }

        }

    }
}
