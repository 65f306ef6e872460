using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    ///  Classe responsável pela manuntenção da entidades fat_fontes_fornecedoras
    /// </summary>
    [Route("Faturamento/Cadastros/FontesFornecedoras")]
    [ApiController]
    public class FatFontesFornecedorasController : ControllerBase
    {
        /// <summary>
        /// This module is created for each request together with the controller.
        /// </summary>
        private FatFonteModulo modulo = new FatFonteModulo();

        /// <summary>
        /// Método responsável por realizar SELREGISTRO para BUSCA de endereço NF - pEnderecos
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("FatEnderecoNFBuscaEnderecos")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<RetornoEndereco>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<RetornoEndereco>> SelRegistroBuscaEnderecoNF([FromBody] SelRegistroBuscaEnderecoRequest pFiltro)
        {
            try
            {
                // Errors here go through the exception manager and not the 400 message list used
                // by the insert, update and delete actions.
                return Ok(modulo.SelRegistroBuscaEnderecoNF(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }
        /// <summary>
        /// Função para inserir as Fontes Fornecedoras com base em um model recebido
        /// </summary>
        /// <param name="model">model (FatFontesFornecedoras)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("PostFatFontesFornecedoras")]
        public ActionResult PostFontesFornecedoras(FatFontesFornecedorasModel model)
        {
            try
            {
                modulo.PostFatFontesFornecedoras(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção de Fontes Fornecedoras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Método responsável por Buscar Fornecedor por Código
        /// </summary>
        /// <param name="codigo"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("RetornaFornecedorCodigo/{codigo}")]
        public ActionResult BuscaFornecedorCodigo(int codigo)
        {
            try
            {
                // A failed lookup is reported as 400 with user-facing messages, whatever the
                // cause.
                return Ok(modulo.GetBuscaFornecedorCodigo(codigo));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para obter as Fontes Fornecedoras
        /// </summary>
        /// <returns>JsonResult contendo o resultado da operação (FatFontesFornecedorasModel)</returns>
        [AcceptVerbs("GET")]
        [Route("FatFontesFornecedoras")]
        public ActionResult<FatFontesFornecedorasModel> GetFontesFornecedoras()
        {
            try
            {
                // The full list is returned with no filter and no paging.
                return Ok(modulo.GetFatFontesFornecedoras());
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Método responsável por buscar endereço alternativo, pela base de dados
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="cliente"></param>
        /// <param name="nroEndereco"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("FatEnderecoNFRetornaEndereco/{empresa}/{revenda}/{cliente}/{contato}")]
        [ProducesResponseType(200, Type = typeof(EnderecoTipoVia))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EnderecoTipoVia> EnderecoNFAlternativo(int empresa, int revenda, int cliente, int? nroEndereco, int contato)
        {
            try
            {
                // nroEndereco has no route segment, so it binds from the query string and is null
                // when the query string does not include it.
                return Ok(modulo.EnderecoNFAlternativo(empresa, revenda, cliente, nroEndereco, contato));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Descrição: verifica as empresas da revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ValidaModalNF")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidaEndereco(int empresa, int revenda)
        {
            try
            {
                // The route has no placeholders, so empresa and revenda bind from the query string
                // and default to 0 when they are missing.
                return Ok(modulo.ValidaEndereco(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Lista fixa para uso em Componente Dropdown
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("ListarFontesFornecedoraDropDown")]
        [ProducesResponseType(200, Type = typeof(List<FatFontesFornecedorasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatFontesFornecedorasModel>> ListarFontesFornecedoraDropDown(bool adicionarTodos = true)
        {
            try
            {
                // adicionarTodos defaults to true, so callers that leave out the query parameter
                // get the module's list built with that flag set.
                return Ok(modulo.ListarFontesFornecedoraDropDown(adicionarTodos));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Função para atualizar as Fontes Fornecedoras com base em um model e chave recebidos
        /// </summary>
        /// <param name="model">model (FatFontesFornecedoras)</param>
        /// <param name="fonte">chave (Fonte)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("PUT")]
        [Route("PutFatFontesFornecedoras/{fonte}")]
        public ActionResult PutFontesFornecedoras(FatFontesFornecedorasModel model, Int32 fonte)
        {
            // The row is located by the route fonte, and the check runs outside the try, so its
            // own exceptions are not caught here.
            if (!modulo.VerificaBanco(fonte))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {fonte}");
            }
            try
            {
                // The route fonte is passed separately from the model, so the module can find the
                // row by its current code.
                modulo.PutFatFontesFornecedoras(model, fonte);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção de Fontes Fornecedoras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para deletar as Fontes Fornecedoras com base em um model e chave recebidos
        /// </summary>
        /// <param name="fonte">Chave Fonte do model Recebido</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteFatFontesFornecedoras/{fonte}")]
        public ActionResult DeleteFatFontesFornecedoras(Int32 fonte)
        {
            // A delete for a fonte that cannot be found is stopped with 400 before the module is
            // called.
            if (!modulo.VerificaBanco(fonte))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {fonte}");
            }
            try
            {
                modulo.DeleteFatFontesFornecedoras(fonte);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção de Fontes Fornecedoras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }
    }

}
