using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Net.Http;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Financeiro.Compartilhado.Modulo;
using static MelveLin.Utils.CNPComponentes.CNPUtils;


/// <summary>
/// Controller que representa a entidade Key de fat_financeira
/// </summary>
namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    ///  Classe responsável pela manuntenção da entidade fat_financeira
    /// </summary>
    [Route("Faturamento/Cadastros/Financeira")]
    [ApiController]
    public class FatFinanceiraController : ControllerBase
    {
        /// <summary>
        /// Both modules are created for each request together with the controller instance.
        /// </summary>
        private FatFinanceiraModulo modulo = new FatFinanceiraModulo();
        private FinBancoModulo finBancoModulo = new FinBancoModulo();

        /// <summary>
        /// Função para definir a visibilidade do input Tipo de Financeira com base na chave Empresa e Revenda
        /// </summary>
        /// <param name="Empresa">Chave Empresa para busca</param>
        /// <param name="Revenda">Chave Revenda para busca</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("GET")]
        [Route("RetornaInputVisivel/{Empresa}/{Revenda}")]
        public ActionResult RetornaInputVisivel(int Empresa, int Revenda)
        {
            try
            {
                bool Visivel = false;
                GerRevendaModulo _RevendaModulo = new(Empresa, Revenda);

                // The comparison is exact and case-sensitive: only the value "FORD" makes the
                // input visible, and any other brand, including a null one, leaves it hidden.
                if (_RevendaModulo.Marca == "FORD")
                {
                    Visivel = true;
                }

                // The result is wrapped as an object with a single Visivel property, so the JSON
                // body looks like {"Visivel":true} and not a bare boolean.
                return Ok(new
                {
                    Visivel
                });
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para Buscar o Nome de um Cliente atraves do código
        /// </summary>
        /// <param name="Cliente">Código do Cliente</param>
        /// <returns>JsonResult Retornando o resultado da busca</returns>
        [AcceptVerbs("GET")]
        [Route("GetNomeCliente/{Cliente}")]
        public ActionResult GetNomeCliente(int Cliente)
        {
            try
            {
                // This local module hides the financeira field; only the client module is used for
                // the name lookup.
                var modulo = new FatClienteModulo();
                return Ok(modulo.GetNomeCliente(Cliente, null));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para obter usuario operador
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("GetUsuarioOperador")]
        public ActionResult GetUsuarioOperador([FromBody] UsuariosModulo pFiltro)
        {
            try
            {
                // The filter comes from the body as a whole module object, and the static selector
                // receives it as is.
                return Ok(UsuariosModulo.SelRegistroUsuario(pFiltro));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para obter as Financeiras
        /// </summary>
        /// <returns>JsonResult contendo o resultado da operação (FatFinanceira)</returns>
        [AcceptVerbs("GET")]
        [Route("GetFinanceira")]
        public ActionResult<FatFinanceiraModel> GetFinanceira()
        {
            try
            {
                // No company or branch key is given, so every financeira the module returns goes
                // back in one response.
                return Ok(modulo.GetFatFinanceira());
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Método responsável por buscar Todas as Financeiras com um Select Registro
        /// </summary>
        /// <param name="selecionado"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("GetAllFinanceira/{selecionado}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> GetAllFinanceira(string selecionado)
        {
            try
            {
                // The selecionado route segment is passed unchanged to the selector, which decides
                // how it is used.
                var sel = FatFinanceiraModulo.GetFatFinanceiraCliente(selecionado);
                sel.execute();
                return sel;
            }
            catch (Exception ex)
            {
                // Unlike the 400-list endpoints, this path lets the exception manager choose both
                // the status and the body.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The request URL and the raw selecionado value are logged with the message before
                // responding, so failed lookups can be traced.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), selecionado, ex.Message, "", "log");
                // If the exception manager returns no status code, the response falls back to 500.
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }
		/// <summary>
        /// Função para atualizar as Financeiras com base em em um JSON recebido
        /// </summary>
        /// <param name="model"> JSON recebido </param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("PUT")]
        [Route("PutFinanceiraBanco")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutFinanceiraBanco([FromBody] PutFinanceiraBancoModel model)
        {
            try
            {
                finBancoModulo.PutFinanceiraBanco(model);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção das Financeiras"));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The whole model is serialized into the log, so every field the client sent is
                // stored with the error.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(model), ex.Message, "", "log");
                return StatusCode(result.StatusCode ?? (int)HttpStatusCode.InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Função para inserir as Financeiras com base em um model(modal) recebido
        /// </summary>
        /// <param name="model">model (FatFinanceira)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("PostFinanceira")]
        public ActionResult PostFinanceira(FatFinanceiraModel model)
        {
            try
            {
                modulo.PostFatFinanceira(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção das Financeiras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para atualizar as Financeiras com base em um model(modal) recebido
        /// </summary>
        /// <param name="model">model (FatFinanceira)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("PUT")]
        [Route("PutFinanceira")]
        public ActionResult PutFinanceira(FatFinanceiraModel model)
        {
            // The financeira is located only by Cliente from the body, so changing Cliente in the
            // model points the update at a different row.
            if (!modulo.VerificaBanco(model.Cliente))
            {
                // This 400 returns one string, while the catch below returns a list of messages.
                return StatusCode(400, $"Erro ao identificar o Cliente {model.Cliente}");
            }
            try
            {
                modulo.PutFatFinanceira(model);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção das Financeiras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para deletar as Financeiras com base em um model(modal) recebido
        /// </summary>
        /// <param name="Cliente">Chave Cliente do model Recebido</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteFinanceira/{Cliente}")]
        public ActionResult DeleteFinanceira(Int32 Cliente)
        {
            // A missing Cliente is answered with 400 before any delete is attempted.
            if (!modulo.VerificaBanco(Cliente))
            {
                return StatusCode(400, $"Erro ao identificar o Cliente {Cliente}");
            }
            try
            {
                modulo.DeleteFatFinanceira(Cliente);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção das Financeiras"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }
    }
}
