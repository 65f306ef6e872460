/*
 * Exposes the counter-service (atendimento balcão) query area as HTTP endpoints under one base
 * route. Each action forwards its arguments to a module kept in a field, to a module created for
 * that call, or to a static module method, and wraps the result in a 200 response. Exceptions
 * follow one of two paths. The older actions turn any exception into 400 with the text from
 * Conexao.GetInstance().RetornaMensagemUsuario. The newer ones let
 * ExceptionManager.RetornaMensagemDeErro pick the status and body. The report actions return
 * generated bytes as a PDF download named from the options and the processing date.
 */
using MelveLin.Data;
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Relatorios;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Consultas;

/// <summary>
/// The route here and the rota constant hold the same text but are not linked: rota only feeds the
/// Obsolete messages, so editing one does not change the other.
/// </summary>
[Route("Pecas/Consultas/AtendimentoBalcao")]
[ApiController]
public class PecConsultaAtendimentoBalcaoController : ControllerBase
{
    /// <summary>
    /// Declared const so it can be interpolated into the Obsolete attribute arguments, which must
    /// be compile-time constants.
    /// </summary>
    private const string rota = "Pecas/Consultas/AtendimentoBalcao";
    /// <summary>
    /// Built with the controller instance, which ASP.NET Core creates per request by default, so
    /// each request gets its own module instance.
    /// </summary>
    private PecConsultaAtendimentoBalcaoModulo modulo = new PecConsultaAtendimentoBalcaoModulo();
    /// <summary>
    /// Used only by the AgendaProcesso actions, which record and list schedules; all other actions
    /// go through modulo or create their own module.
    /// </summary>
    private AgendaConsultaBalcaoModulo moduloAgendamento = new AgendaConsultaBalcaoModulo();

