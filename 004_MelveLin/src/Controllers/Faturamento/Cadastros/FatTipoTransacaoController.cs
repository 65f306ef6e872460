/*
 * Provides HTTP endpoints around transaction types. These cover a body-driven selection lookup and
 * two department queries that differ only in the number passed to
 * GerDepartamento.GetGerDepartamento. There are also two flags derived from the dealer's brand
 * settings, CRUD for transaction types and for the transactions linked to one, and two read-only
 * lists. Most actions go through the FatTipoTransacao field and turn exceptions into a 400 with
 * Conexao.RetornaMensagemUsuario's message list. The two actions declared with
 * ProducesResponseType use FatTipoTransacaoModulo instead, and
 * ExceptionManager.RetornaMensagemDeErro, taking the status from its result and defaulting to 500.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Faturamento;
using
  MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Relative routes below sit under this prefix; the DescricaoLivre action's route starts with
    /// "/", so it ignores the prefix and is reached at its own absolute path.
    /// </summary>
    [Route("Faturamento/Cadastros/TipoTransacao")]
    [ApiController]
    public class FatTipoTransacaoController : ControllerBase
    {

        /// <summary>
        /// Used by the CRUD, VerificaBanco and linked-transaction actions.
        /// SelRegistroFatTipoTransacao is called on the type, not on this instance.
        /// </summary>
        FatTipoTransacao modulo = new FatTipoTransacao();
        /// <summary>
        /// Read only by ObterTipoTransacaoEntradaDescricaoLivre; ObterSelRegistroFatTipoTransacao
        /// creates its own instance.
        /// </summary>
        FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();

        [AcceptVerbs("POST")]
        [Route("SelRegistroFatTipoTransacao")]
        public ActionResult SelRegistroTransacao(FatTipoTransacao model)
        {
            try
            {
                // Same factory as the RefTransacaoOrigem lookup, but with 6 and false. The
                // selection is executed before Ok serializes it, and unlike that lookup, failures
                // here go through the catch.
                SelRegistro selecao = FatTipoTransacao.SelRegistroFatTipoTransacao(model, 6, false);
                selecao.execute();
                return Ok(selecao);
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Obtém o Departamento.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("GetDepartamentoPecas/{Empresa}/{Revenda}")]
        public ActionResult<GerDepartamentoModel> GetDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // A new GerDepartamento is created per call and bound to the route's company and
                // dealer. The argument 1 is the only difference from GetDepartamentoVeiculos,
                // which passes 2.
                GerDepartamento obj = new GerDepartamento(Empresa, Revenda);
                return Ok(obj.GetGerDepartamento(1));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Obtém o Departamento.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("GetDepartamentoVeiculos/{Empresa}/{Revenda}")]
        public ActionResult<GerDepartamentoModel> GetDepartamentoVeiculos(int Empresa, int Revenda)
        {
            try
            {
                GerDepartamento obj = new GerDepartamento(Empresa, Revenda);
                // Mirrors GetDepartamento line for line except for the argument 2; a change to one
                // usually needs the same change in the other.
                return Ok(obj.GetGerDepartamento(2));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Obtém os inputs visiveis
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // Reads the dealer's TipoMarca and Marca through GerRevendaModulo. Both flags
                // start false, and each is switched on by an exact, case-sensitive string
                // comparison.
                GerRevendaModulo _modulo = new GerRevendaModulo(Empresa, Revenda);
                bool isInputPlacaVisivel = false;
                bool isValoresReadyOnly = false;
                // Example: TipoMarca "P" gives isInputPlacaVisivel true, while any other value,
                // including "p" or null, leaves it false.
                if (_modulo.TipoMarca == "P")
                {
                    isInputPlacaVisivel = true;
                }

                if (_modulo.Marca == "CUMI")
                {
                    isValoresReadyOnly = true;
                }

                // The anonymous object's property names become the JSON field names, so renaming
                // the locals changes the response contract.
                return Ok(new
                {
                    isInputPlacaVisivel,
                    isValoresReadyOnly
                });
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Obtém os tipos de transação.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("TipoTransacao")]
        public ActionResult<FatTipoTransacaoModel> GetTipoTransacao()
        {
            try
            {
                // No route or query keys are passed, and the module's result is returned
                // unchanged.
                return Ok(modulo.GetFatTipoTransacao());
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Inseri novo tipo tipo transação.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("PostTipoTransacao")]
        public ActionResult PostTipoTransacao(FatTipoTransacaoModel model)
        {
            try
            {
                modulo.PostFatTipoTransacao(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Tipos de Transação"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Altera tipo tipo transação.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("PutTipoTransacao/{TipoTransacao}")]
        public ActionResult PutTipoTransacao(FatTipoTransacaoModel model, string TipoTransacao)
        {
            // The route code is checked, not the model. This runs outside the try, so an exception
            // from VerificaBanco bypasses the message-list handling.
            if (!modulo.VerificaBanco(TipoTransacao))
            {
                // Plain concatenation: an update for code "X1" that cannot be identified returns
                // "Erro ao identificar o campo Código X1".
                return StatusCode(400, "Erro ao identificar o campo Código " + TipoTransacao);
            }

            try
            {
                modulo.PutFatTipoTransacao(model, TipoTransacao);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Tipos de Transção"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Deleta tipo tipo transação.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteTipoTransacao/{TipoTransacao}")]
        public ActionResult DeleteTipoTransacao(string TipoTransacao)
        {
            // Same guard as the update; when it fails, DeleteFatTipoTransacao is never called.
            if(!modulo.VerificaBanco(TipoTransacao))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + TipoTransacao);
            }

            try
            {
                
                modulo.DeleteFatTipoTransacao(TipoTransacao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Tipos de Transção"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Retorna os campos de transações por tipo de transação
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("GetTransacoes/{TipoTransacao}")]
        public ActionResult GetTransacao(string TipoTransacao)
        {
            try
            {
                // The route code alone selects which linked transactions are returned.
                return Ok(modulo.GetTipoTransacaoVinculadas(TipoTransacao));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Atualiza as transações vinculadas ao tipo de transação
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("UpdateTransacoes/{TipoTransacao}")]
        public ActionResult UpdateTransacoes(FatTipoTransacao pFiltro, string TipoTransacao)
        {
            try
            {
                // The body is bound as a whole FatTipoTransacao and passed together with the route
                // code. No VerificaBanco guard runs before this update.
                modulo.UpdateTransacoes(pFiltro, TipoTransacao);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Transações"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Método que retorna o combo de tipo transação do tipo entrada com permissão de lançar serviço.
        /// </summary>
        /// <response code="200"> Lista combo tipo transação. </response>
        /// <response code="500"> Falha ao trazer informações. </response>
        /// <returns></returns>
        [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("/Faturamento/TipoTransacao/Entrada/DescricaoLivre")]
        public ActionResult<List<ComboFatTipoTransacao>> ObterTipoTransacaoEntradaDescricaoLivre()
        {
            try
            {
                // Fixed arguments, including "E", choose the combo contents. The result is
                // serialized once for the request log and then returned.
                List<ComboFatTipoTransacao> result = fatTipoTransacaoModulo.ComboFatTipoTransacao(false, true, "E", true);
                // Logs the full display URL with the serialized response before returning. A
                // failure while logging falls into the catch, which logs the same URL again with
                // the exception message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), resposta: JsonConvert.SerializeObject(result));

                return Ok(result);
            }
            catch(Exception ex)
            {
                // RetornaMensagemDeErro supplies both the status and the body; if its StatusCode
                // is null, GetValueOrDefault falls back to 500.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), resposta: ex.Message);

                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }

        /// <summary>
        /// Obtém os dados para montar o select registro de tipo transação
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterSelRegistroFatTipoTransacao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroFatTipoTransacao()
        {
            try
            {
                // This local, of type FatTipoTransacaoModulo, hides the modulo field (a
                // FatTipoTransacao) inside this method.
                FatTipoTransacaoModulo modulo = new FatTipoTransacaoModulo();
                SelRegistro dados = modulo.SelRegistroTransacaoTipoServico();

                return Ok(dados);
            }
            catch (Exception ex)
            {
                // Unlike the previous action, neither success nor failure here is written to the
                // request log.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
    }
}
