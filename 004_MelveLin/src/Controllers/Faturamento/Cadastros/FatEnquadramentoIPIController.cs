using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Modulos.Faturamento;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Geral.Modulos;

/// <summary>
/// Controller que representa a entidade Key de fat_cod_tributacao_ipi
/// </summary>
namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    ///  Classe responsável pela manuntenção das entidades fat_cod_tributacao_ipi,fat_cfop 
    /// </summary>
    [Route("Faturamento/Cadastros/MntCodEnquadramentoIPI")]
    [ApiController]
    public class FatEnquadramentoIPIController : ControllerBase
    {
        /// <summary>
        /// A new controller instance is created per request in ASP.NET Core, so this module is
        /// never shared between requests or callers.
        /// </summary>
        private FatEnquadramentoIPIModulo modulo = new FatEnquadramentoIPIModulo();

        /// <summary>
        /// Função para Selecionar os Tipo de Transação com base em um filtro
        /// </summary>
        /// <param name="pFiltro">Filtro (FatTipoTransacao)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("SelTipoTransacao")]
        public SelRegistro GetTipoTransacao([FromBody] FatTipoTransacao pFiltro)
        {
            // The 5 and true are passed through to the selection builder unchanged; this
            // controller gives them no meaning of its own.
            var registro = FatTipoTransacao.SelRegistroFatTipoTransacao(pFiltro, 5, true);
            // The selection is executed here before returning, so the response carries the fetched
            // rows and not just the query setup.
            registro.execute();
            return registro;
        }

        /// <summary>
        /// Função para Selecionar os Códigos de Tributação com base em um filtro
        /// </summary>
        /// <param name="pFiltro">Filtro (CodigoTributacaoModulo)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("SelCodigoTributacao")]
        public SelRegistro GetCodigoTributacao([FromBody] CodigoTributacaoModulo pFiltro)
        {
            // Unlike GetTipoTransacao, nothing here calls execute, and there is no try/catch, so
            // any failure surfaces through the framework's default error handling and not as a 400
            // message list.
            return CodigoTributacaoModulo.SelRegistroCodigoTributacao(pFiltro);
        }

        /// <summary>
        /// Função para Buscar o Nome de um Cliente atraves do código
        /// </summary>
        /// <param name="Cliente">Código do Cliente</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("GET")]
        [Route("GetClienteNome/{Cliente}")]
        public ActionResult GetClienteNome(int Cliente)
        {
            try
            {
                // This local module hides the class field of the same name, so the IPI module is
                // not touched by the name lookup.
                var modulo = new FatClienteModulo();
                return Ok(modulo.GetNomeCliente(Cliente, null));
            }
            catch (Exception ex)
            {
                // Every failure is reported as 400 with user-facing message lines, even when the
                // cause is a server or database error.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para obter o Código enquadramento IPI com base em uma chave do model recebido
        /// </summary>
        /// <param name="Empresa">Chave Empresa do model Recebido</param>
        /// <param name="Revenda">Chave Revenda do model Recebido</param>
        /// <returns>JsonResult contendo o resultado da operação (FatEnquadramentoIPI)</returns>
        [AcceptVerbs("GET")]
        [Route("MntCodEnquadramentoIPI/{Empresa}/{Revenda}")]
        public ActionResult<FatEnquadramentoIPIModel> GetMntCodEnquadramentoIPI(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda come only from the route, so the result is always scoped to
                // one company and branch pair.
                return Ok(modulo.GetFatEnquadramentoIPI(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para inserir o Código enquadramento IPI com base em um model recebido
        /// </summary>
        /// <param name="model">model (FatEnquadramentoIPI)</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("POST")]
        [Route("PostMntCodEnquadramentoIPI")]
        public ActionResult PostMntCodEnquadramentoIPI(FatEnquadramentoIPIModel model)
        {
            try
            {
                // The model is bound from the body by ApiController inference; an invalid model is
                // rejected with 400 before this line runs.
                modulo.PostFatEnquadramentoIPI(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção do Código Enquadramento IPI"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para atualizar o Código enquadramento IPI com base em um model e chave recebidos
        /// </summary>
        /// <param name="model">model (FatEnquadramentoIPiModel)</param>
        /// <param name="TipoTransacao">Chave TipoTransacao do model Recebido</param>
        /// <param name="CodigoTributacao">Chave CodigoTributacao do model Recebido</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("PUT")]
        [Route("PutMntCodEnquadramentoIPI/{TipoTransacao}/{CodigoTributacao}")]
        public ActionResult PutMntCodEnquadramentoIPI(FatEnquadramentoIPIModel model, String TipoTransacao, Int32 CodigoTributacao)
        {
            // The existence check runs outside the try, so an exception thrown by VerificaBanco is
            // not turned into the message list below.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, TipoTransacao, CodigoTributacao))
            {
                // This branch returns a single string, while the catch below returns a list, so
                // clients must handle both shapes under 400.
                return StatusCode(400, $"Erro ao identificar o campo Tipo de Transação {TipoTransacao}, e Código Tributação {CodigoTributacao}");
            }
            try
            {
                // The route keys are passed alongside the model, so the module can locate the row
                // by its existing keys even if the body holds new ones.
                modulo.PutFatEnquadramentoIPI(model, TipoTransacao, CodigoTributacao);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção do Código Enquadramento IPI"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Função para deletar o Código enquadramento IPI com base em um model e chaves recebidas
        /// </summary>
        /// <param name="Empresa">Chave Empresa do model Recebido</param>
        /// <param name="Revenda">Chave Revenda do model Recebido</param>
        /// <param name="TipoTransacao">Chave TipoTransacao do model Recebido</param>
        /// <param name="CodigoTributacao">Chave CodigoTributacao do model Recebido</param>
        /// <returns>JsonResult contendo o resultado da operação</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteMntCodEnquadramentoIPI/{Empresa}/{Revenda}/{TipoTransacao}/{CodigoTributacao}")]
        public ActionResult DeleteMntCodEnquadramentoIPI(int Empresa, int Revenda, String TipoTransacao, Int32 CodigoTributacao)
        {
            // Here all four keys come from the route, so the check and the delete always target
            // the same row.
            if (!modulo.VerificaBanco(Empresa, Revenda, TipoTransacao, CodigoTributacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Tipo de Transação {TipoTransacao}, e Código Tributação {CodigoTributacao}");
            }
            try
            {
                modulo.DeleteFatEnquadramentoIPI(Empresa, Revenda, TipoTransacao, CodigoTributacao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção do Código Enquadramento IPI"));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, mensagem);
            }
        }
    }
}