    /// <summary>
    /// Obsolete only raises compiler warnings for code that references this method; the endpoint
    /// itself still routes and answers as before.
    /// </summary>
    [Obsolete($"Lista as funções usadas pelo módulo e se o usuário logado possui permissão ou não. Substituir por {rota}/Configuracao")]
    [HttpGet("Funcoes/{codigoUsuario}")]
    public ActionResult<List<RespostaFuncao>> VerificaFuncoes(int codigoUsuario)
    {
        // On this older error path every exception becomes 400 Bad Request carrying the text from
        // RetornaMensagemUsuario, so any status code the exception could map to, such as 412 or
        // 500, is lost.
        try
        {
            return Ok(modulo.VerificaFuncoes(codigoUsuario));
        }
        catch (Exception e)
        {
            // The empty second argument is forwarded as is, and the returned value becomes the
            // whole 400 body.
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    /// <summary>
    /// Verifica se o usuário tem acesso ao módulo e se o módulo possui as configurações adequadas para o uso do sistema. 
    /// Centraliza as funções que devem compor a lógica de bloqueio do uso do módulo de Atendimento Balcão.
    /// O objeto retornado possui informações que indicam a necessidade de configuração para usar no mobile. 
    /// Utilize essas informações para acessar os endpoints de configuração de forma assíncrona caso necessário.
    /// </summary>
    /// <param name="codigoUsuario"></param>
    /// <returns><see cref="PecConfiguracaoAtendimentoBalcaoModel"/> que indica se existe necessidade de configuração. Se tiver necessidade de configuração existem dados de quais endpoints acessar para configurar.</returns>
    /// <response code="200">Consulta OK</response>
    /// <response code="412">Existem problemas que impedem o sistema de buscar dados das configurações  do módulo.</response>
    /// <response code="500">Erro na aplicação</response>
    [HttpPost("Configuracao")]
    [ProducesResponseType(200, Type = typeof(PecConfiguracaoAtendimentoBalcaoModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecConfiguracaoAtendimentoBalcaoModel> ConsultaConfiguracao([FromBody] IdentificadorBaseAtendimentoModel filtro)
    {
        try
        {
            // The body is bound by [FromBody], and [ApiController] answers 400 on its own before
            // this line runs if the body is missing or cannot be parsed.
            return Ok(modulo.VerificaConfiguracao(filtro));
        }
        catch (Exception e)
        {
            // RetornaMensagemDeErro supplies both status and body; when its StatusCode is null,
            // the response falls back to 500 while still sending the same Value, so clients always
            // get a body.
            ObjectResult excecaoTratada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(excecaoTratada.StatusCode ?? StatusCodes.Status500InternalServerError, excecaoTratada.Value);
        }
    }

    /// <summary>
    /// empresa and revenda come from the route, but selecionados is not in the template, so
    /// [ApiController] reads it from the query string.
    /// </summary>
    [HttpGet("SelecionaDepartamentos/{empresa}/{revenda}")]
    public ActionResult<SelRegistro> SelecionaDepartamentos(int empresa, int revenda, string selecionados)
    {
        try
        {
            // selecionados is passed straight to the module unparsed, so the format of the
            // selection list is defined by SelecionaDepartamentos, not here.
            return Ok(modulo.SelecionaDepartamentos(empresa, revenda,selecionados));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    /// <summary>
    /// This action and SelecionaUsuarioRequisicaoPeca call the same SelecionaUsuariosAtivos; only
    /// the two flags and the selection differ, (true, false, selecionados) here against (false,
    /// true, null) there, and that pair is what separates the two user lists.
    /// </summary>
    [HttpGet("SelecionaUsuariosAberturaChamado")]
    public ActionResult<SelRegistro> SelecionaUsuariosAberturaChamado(string selecionados)
    {
        try
        {
            return Ok(modulo.SelecionaUsuariosAtivos(true, false, selecionados));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    [HttpGet("SelecionaUsuarioRequisicaoPeca")]
    public ActionResult<SelRegistro> SelecionaUsuarioRequisicaoPeca()
    {
        try
        {
            // Passes null as the selection, so this list is never pre-marked from the request,
            // unlike the call-opening user list above.
            return Ok(modulo.SelecionaUsuariosAtivos(false, true, null));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    /// <summary>
    /// Lista todos os atendimentos balcão filtrados pelos parâmetros passados e exibe dependendo das configurações passadas ou do que o vendedor tem acesso. 
    /// No caso de configuração de aprovação ou reprovação de peças ele sempre vai filtrar a busca e exibir apenas os itens do próprio vendedor, exceto se 
    /// o usuário logado for o mesmo do contato, nesse caso traz todos os itens dele. Se o usuário não tiver a aprovação de peças ele verificar se o usuário 
    /// existe na tabela de vendedores e de usuários da revenda para poder ver os itens dele ou se é o mesmo do contato, no caso de ser o mesmo do contato e 
    /// existe os outros dois vai exibir os itens dele. Se não existir os dois ele só vai exibir os itens dele das peças.
    /// </summary>
    /// <param name="filtro">parâmetros para consulta
    /// </param>
    /// <param name="dataProcessamento">Se a data for menor que o dia atual, serão apresentados os movimentos consolidados em data pretérita. Para dados em tempo real envie a data atual ou uma data futura.
    /// </param>
    /// <returns><c><see cref="PecConsultaAtendimentoBalcaoModel"/></c> e suas respectivas classes internas</returns>
    /// <response code="200">Consulta OK. Caso não existam registros uma lista em branco será retornada.</response>
    /// <response code="412">Parâmetros inválidos ou incompletos.</response>
    /// <response code="500">Erro na aplicação</response>
    [HttpPost("")]
    public ActionResult<List<PecConsultaAtendimentoBalcaoModel>> ConsultaAtendimentoBalcao([FromBody] FiltroConsultaAtendimentoBalcaoModel filtro, [FromQuery] DateTime? dataProcessamento)
    {
        try
        {
            // The two false flags and the null last argument are the single-revenda form of this
            // call; the multi-revenda action differs only by passing filtro.EmpresasRevendas, and
            // dataProcessamento stays null when the query omits it.
            return Ok(modulo.GetConsultaAtendimentoBalcao(filtro, dataProcessamento, false, false, null));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    /// <summary>
    /// Same module call as ConsultaAtendimentoBalcao but errors go through ExceptionManager, so the
    /// 412 and 500 declared below can actually reach the client instead of being flattened to 400.
    /// </summary>
    [HttpPost("ConsultaAtendimentoBalcaoMultiRevenda")]
    [ProducesResponseType(200, Type = typeof(List<PecConsultaAtendimentoBalcaoModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecConsultaAtendimentoBalcaoModel>> ConsultaAtendimentoBalcaoMultiRevenda([FromBody] FiltroConsultaAtendimentoBalcaoMultiRevendaModel filtro, [FromQuery] DateTime? dataProcessamento)
    {
        try
        {
            // filtro.EmpresasRevendas is read from the already bound body, so the company and
            // revenda pairs travel in the same JSON as the other filters.
            return Ok(modulo.GetConsultaAtendimentoBalcao(filtro, dataProcessamento, false, false, filtro.EmpresasRevendas));
        }
        catch (Exception e)
        {
            ObjectResult excecaoTratada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(excecaoTratada.StatusCode ?? StatusCodes.Status500InternalServerError, excecaoTratada.Value);
        }
    }

    /// <summary>
    /// contato is bound as long here and in the detail report, while the Itens and
    /// CondicoesDePagamento routes bind it as int, so a contact above int range only works on these
    /// two.
    /// </summary>
    [HttpPost("Detalhes/{contato}")]
    [ProducesResponseType(200, Type = typeof(PecDetalhesAtendimentoBalcaoModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecDetalhesAtendimentoBalcaoModel> ConsultaDetalhesAtendimentoBalcao([FromBody] FiltroConsultaAtendimentoBalcaoModel filtro, long contato, [FromQuery] DateTime? dataProcessamento)
    {
        try
        {
            return Ok(modulo.GetConsultaDetalhesAtendimentoBalcao(filtro, contato, dataProcessamento));
        }
        catch (Exception e)
        {
            ObjectResult excecaoTratada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(excecaoTratada.StatusCode ?? StatusCodes.Status500InternalServerError, excecaoTratada.Value);
        }
    }

    /// <summary>
    /// parametrosAgendamento is a complex type without a source attribute, so [ApiController] binds
    /// it from the body, while forcarAlteracaoDoMetodo comes from the query and defaults to false
    /// when absent.
    /// </summary>
    [HttpPost("AgendaProcesso/ConsultaAtendimentos/Grava")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AgendamentoConsultaAtendimento(AgendaConsultaAtendimentoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
    {
        // This false is the only thing that sets this schedule apart from the Venda Perdida one,
        // which calls the same GravaConfiguracao with true.
        const bool timerPontualExcecao = false;
        try
        {
            var result = moduloAgendamento.GravaConfiguracao(parametrosAgendamento, forcarAlteracaoDoMetodo, timerPontualExcecao);
            // The try path always answers 200, so the declared 208 confirmation response can only
            // come from the status chosen by RetornaMensagemDeErro in the catch block.
            return Ok(result);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Define as configurações de agendamento da Venda Perdida na Consulta de Atendimento.
    /// </summary>
    /// <returns>Configuração definida com sucesso</returns>
    /// <response code="200">Grava a configuração da Venda Perdida na Consulta de Atendimento.</response>
    /// <response code="412">Já existe uma configuração de agendamento de Venda Perdida para a revenda./Configurações inválidas para o agendamento.</response>
    /// <response code="500">Erro na aplicação</response>
    [HttpPost("AgendaProcesso/VendaPerdida/Grava")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AgendamentoVendaPerdidaNoConsultaAtendimento(AgendaConsultaAtendimentoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
    {
        // Passing true here, against false in AgendamentoConsultaAtendimento, is what makes
        // GravaConfiguracao treat this as the Venda Perdida schedule; the request shape is the
        // same.
        const bool timerPontualExcecao = true;
        try
        {
            var result = moduloAgendamento.GravaConfiguracao(parametrosAgendamento, forcarAlteracaoDoMetodo, timerPontualExcecao);
            return Ok(result);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Consulta as configurações de agendamento atuais para a Consulta de Atendimento, incluindo Venda Perdida.
    /// </summary>
    /// <returns>Lista de agendamentos de consulta de atendimento</returns>
    /// <response code="200">Retorna a lista de agendamentos de consulta de atendimento. Caso não encontrado item algum, retorna uma lista vazia.</response>
    /// <response code="500">Erro na aplicação</response>
    [HttpGet("AgendaProcesso/Consulta")]
    [ProducesResponseType(200, Type = typeof(List<AgendaConsultaAtendimentoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<AgendaConsultaAtendimentoModel>> ConsultaAgendamentosAtendimento()
    {
        try
        {
            // Takes no parameters, so the listing has no filtering at this layer; per the
            // documented contract an empty result is still a 200 with an empty list.
            return Ok(moduloAgendamento.ObterAgendamentosDeConsultaAtendimento());
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    [HttpPost("VendaPerdidaAtendimento/Motivo")]
    [ProducesResponseType(200, Type = typeof(List<MotivoVendaPerdidaModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<MotivoVendaPerdidaModel>> ConsultaMotivosVendaPerdidaAtendimento(IdentificadorBaseAtendimentoModel referenciaExclusao)
    {
        try
        {
            // Created per call because only this action needs it; exibirInativos is passed as
            // true, while referenciaExclusao comes from the body as its type is complex.
            AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo();
            var result = atendimentoBalcaoModulo.ListaMotivosAtendimentoCancelado(referenciaExclusao, exibirInativos: true);
            return Ok(result);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    [HttpPost("VendaPerdidaAtendimento")]
    [ProducesResponseType(200, Type = typeof(List<StatusContatosPerdidosModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<StatusContatosPerdidosModel>> RegistraVendaPerdidaAtendimento(ParametrosRegistroAtendimentosPerdidosModel dadosVendaPerdida)
    {
        try
        {
            // A fixed false for this argument; both Venda Perdida registration actions pass the
            // same value to the static CompartilhadoPecasCRMModulo methods, so neither lets the
            // client choose.
            const bool processarViaOracle = false;
            var resultadoProcedure = CompartilhadoPecasCRMModulo.RegistraVendaPerdidaConsultaAtendimentoBalcao(dadosVendaPerdida, processarViaOracle);
            return Ok(resultadoProcedure);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }


    [HttpPost("VendaPerdidaAtendimentoMultiRevenda")]
    [ProducesResponseType(200, Type = typeof(List<StatusContatosPerdidosModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<StatusContatosPerdidosModel>> RegistraVendaPerdidaAtendimentoMultiRevenda(ParametrosRegistroAtendimentosPerdidosMultiRevendaModel dadosVendaPerdida)
    {
        try
        {
            const bool processarViaOracle = false;
            // Same pattern as the single-revenda registration, but the body model carries several
            // companies and revendas and a separate static method handles them.
            var resultadoProcedure = CompartilhadoPecasCRMModulo.RegistraVendaPerdidaConsultaAtendimentoBalcaoMultiRevenda(dadosVendaPerdida, processarViaOracle);
            return Ok(resultadoProcedure);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// All three identifiers come from the route, and a segment that is not an int fails binding
    /// before the module is called.
    /// </summary>
    [HttpGet("Itens/{empresa}/{revenda}/{contato}")]
    public ActionResult<List<PecConsultaItensAtendimentoBalcaoModel>> ItensConsultaAtendimentoBalcao(int empresa, int revenda, int contato)
    {
        try
        {
            return Ok(modulo.GetItensAtendimentoBalcao(empresa, revenda, contato));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    /// <summary>
    /// Follows the same route shape and error path as the items endpoint, so a contato that binds
    /// in one binds in the other.
    /// </summary>
    [HttpGet("CondicoesDePagamento/{empresa}/{revenda}/{contato}")]
    public ActionResult<List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel>> CondicoesDePagamentoConsultaAtendimentoBalcao(int empresa, int revenda, int contato)
    {
        try
        {
            return Ok(modulo.GetCondicoesDePagamentoAtendimentoBalcao(empresa, revenda, contato));
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    [HttpPut("AprovaItem/{codigoUsuario}")]
    public ActionResult<string> AprovaItem(int codigoUsuario, PecConsultaItensAtendimentoBalcaoModel itemParaAprovacao)
    {
        try
        {
            // The third argument chooses the decision: "S" approves, "N" rejects and "" clears it.
            // The return is tested as a change count, so 1 gives the success text, while 0 or a
            // negative value still answers 200 with a "does not need approval" message rather than
            // an error.
            if (modulo.EditaAprovacaoItem(itemParaAprovacao, codigoUsuario, "S") > 0)
            {
                // The interpolation only inserts a constant string, producing "Atendimento balcão
                // alterado com sucesso!"; it is the same text in all five approval-style actions.
                return Ok($"{"Atendimento balcão"} alterado com sucesso!");
            }
            else
            {
                return Ok("O item não necessita de aprovação");
            }
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    [HttpPut("ReprovaItem/{codigoUsuario}")]
    public ActionResult<string> ReprovaItem(int codigoUsuario, PecConsultaItensAtendimentoBalcaoModel itemParaReprovacao)
    {
        try
        {
            // Same call as AprovaItem with "N"; a result of 0 gives the same no-approval-needed
            // text, so clients cannot tell an approve no-op from a reject no-op by message alone.
            if (modulo.EditaAprovacaoItem(itemParaReprovacao, codigoUsuario, "N") > 0)
            {
                return Ok($"{"Atendimento balcão"} alterado com sucesso!");
            }
            else
            {
                return Ok("O item não necessita de aprovação");
            }
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    [HttpPut("CancelaDecisaoItem/{codigoUsuario}")]
    public ActionResult<string> RevogaItem(int codigoUsuario, PecConsultaItensAtendimentoBalcaoModel itemParaRevogar)
    {
        try
        {
            // The empty flag clears a prior decision, and a zero result answers with the revogação
            // wording instead of the approval one.
            if (modulo.EditaAprovacaoItem(itemParaRevogar, codigoUsuario, "") > 0)
            {
                return Ok($"{"Atendimento balcão"} alterado com sucesso!");
            }
            else
            {
                return Ok("O item não necessita de revogação");
            }
        }
        catch (Exception e)
        {
            var teste = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
            return BadRequest(teste);
        }
    }

    [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
    [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
    [HttpPut("AprovaAtendimento/{empresa}/{revenda}/{codigoAtendimentoBalcao}/{codigoUsuario}")]
    public ActionResult<string> AprovaAtendimento(int empresa, int revenda, int codigoAtendimentoBalcao, int codigoUsuario)
    {
        try
        {
            // Approving the whole atendimento calls modulo.AprovaAtendimento, while rejecting it
            // calls EditaAprovacaoAtendimento with "N", so the two directions go through different
            // module methods. Both treat a result above zero as success.
            if(modulo.AprovaAtendimento(empresa, revenda, codigoAtendimentoBalcao, codigoUsuario, "S") > 0)
            {
                return Ok($"{"Atendimento balcão"} alterado com sucesso!");
            }
            else
            {
                return Ok("Nenhum dos itens necessita de aprovação");
            }
        }
        catch (Exception e)
        {
            // Unlike the item-level actions, errors here keep their mapped status code rather than
            // always becoming 400.
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
    [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
    [HttpPut("ReprovaAtendimento/{empresa}/{revenda}/{codigoAtendimentoBalcao}/{codigoUsuario}")]
    public ActionResult<string> ReprovaAtendimento(int empresa, int revenda, int codigoAtendimentoBalcao, int codigoUsuario)
    {
        try
        {
            // A result of 0 means no item of the atendimento was waiting for a decision; the
            // response is still 200 with that message.
            if (modulo.EditaAprovacaoAtendimento(empresa, revenda, codigoAtendimentoBalcao, codigoUsuario, "N") > 0)
            {
                return Ok($"{"Atendimento balcão"} alterado com sucesso!");
            }
            else
            {
                return Ok("Nenhum dos itens necessita de aprovação");
            }
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// The route lists codigoAtendimentoBalcao before codigoUsuario while the parameters list them
    /// the other way around; binding matches by name, so the order does not matter.
    /// novaDataValidade has to parse as a DateTime from a single path segment.
    /// </summary>
    [Obsolete($"Substituir pelo end-point /{rota}/AlteraValidade")]
    [HttpPut("AlteraValidade/{empresa}/{revenda}/{codigoAtendimentoBalcao}/{codigoUsuario}/{novaDataValidade}")]
    public ActionResult<string> AlteraValidade(int empresa, int revenda, int codigoUsuario, int codigoAtendimentoBalcao, DateTime novaDataValidade)
    {
        try
        {
            // EditaValidade returns the message text itself, and it is passed through unchanged as
            // the 200 body.
            string resultado = modulo.EditaValidade(empresa, revenda, codigoAtendimentoBalcao, codigoUsuario, novaDataValidade);
            return Ok(resultado);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Altera a data de validade de um atendimento balcão.
    /// </summary>
    /// <param name="dados">Dados do atendimento e a nova data de validade.</param>
    /// <returns>Mensagem com o resultado da alteração.</returns>
    /// <response code="200">Retorna a mensagem com o resultado da alteração.</response>
    /// <response code="412">Algum problema com os parâmetros informados.</response>
    /// <response code="500">Erro na aplicação.</response>
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [HttpPut("AlteraValidade")]
    public ActionResult<string> AlteraValidadeAtendimento([FromBody] PecAlteraValidadeModel dados)
    {
        try
        {
            // Same module call as the obsolete route, with all five values taken from the body
            // model instead of the path.
            string resultado = modulo.EditaValidade(dados.Empresa, dados.Revenda, dados.CodigoAtendimentoBalcao, dados.CodigoUsuario, dados.NovaDataValidade);
            return Ok(resultado);
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Gera o documento PDF do Relatório da Consulta de Atendimentos.
    /// </summary>
    /// <param name="filtro">Filtros para pesquisa e geração do relatório.</param>
    /// <param name="detalharAtendimento">Opção para detalhar os atendimentos.</param>
    /// <param name="ordenar">Opção para ordenar os atendimentos: 1 - Número do contato, 2 - Média por item, 3 - Moeda por hora.</param>
    /// <param name="dataProcessamento">Se a data for menor que o dia atual, serão apresentados os movimentos consolidados em data pretérita. Para dados em tempo real envie a data atual ou uma data futura.</param>
    /// <returns>Documento PDF</returns>
    /// <response code="412">Algum problema com os parâmetros informados.</response>
    /// <response code="200">Retorna o documento PDF.</response>
    /// <response code="500">Erro na aplicação.</response>
    [HttpPost("ImprimirRelatorioAtendimentosBalcao/{usuario}/{detalharAtendimento}/{ordenar}")]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ImprimirRelatorioAtendimentosBalcao([FromBody] FiltroConsultaAtendimentoBalcaoMultiRevendaModel filtro, int usuario, bool detalharAtendimento, int ordenar, [FromQuery] DateTime? dataProcessamento = null)
    {
        try
        {
            // ordenar is forwarded without a range check here; the documented values are 1, 2 and
            // 3, and anything else is left to GeraRelatorioAtendimentos.
            var resultado = new PecConsultaAprovacaoAtendimentosRelatorio().GeraRelatorioAtendimentos(filtro, usuario, detalharAtendimento, ordenar, dataProcessamento);
            // The file name is built from the options. With detalharAtendimento false and no
            // dataProcessamento it is RelatorioAtendimentosBalcaoResumido, then the server's local
            // time as -yyyyMMdd-HHmmss, then .pdf. A dataProcessamento sent as a bare date has
            // time 00:00:00, so its name ends in -000000.pdf.
            return File(resultado, "application/pdf", $"RelatorioAtendimentosBalcao{(detalharAtendimento ? "Detalhado" : "Resumido")}{(dataProcessamento ?? DateTime.Now).ToString("-yyyyMMdd-HHmmss")}.pdf");
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Gera o documento PDF do Relatório dos Detalhes do Atendimento.
    /// </summary>
    /// <param name="filtro">Filtros para pesquisa e geração do relatório.</param>
    /// <param name="contato">Contato a ser pesquisado e exibido no relatório</param>
    /// <param name="usuario">Usuário para acesso às informações do movimento.</param>
    /// <param name="dataProcessamento">Se a data for menor que o dia atual, serão apresentados os movimentos consolidados em data pretérita. Para dados em tempo real envie a data atual ou uma data futura.</param>
    /// <returns>Documento PDF</returns>
    /// <response code="412">Algum problema com os parâmetros informados.</response>
    /// <response code="200">Retorna o documento PDF.</response>
    /// <response code="500">Erro na aplicação.</response>
    [HttpPost("ImprimirRelatorioDetalhesAtendimentoBalcao/{contato}/{usuario}")]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ImprimirRelatorioDetalhesAtendimentoBalcao([FromBody] FiltroConsultaAtendimentoBalcaoModel filtro, long contato, int usuario, [FromQuery] DateTime? dataProcessamento = null)
    {
        try
        {
            // usuario from the route is handed to the report generator, which uses it together
            // with filtro and contato to build the document.
            var resultado = new PecConsultaDetalhesAtendimentoRelatorio().GeraRelatorioAtendimentos(filtro, contato, usuario, dataProcessamento);
            string formatoDia = "application/pdf";
            // The contato number is embedded in the file name, and the timestamp follows the same
            // dataProcessamento-or-now rule as the other reports.
            return File(resultado, formatoDia, $"RelatorioAtendimento{contato}{(dataProcessamento ?? DateTime.Now).ToString("-yyyyMMdd-HHmmss")}.pdf");
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }

    /// <summary>
    /// Gera o documento PDF do Relatório de Auto Busca de Separação de Peças.
    /// </summary>
    /// <param name="dadosIdentificacao">Dados de identificação do atendimento.</param>
    /// <param name="dataProcessamento">Se a data for menor que o dia atual, serão apresentados os movimentos consolidados em data pretérita. Para dados em tempo real envie a data atual ou uma data futura.</param>
    /// <returns>Documento PDF</returns>
    /// <response code="412">Algum problema com os parâmetros informados.</response>
    /// <response code="200">Retorna o documento PDF.</response>
    /// <response code="500">Erro na aplicação.</response>
    [HttpPost("ImprimirRelatorioSeparacaoPeca")]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ImprimirRelatorioSeparacaoPeca([FromBody] DadosIdentificacaoAtendimentoModel dadosIdentificacao, [FromQuery] DateTime? dataProcessamento = null)
    {
        try
        {
            // Only the identification model and optional date reach the generator. Unlike the
            // other two reports, no user code is passed from the route.
            var resultado = new PecRelatorioSeparacaoAutoBusca().GeraRelatorioSeparacaoAutoBusca(dadosIdentificacao, dataProcessamento);
            // The name has no option part, so two downloads generated in the same second with no
            // dataProcessamento get identical names.
            return File(resultado, "application/pdf", $"RelatorioSeparacaoPecas{(dataProcessamento ?? DateTime.Now).ToString("-yyyyMMdd-HHmmss")}.pdf");
        }
        catch (Exception e)
        {
            ObjectResult exceptionModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(exceptionModel.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionModel.Value);
        }
    }
}
