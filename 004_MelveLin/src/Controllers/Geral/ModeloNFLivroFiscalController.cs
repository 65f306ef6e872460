/*
 * Maintains NF model fiscal-use records under Configuracao/Cadastros/ModelosNFLivrosFiscais,
 * passing each verb to FatModeloNfUsofiscalModulo. Put and Delete first ask VerificaBanco whether
 * the code exists. When it does not, they answer 400 naming the code and never call the write.
 * Failures from Post, Put and Delete become user messages built by Conexao and are returned as
 * 400, while Get reports any failure as 404.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Configuracao/Cadastros/ModelosNFLivrosFiscais")]
    [ApiController]
    public class ModeloNFLivroFiscalController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller instance, shared by whichever action handles the
        /// request.
        /// </summary>
        private FatModeloNfUsofiscalModulo modeloNFLivroFiscalModulo = new FatModeloNfUsofiscalModulo();

        [AcceptVerbs("GET")]
        [Route("")]
        public ActionResult<ModeloNFLivroFiscalModel> Get()
        {
            try
            {
                var modelos = modeloNFLivroFiscalModulo.Get();

                return Ok(modelos);
            }
            catch(Exception ex)
            {
                // Every exception, whatever its cause, becomes a 404 whose body is "Not found: "
                // followed by the exception message.
                return StatusCode(404, "Not found: " + ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("")]
        public ActionResult Post(ModeloNFLivroFiscalModel modeloNFLivroFiscalModel)
        {
            try
            {
                modeloNFLivroFiscalModulo.Post(modeloNFLivroFiscalModel);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Modelo NF Livro Fiscal"));
            }
            catch (Exception ex)
            {
                // The list built from the exception is sent unchanged as the 400 body.
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarRegistro")]
        public ActionResult Put(ModeloNFLivroFiscalRequest modeloNFLivroFiscalResponse)
        {
            ActionResult retorno;

            // The existence check sits outside the try, so an exception thrown by VerificaBanco is
            // not converted to a 400 by this action.
            if (modeloNFLivroFiscalModulo.VerificaBanco(modeloNFLivroFiscalResponse.codModeloNfUsofiscal))
            {
                try
                {
                    modeloNFLivroFiscalModulo.Put(modeloNFLivroFiscalResponse);

                    retorno = Ok(string.Format("{0} alterado com sucesso!", "Modelo NF Livro Fiscal"));
                    
                }
                catch (Exception ex)
                {
                    var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                    retorno = StatusCode(400, listMensagemUsuario);
                }
            }
            else
            {
                // Returns directly instead of assigning retorno, so the final return is reached
                // only when the record was found.
                return StatusCode(400, "Não foi encontrado o Código " + modeloNFLivroFiscalResponse.codModeloNfUsofiscal + " para atualizá-lo.");
            }

            return retorno;
        }

        [AcceptVerbs("DELETE")]
        [Route("Deletar/{codModeloNFUsoFiscal}")]
        public ActionResult Delete(string codModeloNFUsoFiscal)
        {
            ActionResult retorno;

            // Same order as Put: the code from the route is looked up before deletion is
            // attempted, and that lookup is also outside the try.
            if (modeloNFLivroFiscalModulo.VerificaBanco(codModeloNFUsoFiscal))
            {
                try
                {
                    modeloNFLivroFiscalModulo.Delete(codModeloNFUsoFiscal);

                    retorno = Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo NF Livro Fiscal"));
                }
                catch (Exception ex)
                {
                    var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                    retorno = StatusCode(400, listMensagemUsuario);
                }
            }
            else
            {
                return StatusCode(400, "Valor Código Modelo NF Uso Fiscal " + codModeloNFUsoFiscal + " não foi encontrado para exclui-lo.");
            }

            return retorno;
        }
    }
}
