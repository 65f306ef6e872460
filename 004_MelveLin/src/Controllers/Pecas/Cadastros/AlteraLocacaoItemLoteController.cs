using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Every action creates its own PecItemRevendaModulo, so no state is shared between calls.
    /// </summary>
    [Route("Pecas/Cadastros/AlteraLocacaoItemLote")]
    [ApiController]
    public class AlteraLocacaoItemLoteController : ControllerBase
    {
        /// <summary>
        /// This duplicates the Route attribute value and must be kept in step with it if the route
        /// changes.
        /// </summary>
        private const string rota = "Pecas/Cadastros/AlteraLocacaoItemLote";

        /// <summary>
        /// Retorna um objeto do tipo <see cref="PecItemRevendaLocacaoResult"/> caso não ocorra erro nas validações realizadas
        /// </summary>
        /// <returns>Endereco contendo os resultados caso obtidos com sucesso</returns>
        [ProducesResponseType(typeof(DTO.Results.Pecas.PecItemRevendaLocacaoResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpGet("ObtemDisponivelLocacaoItem/{Empresa}/{Revenda}/{ItemEstoque}")]
        public ActionResult<DTO.Results.Pecas.PecItemRevendaLocacaoResult> ObtemDisponivelLocacaoItem(int Empresa, int Revenda, int ItemEstoque)
        {
            try
            {
                // Errors come back with the status chosen by ExceptionManager, for example 412
                // when validation fails, and 500 otherwise.
                PecItemRevendaModulo modulo = new();

                return Ok(modulo.ObtemDisponivelLocacaoItem(Empresa, Revenda, ItemEstoque));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Verifica se existe algum registro na  tabela de LocacaoPecasEntregue para o objeto passado no parametro
        /// </summary>
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpPost("VerificaExisteLocacao")]
        public ActionResult<bool> VerificaExisteLocacao(PecItemRevendaLocacaoRequest Request)
        {
            try
            {
                PecItemRevendaModulo modulo = new();

                return Ok(modulo.VerificaExisteLocacao(Request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Verifica se as quantidades informadas para retirar de locacao nas datas informadas nos parametros são válidas
        /// </summary>
        /// <param name="model">Request contendo fquantidade a retirar por item locado em cada data e o DATE da geração no cliente </param>
        /// <returns>True caso seja válido e False caso não exita alteração ou se o usuario clicar em Nao na mensagem de confirmação referente a quantidade a retirar na mesma data em que foi efetuada locacao</returns>
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpPost("VerificaLocacao")]
        public ActionResult<bool> VerificaLocacao(PecItemRevendaLocacaoRequest model)
        {
            try
            {
                // A 208 result carries a confirmation dialog. The client is expected to ask the
                // user and call again; it is not an error.
                PecItemRevendaModulo modulo = new();

                return Ok(modulo.VerificaLocacao(model));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Insere um registro na tabela de de histório locações quando uma locação é efetuada na tela de alterar locação por item selecionado
        /// </summary>
        /// <param name="listaLocacoes">objeto contendo lista com as locações a serem alteradas</param>
        /// <returns>True caso a alteração tenha ocorrido com sucesso</returns>
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpPost("AlteraLocacoes")]
        public ActionResult<bool> AlteraLocacoes(PecItemRevendaLocacoesRequest listaLocacoes)
        {
            try
            {
                PecItemRevendaModulo modulo = new();

                // Call this only after VerificaLocacao has accepted the same quantities, because
                // this action performs the change.
                return Ok(modulo.AlteraLocacoes(listaLocacoes));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
