/*
 * Serves the vehicle evaluation (avaliação) endpoints. They search evaluations by ficha or plate,
 * consult by client or plate, confirm a selection, list evaluations of a proposal and build
 * payment data. Every action delegates to one VeiAvaliacaoModulo created in the constructor. Error
 * handling is not uniform. Some actions return 400 with the raw exception message. Some wrap the
 * message through Conexao's warning formatter before a 400. Others use ExceptionManager, which can
 * yield any status and falls back to 500. Callers must handle each shape.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Results.VeiculoCompartilhado;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos
{

    [ApiController]
    [Route(rota)]
    public class VeiAvaliacaoController : ControllerBase
    {
        /// <summary>
        /// The route is empty, so the class adds no prefix and each action's route is its full
        /// path, for example "BuscaAvaliacaoCliente" or "Avaliacao/ConsultaCliente".
        /// </summary>
        private const string rota = "";

        private readonly VeiAvaliacaoModulo veiAvaliacao;

        public VeiAvaliacaoController()
        {
            veiAvaliacao = new VeiAvaliacaoModulo();
        }

        /// <summary>
        /// Busca avaliação sem placa informada
        /// </summary>
        [HttpPost]
        [Route("BuscaAvaliacaoCliente")]

        [SwaggerRequestExample(typeof(BuscaAvaliacaoClienteModel), typeof(BuscaAvaliacaoClienteModelExample))]
        public ActionResult<List<VeiAvaliacaoSimplificadoModel>> BuscaAvaliacaoCliente(BuscaAvaliacaoClienteModel pFiltro)
        {
            try
            {
                // This searches by Empresa, Revenda and Ficha, while BuscaAvaliacaoPlaca below
                // passes Placa in the third position instead.
                return Ok(veiAvaliacao.BuscaAvaliacaoFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha));
            }
            catch (Exception e)
            {
                // Every exception here, whatever its cause, becomes a 400 carrying only the
                // message text.
                return StatusCode(400, e.Message);
            }
            
        }

		[HttpPost]
		[Route("Avaliacao/ConsultaCliente")]
		[SwaggerRequestExample(typeof(FiltroConsultaClienteModel), typeof(FiltroConsultaClienteModelExample))]
		public ActionResult<List<VeiAvaliacaoSimplificadoModel>> ConsultaCliente(FiltroConsultaClienteModel pFiltro)
		{
			try
			{
				return Ok(veiAvaliacao.ConsultaCliente(pFiltro.Empresa, pFiltro.Cliente));
			}
			catch (Exception e)
			{
				// The message is passed through RetornaMensagemWarning before it is returned as
				// 400. This filter uses only Empresa and Cliente, with no Revenda.
				return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
			}
		}


		[AcceptVerbs("GET")]
        [Route("Avaliacao/ConsultaAvaliacaoProposta/{Empresa}/{Revenda}/{Proposta}")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaAvaliacaoPropostaResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaAvaliacaoPropostaResult>> ConsultaAvaliacaoProposta
        (int Empresa, int Revenda, int Proposta)
        {
            try
            {
                return Ok(veiAvaliacao.ConsultaAvaliacaoProposta(Empresa, Revenda, Proposta));
            }
            catch (Exception e)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Busca avaliação com placa informada
        /// </summary>
        [HttpPost]
        [Route("BuscaAvaliacaoPlaca")]

        [SwaggerRequestExample(typeof(BuscaAvaliacaoPlacaModel), typeof(BuscaAvaliacaoPlacaModelExample))]
        public ActionResult<List<VeiAvaliacaoSimplificadoModel>> BuscaAvaliacaoPlaca(BuscaAvaliacaoPlacaModel pFiltro)
        {
            try
            {
                // Same error convention as BuscaAvaliacaoCliente: any failure becomes 400 with the
                // bare message.
                return Ok(veiAvaliacao.BuscaAvaliacao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Placa));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
            
        }

        [HttpPost]
        [Route("Avaliacao/ConsultaPlaca")]
        [SwaggerRequestExample(typeof(FiltroConsultaPlacaModel), typeof(FiltroConsultaPlacaModelExample))]
        public ActionResult<ConsultaPlacaModel> ConsultaPlaca(FiltroConsultaPlacaModel pFiltro)
        {
            try
            {
                // The plate lookup is scoped by Empresa only, not by Revenda.
                return Ok(veiAvaliacao.ConsultaPlaca(pFiltro.Empresa, pFiltro.Placa));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
            }
        }

        [HttpPost]
        [Route("ConfirmaAvaliacaoSelecionada")]
        [SwaggerRequestExample(typeof(VeiAvaliacaoFichaModel), typeof(VeiAvaliacaoFichaModelExample))]
        public ActionResult<List<String>> ConfirmaAvaliacaoSelecionada(VeiAvaliacaoFichaModel veiAvaliacaoFicha)
        {
            try
            {
                // Passes the whole model to one ConfirmaSelecao overload, while the
                // Avaliacao/ConfirmaSelecao action calls another overload with three separate
                // values.
                veiAvaliacao.ConfirmaSelecao(veiAvaliacaoFicha);
                // The format call produces the fixed text "Ficha de Avaliação alterado com
                // sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Ficha de Avaliação"));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
            
        }

        [HttpPost]
        [Route("Avaliacao/ConfirmaSelecao")]
        [SwaggerRequestExample(typeof(ConfirmaSelecaoModel), typeof(ConfirmaSelecaoModelExample))]
        public ActionResult ConfirmaSelecao(ConfirmaSelecaoModel pFiltro)
        {
            try
            {
                // Uses the three-value overload with Empresa, Revenda and the evaluation number
                // taken from the body.
                veiAvaliacao.ConfirmaSelecao(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Avaliacao);
                return Ok("Avaliação vinculada com sucesso!");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(e.Message));
            }
        }

        [HttpGet]
        [ProducesResponseType(200, Type = typeof(AvaliacaoDadosPagamentoResult))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Avaliacao/ObterDadosPagamento/{Empresa}/{Avaliacao}")]
        public ActionResult<AvaliacaoDadosPagamentoResult> ObterDadosPagamento(int Empresa, int Avaliacao)
        {
            try
            {
                // DesPagamento left-pads the evaluation number with zeros to seven characters. For
                // example, 1234 becomes "AVALIAÇÃO [0001234]", and a number already seven or more
                // digits long is kept whole. The validity date comes from the module for the same
                // Empresa and Avaliacao.
                var retorno = new AvaliacaoDadosPagamentoResult
                {
                    DtaValidade = veiAvaliacao.ObterDtaValidade(Empresa, Avaliacao),
                    DesPagamento = $"AVALIAÇÃO [{Avaliacao.ToString().PadLeft(7, '0')}]"
                };
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the mapped error has no status code, 500 is used.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
