/*
 * Exposes HTTP endpoints for external parts sales: contacts, the client portfolio, client history,
 * negotiation, billing, lost sales, promotions and choosing how to contact a client. Each action
 * passes its route or body values to an application module and returns that module's result. Five
 * modules are held as fields, and the rest are created inside the action that uses them. Every
 * action except the client search wraps its module call in try/catch. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose StatusCode becomes the response status (500 when
 * it is null) and whose Value becomes the body.
 */
using MelveLin.Application.VEP.Modulo;
using MelveLin.Application.VEP.Modulo.Contatos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// All action routes are relative to this prefix, so for example the agenda list is reached at
    /// GET VendaExternaPecas/Contatos/Agenda/{empresa}/{revenda}/{usuario}.
    /// </summary>
    [Route("VendaExternaPecas")]
    [ApiController]
    public class VendaExternaPecasController : MelveLinControllerBase<VendaExternaPecasController>
    {
        /// <summary>
        /// These modules are created with the controller and reused by the actions below. ASP.NET
        /// Core builds a controller per request by default, so each request gets its own set. The
        /// negotiation, billing, lost sales, promotions, menu access and client search modules are
        /// instead created inside their actions.
        /// </summary>
        private readonly ContatosAgendaModulo ModuloAgenda = new ContatosAgendaModulo();
        private readonly SomaContatosModulo ModuloSumariza = new SomaContatosModulo();
        private readonly ContatosCarteiraClientesModulo ModuloCarteiraClientes = new ContatosCarteiraClientesModulo();
        private readonly HistoricoClienteModulo ModuloHistoricoCliente = new HistoricoClienteModulo();
        private readonly SelecionaFormaContatoModulo ModuloSelecionaFormaContato = new SelecionaFormaContatoModulo();

        /// <summary>
        /// Obtem a lista inicial dos contatos da caixa de entrada (grid da agenda de contatos)
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<ContatosAgendaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [HttpGet("Contatos/Agenda/{empresa}/{revenda}/{usuario}")]
        public ActionResult<List<ContatosAgendaModel>> GetDadosDoCliente(int empresa, int revenda, int usuario)
        {
            try
            {
                // This is the same query as ObterDadosAbaEmAndamento with the tab code fixed at 3,
                // so GET Contatos/Agenda/1/2/7 yields the same list as GET Contatos/1/2/7/3.
                var agenda = ModuloAgenda.ObterListaAgenda(empresa, revenda, usuario, 3);

                return Ok(agenda);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the caught exception into a status and a body; the
                // same two lines close every guarded action below.
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500, so an exception the manager assigns no
                // status to still produces an error response rather than a 200.
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ValidacaoAcessosMenusVEPModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ValidacaoAcessosMenusVEP")]
        public ActionResult<ValidacaoAcessosMenusVEPModel> ValidacaoAcessosMenusVEP(IdentificadorBaseAtendimentoModel dadosBase)
        {
            try
            {
                // The module result is returned directly instead of through Ok. ActionResult<T>
                // converts the value implicitly, so the client still gets 200 with the model as
                // the body. A new ValidacaoAcessosMenusVEPModulo is built for each call.
                return new Application.VEP.Modulo.ValidacaoAcessosMenusVEPModulo().Validacao(dadosBase);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtem a lista dos contatos da caixa de entrada
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<ContatosAgendaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("Contatos/{empresa}/{revenda}/{usuario}/{codigoAba}")]
        public ActionResult<List<ContatosAgendaModel>> ObterDadosAbaEmAndamento(int empresa, int revenda, int usuario, int codigoAba)
        {
            try
            {
                // In route matching, literal segments outrank parameters. Paths such as
                // Contatos/Agenda/..., Contatos/SomaContatos/... and Contatos/CarteiraClientes/...
                // therefore go to their own actions and never reach this one, even though they
                // also have five segments.
                var agenda = ModuloAgenda.ObterListaAgenda(empresa, revenda, usuario, codigoAba);

                return Ok(agenda);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtem quantitativo dos contatos das origens do ícone sino
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SomaContatosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("Contatos/SomaContatos/{empresa}/{revenda}/{usuario}")]
        public ActionResult<SomaContatosModel> SumarizaContatos(int empresa, int revenda, int usuario)
        {
            try
            {
                // The field SomaContatosModulo builds the counts in one call; this action adds
                // nothing and returns the model with 200.
                var contatos = ModuloSumariza.SumarizaContatos(empresa, revenda, usuario);

                return Ok(contatos);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtem a carteira de clientes do vendedor logado
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<ContatosCarteiraClientesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("Contatos/CarteiraClientes/{empresa}/{revenda}/{usuario}")]
        public ActionResult<List<ContatosCarteiraClientesModel>> GetCarteiraClientes(int empresa, int revenda, int usuario)
        {
            try
            {
                // This action only reads the portfolio and does not call AtualizarCarteira;
                // refreshing is the separate POST action below.
                var agenda = ModuloCarteiraClientes.ObterListaCarteiraClientes(empresa, revenda, usuario);

                return Ok(agenda);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Atualiza a carteira de clientes(prepara carteira clientes) do vendedor logado
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("Contatos/CarteiraClientes/Atualizar")]
        public ActionResult<string> AtualizarCarteiraClientes(IdentificadorBaseAtendimentoModel dadosBase)
        {
            try
            {
                // AtualizarCarteira returns nothing to the controller, so success is signalled
                // only by reaching the fixed message below. Any failure leaves through the catch
                // with the manager's status.
                ModuloCarteiraClientes.AtualizarCarteira(dadosBase);

                return Ok("Carteira atualizada com sucesso!");
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém o historico do cliente
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<HistoricoClienteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Obsolete("Substituir pelo end-point(POST): VendaExternaPecas/HistoricoCliente")]
        [HttpGet("HistoricoCliente/{empresa}/{revenda}/{cliente}")]
        public ActionResult<List<HistoricoClienteModel>> ObterHistoricoCliente(int empresa, int revenda, int cliente)
        {
            try
            {
                // This GET overload sits beside the POST one of the same name, and the two are
                // told apart by verb and route. It passes the three route values to the module,
                // while the POST passes the whole request model to another module overload.
                var agenda = ModuloHistoricoCliente.ObterHistoricoClientes(empresa, revenda, cliente);

                return Ok(agenda);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém o historico do cliente logado
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ResponseHistoricoClienteModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("HistoricoCliente")]
        public ActionResult<ResponseHistoricoClienteModel> ObterHistoricoCliente(RequestHistoricoClienteModel request)
        {
            try
            {
                // The request model goes whole to the module overload that takes
                // RequestHistoricoClienteModel, and its ResponseHistoricoClienteModel is returned
                // as 200.
                var resultado = ModuloHistoricoCliente.ObterHistoricoClientes(request);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém a negociação do cliente logado
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.NegociacaoClienteResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("NegociacaoCliente")]
        public ActionResult<NegociacaoClienteResponse> NegociacaoCliente(NegociacaoClienteRequest dados)
        {
            try
            {
                // The 503 among the declared responses can only come from the status
                // RetornaMensagemDeErro assigns, because this action sets no status itself.
                var resultado = new NegociacaoModulo().ObterNegociacao(dados);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Faturamento de um determinado cliente logado no VEP em componente aberto (Pecas)
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.FaturamentoClienteResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("FaturamentoCliente")]
        public ActionResult<FaturamentoClienteResponse> FaturamentoCliente(FaturamentoClienteRequest dadosFiltro)
        {
            try
            {
                // A new FaturamentoClienteModulo is built for this call, and the XML download
                // below creates its own instance too.
                var resultado = new FaturamentoClienteModulo().ObterFaturamentoCliente(dadosFiltro);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém o XML da nota fiscal de faturamento como arquivo para download
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterNotaFiscalFaturamento")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [MethodGroup("Catalogo.OutrasApis.Faturamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterNotaFiscalFaturamento(RequestXMLNotaFiscalModel request)
        {
            try
            {
                // resultado supplies both NomeDoArquivo for the header and XMLNotaFiscal for the
                // body.
                var resultado = new FaturamentoClienteModulo().ObtemXMLFaturamento(request);

                // Example: a NomeDoArquivo of NF123 gives an attachment disposition with the file
                // name NF123.xml, which asks the browser to save the body rather than display it.
                var cd = new ContentDisposition
                {
                    FileName = resultado.NomeDoArquivo + ".xml",
                    DispositionType = "attachment"
                };

                // The header is added by hand because File below gets no download name, and
                // without one it writes no Content-Disposition of its own.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff stops browsers from guessing a content type other than application/xml
                // for the body.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The file result converts implicitly to ActionResult<string>, so the declared
                // string type does not limit what is sent. The 412 in the attributes can only come
                // from the exception manager.
                return File(resultado.XMLNotaFiscal, "application/xml");
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }


        /// <summary>
        /// Obtem a lista de vendas perdidas do cliente
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<VendasPerdidasClienteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("VendasPerdidasCliente/{empresa}/{revenda}/{cliente}/{numeroVendasPerdidas}")]
        public ActionResult<List<VendasPerdidasClienteModel>> VendasPerdidasCliente(int empresa, int revenda, int cliente, int numeroVendasPerdidas)
        {
            try
            {
                // numeroVendasPerdidas goes to the module as-is; this action applies no range
                // check, so zero or negative values reach the module unchanged.
                var vendasPerdidas = new VendasPerdidasClienteModulo().ObterVendasPerdidasCliente(empresa, revenda, cliente, numeroVendasPerdidas);

                return Ok(vendasPerdidas);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Takes both usuario and cliente, unlike the lost-sales and history routes, which take
        /// only the client.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PromocoesClienteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("PromocoesClientes/{empresa}/{revenda}/{usuario}/{cliente}")]
        public ActionResult<List<PromocoesClienteModel>> ObterPromocoes(int empresa, int revenda, int usuario, int cliente)
        {
            try
            {
                // A new PromocoesClienteModulo is built for each call. The variable is named
                // agenda but holds whatever promotions list the module returns.
                var agenda = new PromocoesClienteModulo().ObterListaPromocoes(empresa, revenda, usuario, cliente);

                return Ok(agenda);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Metodo que retornar os Dados da Seleção de Forma de Contato
        /// </summary>
        [ProducesResponseType(200, Type = typeof(FormaContatoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("DadosSelecioneFormaContato")]
        public ActionResult<FormaContatoResponse> SelecioneFormaContato(VendaExternaPecasModel dados)
        {
            try
            {
                // Under [ApiController] the body is bound as VendaExternaPecasModel, and a body
                // that fails model validation is rejected with 400 before this code runs.
                var retorno = ModuloSelecionaFormaContato.ObterDadosFormaIniciativa(dados);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Método para validar a existencia de um contato do cliente na AGENDA
        /// </summary>
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ValidaContato")]
        public ActionResult<long> ValidaContatoExistente(FormaContatoRequest dados)
        {
            try
            {
                // The route is ValidaContato, but the module call made is GravaDadosContatoAgenda;
                // the long it returns is sent as the body unchanged.
                var retorno = ModuloSelecionaFormaContato.GravaDadosContatoAgenda(dados);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Método que verifica se a tela sera Editar ou Cadastrar um Novo atendimento 
        /// </summary>
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("CriarNovoContato")]
        public ActionResult<long> NovoAtendimento(FormaContatoRequest dados)
        {
            try
            {
                // This action and ValidaContato take the same FormaContatoRequest and return a
                // long from the same field module; only the module method differs.
                var retorno = ModuloSelecionaFormaContato.VerificaSeCriaAtendimento(dados);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Unlike the other portfolio routes this one takes no usuario, and its list comes straight
        /// from PreparaCarteiraClientes on the field module.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PreparaContatosCarteiraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("PreparaCarteiraClientes/{empresa}/{revenda}")]
        public ActionResult<List<PreparaContatosCarteiraModel>> PreparaCarteiraClientes(int empresa, int revenda)
        {
            try
            {
                // The module result is wrapped in Ok inline, with no local variable; failures take
                // the same catch path as the other actions.
                return Ok(ModuloCarteiraClientes.PreparaCarteiraClientes(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erroMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroMensagem.StatusCode ?? StatusCodes.Status500InternalServerError, erroMensagem.Value);
            }
        }

        /// <summary>
        /// Using a POST because the operation will need more than 5 effective parameters. 
        /// We have limit of 5 parameters for using a GET operation
        /// </summary>
        /// <returns>Returns a list from ResultPesquisaCliente</returns>
        [HttpPostBeltaro("PesquisaClienteVep", new int[] { 412 })]
        public ActionResult<List<ResultPesquisaCliente>> PesquisaClienteVep(PesquisaClienteFiltro filtro)
        {
            // There is no try/catch here, so an exception from PesquisaClienteAtendimentoVep is
            // not passed to RetornaMensagemDeErro by this action and leaves it as thrown. A new
            // VendaExternaPecasModulo is built for each call, and the filter arrives in the POST
            // body.
            return Ok(new VendaExternaPecasModulo().PesquisaClienteAtendimentoVep(filtro));
        }
    }
}
