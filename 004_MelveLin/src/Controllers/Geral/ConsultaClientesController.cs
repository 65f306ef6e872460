/*
 * Serves the customer-lookup HTTP endpoints under Geral/ConsultaClientes, each a thin wrapper that
 * forwards the request body or route value to a module and wraps the result in a 200. Most actions
 * share one error path: ExceptionManager.RetornaMensagemDeErro turns the exception into a status
 * and a body, falling back to 500 when no status is set. The obsolete PostConsultaClientes action
 * and GetNomeCliente instead answer 400 with Conexao's message list. The work goes to
 * ConsultaClientesModulo, either the shared field or a fresh instance, or to
 * ConsultaClientesApplicationModulo, NisRimTransferenciaModulo, OfiFichaSeguimentoModulo and
 * FatClienteModulo.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/ConsultaClientes")]
    [ApiController]
    public class ConsultaClientesController : ControllerBase
    {
        /// <summary>
        /// Shared by the actions that call modulo directly; ASP.NET Core builds a new controller
        /// for each request by default, so this instance lives for one request.
        /// </summary>
        readonly ConsultaClientesModulo modulo = new ConsultaClientesModulo();

        [HttpPost]
        [Route("RecepcaoVeiculosParametros")]
        [ProducesResponseType(200, Type = typeof(RecepcaoVeiculosParametrosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RecepcaoVeiculosParametrosResult> RecepcaoVeiculosParametros(RecepcaoVeiculosParametrosRequest model)
        {
            try
            {
                return Ok(modulo.RecepcaoVeiculosParametros(model));
            }
            catch (Exception ex)
            {
                // The mapped result supplies both status and body; when its StatusCode is null the
                // response falls back to 500, so an exception the manager leaves unclassified
                // still yields a server error.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// cliente is bound from the route; with [ApiController], a segment that is not a valid int
        /// produces an automatic 400 before the action body runs.
        /// </summary>
        [HttpGet]
        [Route("PerguntaPessoaExposta/{cliente}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PerguntaPessoaExposta(int cliente)
        {
            try
            {
                // The call returns nothing to forward, so success is an empty 200; the declared
                // 208 dialog response can only come from the catch block, since the try path
                // always answers Ok().
                new ConsultaClientesApplicationModulo().PerguntaPessoaExposta(cliente);
                return Ok();
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("VerificaAtendimentoCliente")]
        [ProducesResponseType(200, Type = typeof(FatNotificacaoCadastroDesatualizadoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatNotificacaoCadastroDesatualizadoModel> VerificaAtendimentoCliente(VerificaAtendimentoClienteRequest model)
        {
            try
            {
                // A new application module is built for each call; the declared 412 status, like
                // the 208 above, can only come out of the exception mapping.
                return Ok(new ConsultaClientesApplicationModulo().VerificaAtendimentoCliente(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        /// <summary>
        /// Retorna a consulta de clientes, de acordo com os dados informados no 
        /// fito de minimizar inconsistencias na criação da ficha de cliente, 
        /// realiza consultas com base no CPF/CNPJ,Nome do cliente e e-mail/telefone.
        /// 
        /// Assim retorna uma tabela com os possíveis cadastros a partir do CPF informado,
        /// ou uma tabela com possíveis cadastros de acordo com Nome Cliente e e-mail/telefone,
        /// </summary>
        [AcceptVerbs("POST")]
        [Obsolete("Substituir pelo end-point Geral/ConsultaClientes/ConsultaClientes, que retorna os icones, a legenda de cores e que permite pesquisar por outras informações")]
        [Route("PostConsultaClientes")]
        public ActionResult<ConsultaClientesModel> GetConsultaClientes(BuscaCliente model)
        {

            try
            {
                // Failures here follow the older convention: any exception becomes a 400 with the
                // user-message list from Conexao, not the mapped status used by the newer actions.
                return Ok(modulo.PostBuscaCliente(model));
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }

        }

        /// <summary>
        /// Consulta clientes por nome, cpf/cnpj ou email/telefone
        /// </summary>
        [MelveLin.Utils.MethodGroup("Catalogo.Veiculos.CRM")]
        [MelveLin.Utils.MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MelveLin.Utils.MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MelveLin.Utils.MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(List<BuscaClienteAtendimentoBalcaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost()]
        [Route("ConsultaClientes")]
        public ActionResult<List<BuscaClienteAtendimentoBalcaoModel>> ConsultaClientes([FromBody] DadosPesquisaClienteAtendimentoBalcaoModel item)
        {
            try
            {
                // A transfer order number, when present, takes precedence over any Cliente sent in
                // the body; the customer is looked up from Empresa, Revenda and the order. If the
                // lookup returns null, Cliente becomes -1, so an unknown order sent with Cliente
                // 123 is searched as -1 rather than 123.
                if (!string.IsNullOrEmpty(item.PedidoTransferencia))
                {
                    ObterClienteCDPedidoModel cliente = new NisRimTransferenciaModulo().ObterClienteCDPedido(item.Empresa, item.Revenda, item.PedidoTransferencia);
                    item.Cliente = cliente?.Cliente ?? -1;
                }
                // The search runs on the modified item, so the Cliente value set above is what
                // reaches BuscaClienteAtendimentoBalcao.
                ConsultaClientesModulo consultaClientesModulo = new ConsultaClientesModulo();
                return Ok(consultaClientesModulo.BuscaClienteAtendimentoBalcao(item));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<ConsultaClienteJuridicoResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost()]
        [Route("ObterListaClienteJuridico")]
        public ActionResult<List<ConsultaClienteJuridicoResponse>> ObterListaClienteJuridico(ConsultaClienteJuridicoRequest filtro)
        {
            try
            {
                // Forwards the filter unchanged and returns the module's list as the body.
                ConsultaClientesModulo consultaClientesModulo = new ConsultaClientesModulo();
                return Ok(consultaClientesModulo.ObterListaClienteJuridico(filtro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaClientesFichasSimilares")]
        [ProducesResponseType(200, Type = typeof(ClientesFichasSimilaresResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClientesFichasSimilaresResult> BuscaClientesFichasSimilares(BuscaCliente model)
        {
            try
            {
                // Takes the same BuscaCliente input as the obsolete PostConsultaClientes action
                // but returns a ClientesFichasSimilaresResult.
                return Ok(modulo.BuscaClientesFichasSimilares(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaFichasSimilares")]
        [ProducesResponseType(200, Type = typeof(List<FichasSimilaresResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichasSimilaresResult>> BuscaFichasSimilares(BuscaCliente model)
        {
            try
            {
                // Takes the same input as the action above, but the module returns a plain list of
                // FichasSimilaresResult.
                return Ok(modulo.BuscaFichasSimilares(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }



        /// <summary>
        /// Consulta os dados de na aba de placa no modelo novo de busca de cliente
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaVeiculosCliente")]
        [ProducesResponseType(200, Type = typeof(List<BuscaVeiculosClienteResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaVeiculosClienteResult>> BuscaVeiculosCliente(BuscaVeiculosClienteRequest model)
        {
            try
            {
                // The vehicle lookup is delegated to OfiFichaSeguimentoModulo rather than to the
                // customer module.
                return Ok(new OfiFichaSeguimentoModulo().BuscaVeiculosCliente(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        [AcceptVerbs("GET")]
        [Route("GetNomeCliente/{Cliente}")]
        public ActionResult<FatClienteSeleciona> GetNomeCliente(int Cliente)
        {
            try
            {
                // This local variable shadows the controller's modulo field inside this action.
                var modulo = new FatClienteModulo();
                // The second argument is passed as null; errors follow the 400 message-list
                // convention.
                return Ok(modulo.GetNomeCliente(Cliente, null));
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Legenda")]
        [ProducesResponseType(200, Type = typeof(LegendaConsultaClientesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<LegendaConsultaClientesModel> RetornaLegenda()
        {
            try
            {
                // The legend body is whatever a newly constructed LegendaConsultaClientesModel
                // holds; no request data is involved.
                return Ok(new LegendaConsultaClientesModel());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultaClientesPlaca")]
        [HttpPost()]
        public ActionResult<List<BuscaClientePlacaResponse>> ConsultaClientesPlaca([FromBody] BuscaClientePlaca model)
        {
            try
            {
                return Ok(modulo.BuscaClientePlaca(model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Unlike the other mapped actions, the status is fixed at 500, so the StatusCode
                // from the mapped result is not used and only its Value is returned.
                return StatusCode(500, result.Value);
            }
        }



    }
}
