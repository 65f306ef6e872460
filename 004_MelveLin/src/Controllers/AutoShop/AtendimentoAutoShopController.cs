/*
 * Exposes the workshop attendance HTTP API under the route "Autoshop/Atendimento": opening and
 * cancelling attendances, linking vehicles and customers, editing the parts and services of a
 * budget, opening, cancelling and closing service orders, applying discounts, franchise data and
 * many autocomplete and paged lookups. Almost every action forwards its bound input to a business
 * module held in a field (or created on the spot) and returns the result with 200. Failures are
 * caught and passed to ExceptionManager.RetornaMensagemDeErro, whose status code and body become
 * the response, with 500 when it gives no status. The module fields are built with the controller,
 * so they only share state within one request. Two actions chain a second operation and report its
 * failure as text inside a 200 reply.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Requests.Oficina.OrdemServico;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.CicloVida;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.AutoShop
{
    /// <summary>
    /// [ApiController] makes ASP.NET Core reply 400 on its own when model binding or validation
    /// fails, before any action body runs. It also binds complex parameters from the body and
    /// simple ones from route or query by default, which the franchise actions below depend on.
    /// </summary>
    [ApiController]
    [Route("Autoshop/Atendimento")]
    public class AtendimentoAutoShopController : ControllerBase
    {
        /// <summary>
        /// Module fields are built when the controller is built. ASP.NET Core creates a controller
        /// per request by default, so every request gets fresh module instances and nothing kept in
        /// these fields carries over to the next request.
        /// </summary>
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
        /// <summary>
        /// Used by most write actions: attendance open and cancel, customer change, budget items,
        /// service order cancel, attendance type and franchise situation lists.
        /// </summary>
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo();
        /// <summary>
        /// Handles service order opening plus creating and cancelling Autoshop budgets.
        /// </summary>
        private readonly AberturaOSModulo aberturaOSModulo = new AberturaOSModulo();
        /// <summary>
        /// Backs every discount action and service order closing, plus saving the ICMS exemption
        /// reason.
        /// </summary>
        private readonly ProcessaFechamentoOsModulo processaFechamentoOsModulo = new ProcessaFechamentoOsModulo();
        /// <summary>
        /// Written with its full namespace, so this field always uses the type in
        /// MelveLin.Application.Oficina.Modulo, whatever other imported namespaces contain. Only
        /// PermiteAlteracaoOrcamento uses it.
        /// </summary>
        private readonly MelveLin.Application.Oficina.Modulo.ManipulaOrcamentoModulo manipulaOrcamentoModuloApplication = new MelveLin.Application.Oficina.Modulo.ManipulaOrcamentoModulo();
        /// <summary>
        /// Serves the two lookups between a customer and their vehicles.
        /// </summary>
        private readonly OfiFichaProprietarioModulo ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo();
        private readonly OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();
        /// <summary>
        /// Owns rework data and all franchise reads and writes for a service order.
        /// </summary>
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        /// <summary>
        /// Serves the attendance defaults and the vehicle priority setting, both keyed by empresa
        /// and revenda.
        /// </summary>
        private readonly OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        private readonly CacDadosContatoModulo cacDadosContatoModulo = new CacDadosContatoModulo();
        /// <summary>
        /// Shared by the ICMS exemption reason autocomplete and the ICMS exemption data query.
        /// </summary>
        private readonly InformacoesAdicionaisModulo informacoesAdicionais = new InformacoesAdicionaisModulo();
        private readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();
        private readonly OfiCicloVidaContatoModulo ofiCicloVidaContatoModulo = new OfiCicloVidaContatoModulo();
        /// <summary>
        /// Only touched by ManutencaoAtendimentoObterPecas, and only when the caller asks for
        /// images.
        /// </summary>
        private readonly PecFotoImagemModulo pecFotoImagemModulo = new PecFotoImagemModulo();

        /// <summary>
        /// [Inalterado] Abrir um atendimento de oficina sem iniciar a abertura de orçamento
        /// </summary>
        [HttpPost("AbrirAtendimento")]
        [ProducesResponseType(200, Type = typeof(OfiAtendimento))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiAtendimento> AbrirAtendimento([FromBody] AbrirAtendimentoRequest request)
        {
            // Every action repeats this try/catch so no module exception reaches the framework
            // unhandled. The error status and body always come from one place, ExceptionManager.
            try
            {
                // The extra arguments null, 'S' and true are fixed for this route. Callers only
                // control the request body, and the created attendance is returned as the 200
                // body.
                return Ok(this.atendimentoOficinaModulo.AbrirAtendimento(request, null, 'S', true));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns any exception into an ObjectResult. Its StatusCode
                // and Value are copied into the reply instead of returning it directly.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has no status code, the reply falls back to 500
                // (HttpStatusCode.InternalServerError). Otherwise the status chosen by
                // ExceptionManager is kept, which is how the 412 and 208 codes listed on other
                // actions can reach the client.
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Cancelar um atendimento de oficina
        /// </summary>
        [HttpPost("CancelarAtendimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelarAtendimento([FromBody] CancelarAtendimentoRequest request)
        {
            // Cancelling returns no data. Reaching the Ok line means CancelarAtendimento returned
            // without throwing.
            try
            {
                this.atendimentoOficinaModulo.CancelarAtendimento(request);
                // The body is a fixed confirmation string. Clients cannot tell which attendance
                // was cancelled from it and must rely on the status code.
                return Ok("Atendimento cancelado com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Procurar atendimento
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ProcurarAtendimentoResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ProcurarAtendimento")]
        public ActionResult ProcurarAtendimento([FromBody] ProcurarAtendimentoRequest request)
        {
            // Searches only read. The request is forwarded unchanged and the module's
            // ProcurarAtendimentoResult is returned.
            try
            {
                // Any search failure, including bad filter values rejected by the module, goes
                // through the shared catch below.
                return Ok(this.ofiAtendimentoModulo.ProcurarAtendimento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar teleatendimento
        /// </summary>
        [ProducesResponseType(200, Type = typeof(IList<ProcurarTeleAtendimentoResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ProcurarTeleAtendimento")]
        public ActionResult ProcurarTeleAtendimento([FromBody] ProcurarTeleAtendimentoRequest request)
        {
            // Same pattern as ProcurarAtendimento but for tele-attendances. The module result is
            // declared as a list of ProcurarTeleAtendimentoResult.
            try
            {
                // An empty match is still a 200 with whatever the module returns; only exceptions
                // change the status.
                return Ok(this.ofiAtendimentoModulo.ProcurarTeleAtendimento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Obtém os tipos de situações disponíveis
        /// </summary>
        [Obsolete("Substituir por Autoshop/Atendimento/ObterSelRegistroTiposSituacoes")]
        [HttpGet("ObterTiposSituacoes")]
        [ProducesResponseType(200, Type = typeof(IList<TipoSituacaoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<TipoSituacaoResult>> ObterTiposSituacoes()
        {
            // No try/catch here. An exception from ObterTiposSituacoes is not routed through
            // ExceptionManager; it leaves the action and the ASP.NET Core pipeline handles it. The
            // Obsolete attribute marks this route for replacement by
            // ObterSelRegistroTiposSituacoes.
            return Ok(this.ofiAtendimentoModulo.ObterTiposSituacoes());
        }

        /// <summary>
        /// [Inalterado] Obtém os tipos de situações disponíveis para o SelRegistro
        /// </summary>
        [HttpGet("ObterSelRegistroTiposSituacoes")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<TipoSituacaoSelRegistroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<TipoSituacaoSelRegistroModel>> ObterSelRegistroTiposSituacoes(string selecionados = "")
        {
            // selecionados comes from the query string and defaults to an empty string when
            // absent. Like the route above, this action has no try/catch, so its exceptions are
            // not mapped by ExceptionManager.
            return Ok(this.ofiAtendimentoModulo.ObterSelRegistroTiposSituacoes(selecionados));
        }

        /// <summary>
        /// [Finalizado] Vincular veículo no atendimento
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("VincularVeiculoAtendimento")]
        public ActionResult VincularVeiculoAtendimento([FromBody] VincularVeiculoAtendimentoRequest request)
        {
            // The outer try covers the vehicle link. If the link throws, no customer change is
            // attempted and the mapped error status is returned.
            try
            {
                // The vehicle is linked first. The customer change below only runs after this call
                // returns, so a link failure never leaves a changed customer.
                this.ofiAtendimentoModulo.VincularVeiculoAtendimento(request);
                // The reply is built up line by line; each later step appends its own outcome to
                // this text.
                var messagem = "Veículo vínculado com sucesso!";

                // The customer change is attempted only for a positive Cliente. Null becomes 0
                // through GetValueOrDefault(0), so null, 0 and negative values all skip it.
                // Example: Cliente = 1234 enters, Cliente = null does not.
                if (request.Cliente.GetValueOrDefault(0) > 0) 
                {
                    // Usuario must also be present and at least 0. Null becomes -1 and is skipped,
                    // while 0 is accepted. Example: Usuario = 0 with Cliente = 1234 runs the
                    // change; Usuario = null leaves only the vehicle message.
                    if (request.Usuario.GetValueOrDefault(-1) >= 0)
                    {
                        // This inner try keeps a failed customer change from undoing the 200: the
                        // vehicle link has already finished and the failure is only reported
                        // inside the message.
                        try
                        {
                            // A new AlterarClienteAtendimentoRequest is built from the link
                            // request's identifiers. The .Value reads are reached only after the
                            // two checks above confirmed both values are present.
                            atendimentoOficinaModulo.AlterarClienteAtendimento(new AlterarClienteAtendimentoRequest
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato,
                                Usuario = request.Usuario.Value,
                                Cliente = request.Cliente.Value
                            });

                            // Environment.NewLine is the platform line break (CRLF on Windows, LF
                            // elsewhere), so the combined message text differs by host.
                            messagem += Environment.NewLine + "Cliente alterado com sucesso!";
                        }
                        catch (Exception erroAltCliente)
                        {
                            // The inner error is mapped with the same ExceptionManager, but only
                            // its Value is used. Its status code is dropped and the reply stays
                            // 200.
                            ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erroAltCliente);
                            // Example reply when the change fails: "Veículo vínculado com
                            // sucesso!", a line break, then "Não foi possível alterar o cliente ["
                            // plus the mapped error value and "].".
                            messagem += $"{Environment.NewLine}Não foi possível alterar o cliente [{retorno.Value}].";
                        }
                    }
                }

                // Reaching here always means status 200, even when the optional customer change
                // failed. Callers must read the text to know whether both steps succeeded.
                return Ok(messagem);
            }
            catch (Exception ex)
            {
                // Only a failure of the vehicle link itself reaches this outer catch and yields an
                // error status.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Alterar proprietário de um veículo no atendimento
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut("AlterarClienteAtendimento")]
        public ActionResult AlterarClienteAtendimento([FromBody] AlterarClienteAtendimentoRequest request)
        {
            // Mirrors VincularVeiculoAtendimento in the opposite order: the customer is changed
            // first, then a vehicle is optionally linked.
            try
            {
                // If the customer change throws, the outer catch answers with the mapped status
                // and no vehicle link is tried.
                this.atendimentoOficinaModulo.AlterarClienteAtendimento(request);              
                var messagem = "Cliente alterado com sucesso!";

				// A vehicle link is tried only when Chassi has text. Null and "" both skip it,
				// while a string of spaces still passes IsNullOrEmpty and triggers the link.
				if (!string.IsNullOrEmpty(request.Chassi))
                {
                    // This inner try keeps the 200 for the customer change even when linking the
                    // vehicle fails.
                    try
                    {
                        // The link request copies the identifiers and chassis and always sends
                        // ConfirmacaoAlteracaoDeProprietario = "N". The caller cannot choose
                        // another value through this route.
                        ofiAtendimentoModulo.VincularVeiculoAtendimento(new VincularVeiculoAtendimentoRequest
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato,
                            Usuario = request.Usuario,
                            Chassi = request.Chassi,
                            ConfirmacaoAlteracaoDeProprietario = "N"
                        });

                        // Appended on a new line after the customer message, so a full success
                        // returns two lines of text.
                        messagem += Environment.NewLine + "Veículo vínculado com sucesso!";
                    }
                    catch (Exception erroVincVeiculo)
                    {
                        // As in the sister action, the link error is turned into text and its
                        // status code is discarded.
                        ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erroVincVeiculo);
                        // Example: a failed link adds "Não foi possível víncular o veículo [" plus
                        // the mapped error value and "]." under the customer success line.
                        messagem += $"{Environment.NewLine}Não foi possível víncular o veículo [{retorno.Value}].";
                    }
                }

                // Always 200 once the customer change succeeded. A failed vehicle link shows only
                // in the text.
                return Ok(messagem);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Obtém informações do cliente e tipo para manutenção do atendimento.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterAtendimento/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterAtendimento(int empresa, int revenda, long contato)
        {
            // All three keys come from the route. contato is a long, so the route segment must
            // parse as a 64-bit integer, or model binding fails before the action runs.
            try
            {
                // Read-only lookup returning ManutencaoAtendimentoResult straight from the module.
                return Ok(this.ofiAtendimentoModulo.ObterManutencaoAtendimento(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtém informações historico de atendimento feita pelo cliente.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterResumoAtendimento/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(ResumoAtendimentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterResumoAtendimento(int empresa, int revenda, long contato)
        {
            // Same route keys as the maintenance lookup. Only the module method differs.
            try
            {
                // The summary is returned as produced by the module, with no post-processing here.
                return Ok(this.ofiAtendimentoModulo.ObterResumoAtendimento(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Obtém informações do cliente do atendimento.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterPermissao/{empresa}/{revenda}/{usuario}/{contato}")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoPermissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterPermissao(int empresa, int revenda, int usuario, long contato)
        {
            // usuario is an int route segment in this route, placed between revenda and contato.
            // The order of the route segments matters when building the URL.
            try
            {
                // Permission data is computed by the module for the given user and attendance and
                // returned unchanged.
                return Ok(this.ofiAtendimentoModulo.ObterPermissao(empresa, revenda, usuario, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Obtém as peças do atendimento.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterPecas/{empresa}/{revenda}/{contato}/{nroSolicitacao}")]
        [ProducesResponseType(200, Type = typeof(IList<ManutencaoAtendimentoPecasItem>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterPecas(int empresa, int revenda, long contato, int? nroSolicitacao = null, char? retornaImagem = 'N')
        {
            // nroSolicitacao and retornaImagem are optional. retornaImagem is not in the route
            // template, so it is bound from the query string and defaults to 'N'.
            try
            {
                // The named argument nroSolicitacao passes the caller's value through, including
                // null when the route gives none.
                var listaPecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(empresa, revenda, contato, nroSolicitacao: nroSolicitacao);

                // The pattern 'S' matches only an uppercase S; null, 'N', lowercase 's' or any
                // other char leave Imagem untouched. Example: ?retornaImagem=S loads images,
                // ?retornaImagem=s does not.
                if (retornaImagem is 'S')
                    foreach (var peca in listaPecas)
                        peca.Imagem = pecFotoImagemModulo.ObterImagem(peca.ItemEstoquePub, 87, 87);

                // The list is returned after in-place edits, so the images set in the loop above
                // are part of the serialized body.
                return Ok(listaPecas);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Calcula os valores e descontos de um atendimento.
        /// </summary>
        [HttpPost("ManutencaoAtendimento/CalculaValoresEDescontosAtendimento")]
        [ProducesResponseType(200, Type = typeof(CalcularValoresEDescontosAtendimentoResult))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CalculaValoresEDescontosAtendimento([FromBody] CalcularValoresEDescontosAtendimentoRequest request)
        {
            // Calculates from the parts and services the client sends in the body; unlike
            // ObterValoresEDescontosDoAtendimento it reads nothing stored for the attendance here.
            try
            {
                // The 412 listed above can only come from the module throwing and ExceptionManager
                // mapping that status.
                return Ok(ofiAtendimentoModulo.CalculaValoresEDescontosAtendimento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtém os valores e descontos de um atendimento.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterValoresEDescontosDoAtendimento/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(CalcularValoresEDescontosAtendimentoResult))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterValoresEDescontosDoAtendimento(int empresa, int revenda, long contato)
        {
            // Builds the calculation input from stored data and then reuses the same calculation
            // as the POST route, so both routes share the rules for totals and discounts.
            try
            {
                // Pecas and Servicos are loaded in this order with two separate module calls.
                // Other request properties stay at their defaults.
                var request = new CalcularValoresEDescontosAtendimentoRequest
                {
                    Pecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(
                        empresa, 
                        revenda, 
                        contato,
                        nroSolicitacao: null),
                    Servicos = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(
                        empresa, 
                        revenda, 
                        contato, 
                        filtraKit: true, 
                        FiltraCesta: true, 
                        nroSolicitacao: null)
                };

                // Same call as CalculaValoresEDescontosAtendimento, so the GET and POST replies
                // have the same shape for the same items.
                return Ok(ofiAtendimentoModulo.CalculaValoresEDescontosAtendimento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Obtém os serviços do atendimento.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterServicos/{empresa}/{revenda}/{contato}/{nroSolicitacao}")]
        [ProducesResponseType(200, Type = typeof(IList<ManutencaoAtendimentoServicosItem>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterServicos(int empresa, int revenda, long contato, bool? filtraKit = true, bool? FiltraCesta = true, int? nroSolicitacao = null)
        {
            // filtraKit and FiltraCesta default to true when the query omits them, matching the
            // fixed values used by ObterValoresEDescontosDoAtendimento.
            try
            {
                // .Value unwraps the two nullable flags for the module. nroSolicitacao passes
                // through as a nullable.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(empresa, revenda, contato, filtraKit: filtraKit.Value, FiltraCesta: FiltraCesta.Value, nroSolicitacao: nroSolicitacao));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Calcula os valores de um serviço.
        /// </summary>
        [HttpPost("ManutencaoAtendimento/CalculaValoresServico")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CalculaValoresServico([FromBody] CalculaValoresServicoRequest request)
        {
            // Returns the single computed value; the ProducesResponseType above declares it as a
            // decimal.
            try
            {
                // The body is forwarded untouched; all validation happens in the module and comes
                // back only as exceptions.
                return Ok(ofiAtendimentoModulo.CalculaValoresServico(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Calcula os valores e reaplicar theus de um serviço.
        /// </summary>
        [HttpPost("ManutencaoAtendimento/CalculaAlteracaoServico")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoServicosItem))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManutencaoAtendimentoServicosItem> CalculaAlteracaoServico([FromBody] CalculaAlteracaoServicoRequest request)
        {
            // Recalculates a service after a change and returns the updated item. The work is done
            // by atendimentoOficinaModulo, not ofiAtendimentoModulo.
            try
            {
                // The returned ManutencaoAtendimentoServicosItem is sent as the 200 body.
                return Ok(atendimentoOficinaModulo.CalculaAlteracaoServico(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Obtém os totais do atendimento.
        /// </summary>
        [HttpGet("ObterTotaisAtendimento/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(TotaisAtendimentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TotaisAtendimentoResult> ObterTotaisAtendimento(int empresa, int revenda, long contato)
        {
            // Totals are read by atendimentoOficinaModulo, keyed by the three route segments.
            try
            {
                // No transformation here; the TotaisAtendimentoResult from the module is the body.
                return Ok(atendimentoOficinaModulo.ObterTotaisAtendimento(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Inalterado] Obtém os serviços que foram desconsiderados para aplicação de desconto.
        /// </summary>
        [HttpGet("ManutencaoAtendimento/ObterResumoServicos/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoResumoServicos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterResumoServicos(int empresa, int revenda, int contato)
        {
            // contato is an int here, unlike the long used by sibling routes, so this route only
            // accepts values in the 32-bit range.
            try
            {
                // The module call name repeats "Obter"; it is used as it stands.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoObterResumoServicos(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Inserir serviço em um orçamento.
        /// </summary>
        [HttpPost("Manutencao/Servicos/Inserir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManutencaoAtendimentoServicosItem> InserirServico([FromBody] ManutencaoAtendimentoServicosItem servico)
        {
            // The two fixed true flags and the null argument are the only difference from other
            // callers of InserirServico; the client controls only the service item.
            try
            {
                // The inserted item returned by the module becomes the 200 body, although the
                // ProducesResponseType above declares a string.
                return Ok(atendimentoOficinaModulo.InserirServico(servico, null, true, true));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Atualizar serviço em um orçamento.
        /// </summary>
        [HttpPut("Manutencao/Servicos/Atualizar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarServico([FromBody] ManutencaoAtendimentoServicosItem servico)
        {
            // Update returns nothing from the module, so success is shown only by the fixed
            // message below.
            try
            {
                // The second argument is fixed to true for this route.
                atendimentoOficinaModulo.AtualizarServico(servico, true);
                return Ok("Serviço atualizado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Excluir serviço em um orçamento.
        /// </summary>
        [HttpPost("Manutencao/Servicos/Excluir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirServico([FromBody] ManutencaoAtendimentoServicosItem servico)
        {
            // The whole item is posted, even though deletion only needs to identify it, because
            // ExcluirServico takes the full model.
            try
            {
                // The delete runs before the confirmation text is built; a throw skips that text
                // and goes to the catch.
                atendimentoOficinaModulo.ExcluirServico(servico);
                return Ok("Serviço excluído com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Alterar o mecânico de um item serviço em um orçamento.
        /// </summary>
        [HttpPut("Manutencao/Servicos/AlterarMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarMecanicoServico([FromBody] ManutencaoAtendimentoServicosItem servico)
        {
            // Only the mechanic of the posted service item is meant to change; which fields are
            // applied is decided inside AlterarMecanicoServico.
            try
            {
                // Any failure, including a rejected mechanic, is turned into the mapped error
                // status by the catch below.
                atendimentoOficinaModulo.AlterarMecanicoServico(servico);
                return Ok("Item alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Selecionar novo serviço.
        /// </summary>
        [HttpPost("ManutencaoAtendimento/SelecionaNovoServico/{tipoServicoOS}")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoServicosItem))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManutencaoAtendimentoServicosItem> SelecionaNovoServico([FromBody] ManutencaoAtendimentoServicosItem servico, char tipoServicoOS)
        {
            // tipoServicoOS is a single char taken from the route segment. A segment longer than
            // one character fails model binding before this code runs.
            try
            {
                // The module returns the service item filled for the new selection, and it is
                // passed back as the 200 body.
                return Ok(atendimentoOficinaModulo.SelecionaNovoServico(servico, tipoServicoOS));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Inserir peça em um orçamento.
        /// </summary>
        [HttpPost("Manutencao/Pecas/Inserir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirPeca([FromBody] SelPecaPaiInsereNaSelecaoModel peca)
        {
            // The body is the parts selection model used for insertion, not
            // ManutencaoAtendimentoPecasItem.
            try
            {
                // A new PecParametroModulo is created for each call and passed in with the fixed
                // flag true and a null argument.
                atendimentoOficinaModulo.InserirPeca(peca, true, null, new PecParametroModulo());
                return Ok("Peça incluída com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Atualizar peça em um orçamento.
        /// </summary>
        [HttpPut("Manutencao/Pecas/Atualizar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarPeca([FromBody] SelPecaPaiInsereNaSelecaoModel peca)
        {
            // Uses the same model as insertion. The fixed null and false arguments differ from the
            // ones InserirPeca passes.
            try
            {
                // Module returns nothing; a throw here skips the success text below.
                this.atendimentoOficinaModulo.AtualizarPeca(peca, null, false);
                return Ok("Peça atualizada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Excluir peça em um orçamento.
        /// </summary>
        [HttpPost("Manutencao/Pecas/Excluir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirPeca([FromBody] SelPecaPaiInsereNaSelecaoModel peca)
        {
            // Deleting a part posts the full selection model and passes the fixed flag true.
            try
            {
                // The confirmation below is only reached if ExcluirPeca returns without throwing.
                atendimentoOficinaModulo.ExcluirPeca(peca, true);
                return Ok("Peça excluída com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Alterar o mecânico de um item peça em um orçamento.
        /// </summary>
        [HttpPut("Manutencao/Pecas/AlterarMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarMecanicoPeca([FromBody] ManutencaoAtendimentoPecasItem peca)
        {
            // Unlike the other part actions, this one takes ManutencaoAtendimentoPecasItem, the
            // item type returned by ObterPecas.
            try
            {
                // The change is done entirely in the module; the reply text is the same as for the
                // service variant.
                atendimentoOficinaModulo.AlterarMecanicoPeca(peca);
                return Ok("Item alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Abrir ordem de serviço.
        /// </summary>
        [HttpPost("AbrirOrdemServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AbrirOrdemServico([FromBody] AbrirOSAutoshopRequest request, int? UsuarioAprovador = null)
        {            
            // UsuarioAprovador is not part of the body: as a simple optional parameter it is read
            // from the query string and is null when absent.
            try
            {
                // The third argument is fixed to true. A missing approver is passed on as null and
                // handled by AbrirOSAutoshop.
                aberturaOSModulo.AbrirOSAutoshop(request, UsuarioAprovador, true);
                return Ok("Ordem de serviço aberta com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
                
        /// <summary>
        /// [Finalizado] Cancelar uma ordem de serviço.
        /// </summary>
        [HttpPost("CancelarOrdemServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarOrdemServico([FromBody] CancelarOrdemServicoRequest request)
        {
            // The 412 listed above can only come from the module throwing and ExceptionManager
            // mapping that status.
            try
            {
                // Cancels with the fixed flag true, through atendimentoOficinaModulo rather than
                // aberturaOSModulo.
                atendimentoOficinaModulo.CancelarOrdemServico(request, true);
                return Ok("Ordem de serviço cancelada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Encerar uma ordem de serviço.
        /// </summary>
        [HttpPost("EncerrarOrdemServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EncerrarOrdemServico([FromBody] ProcessaFechamentoOsRequest request)
        {
            // Closing is done by ProcessaFechamentoOS. The success text reports that the order
            // went on to the cashier.
            try
            {
                // The fixed flag true is passed with the closing request; the module's own outcome
                // is not returned to the caller.
                processaFechamentoOsModulo.ProcessaFechamentoOS(request, true);
                return Ok("Ordem de Serviço enviada para o frente de caixa");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Aplicar desconto em porcentagem para os valores de mão de obra ou peças (Usado na tela de Fechar Ordem de Serviço)
        /// </summary>
        [HttpPost("CalcularDesconto")]
        [ProducesResponseType(200, Type = typeof(AplicarDescontoOsResult))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AplicarDescontoOsResult> CalcularDesconto([FromBody] AplicarDescontoOsRequest request)
        {
            // Returns the computed discount result, unlike VerificarDesconto and AplicarDesconto
            // which only return text.
            try
            {
                // The result is held in a local only to return it; nothing else is done with it
                // here.
                var response = processaFechamentoOsModulo.CalcularDesconto(request, true);

                return Ok(response);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Aplicar verificações de descontos de peças e serviços, para verificar se usuário possui permissão para o desconto. (Usado na tela de Fechar Ordem de Serviço)
        /// Essa action valida tanto o desconto em valor quanto o em percentual
        /// </summary>
        [HttpPost("VerificarDesconto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificarDesconto([FromBody] AplicarDescontoOsRequest request)
        {
            // All three discount actions share AplicarDescontoOsRequest, so a client can send the
            // same body to check and then to apply.
            try
            {
                // Success is an empty 200 body. Any other outcome, including the 208 confirmation
                // listed above, can only come from an exception mapped by ExceptionManager, since
                // this action has no other return path.
                processaFechamentoOsModulo.VerificarDescontos(request, true);
                return Ok("");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Aplicar desconto em porcentagem para os valores de mão de obra ou peças (Tela de Fechar Ordem de Serviço)
        /// Essa action aplica tanto o desconto em valor quanto o em percentual
        /// A action de calcular desconto deve estar sendo chamada ao editar os campos de "% Desconto"
        /// Esse desconto será automaticamente aplicado na Ordem de Serviço, TOs e na Venda quando a OS for finalizada no Faturamento
        /// </summary>
        [HttpPost("AplicarDesconto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AplicarDesconto([FromBody] AplicarDescontoOsRequest request)
        {
            // Applies the discounts in the body through AplicarDescontos with the fixed flag true.
            try
            {
                // As with VerificarDesconto, the 208 confirmation can only arrive as a mapped
                // exception from this call.
                processaFechamentoOsModulo.AplicarDescontos(request, true);
                return Ok("Desconto aplicado.");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Cancelar desconto aplicado anteriormente (Tela de Fechar Ordem de Serviço)
        /// Essa action cancela os dois descontos, percentual e valor
        /// </summary>
        [HttpPost("CancelarDesconto")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarDesconto([FromBody] AplicarDescontoOsRequest request)
        {
            // Cancelling is done by sending zero discounts through the same apply path, so it
            // follows the same checks as applying.
            try
            {
                // All four discount fields are cleared before the call, so whatever the client
                // sent for them is ignored. Example: PerDescontoMo = 10 and ValDescontoPeca = 50
                // both become 0 before AplicarDescontos runs.
                request.PerDescontoMo = 0;
                request.ValDescontoMo = 0;
                request.PerDescontoPeca = 0;
                request.ValDescontoPeca = 0;

                // Must run after the four resets above. Moving it before them would apply the
                // client's discount instead of cancelling it.
                processaFechamentoOsModulo.AplicarDescontos(request, true);

                return Ok("Desconto cancelado.");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Criar Orçamento Autoshop
        /// </summary>
        [HttpPost("CriarOrcamentoAutoshop")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> CriarOrcamentoAutoshop([FromBody] DadosIdentificacaoAtendimentoModel request)
        {
            // Creates the budget and returns its number as a bare long in the 200 body.
            try
            {
                // The number comes straight from CriarOrcamentoAutoshop; no other lookup is made
                // here.
                long nroOrcamento = aberturaOSModulo.CriarOrcamentoAutoshop(request);
                return Ok(nroOrcamento);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Atualizado] Verifica se Permite Alterar o Orçamento
        /// </summary>
        [HttpPost("PermiteAlteracaoOrcamento")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PermiteAlteracaoOrcamento([FromBody] PermiteAlterarOrcamentoRequest request, bool ConfirmarOperacao = false)
        {
            // ConfirmarOperacao comes from the query string and defaults to false when absent.
            try
            {
                // The boolean from the application-layer module is the whole answer; an error is
                // signalled only by a non-200 status.
                return Ok(this.manipulaOrcamentoModuloApplication.PermiteAlterarOrcamento(request, ConfirmarOperacao));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Cancelar um orçamento.
        /// </summary>
        [HttpPost("CancelarOrcamentoAutoshop")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarOrcamentoAutoshop([FromBody] CancelaOrcamentoModel request)
        {
            // Budget cancellation goes through aberturaOSModulo, the same module that creates
            // budgets.
            try
            {
                // Returns nothing; the fixed message below is the only success signal.
                aberturaOSModulo.CancelarOrcamentoAutoshop(request);
                return Ok("Orçamento cancelado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar veículos do cliente no Atendimento.
        /// </summary>
        [HttpPost]
        [Route("VeiculosCliente")]
        [ProducesResponseType(200, Type = typeof(List<ProcurarFichaSeguimentoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ProcurarFichaSeguimentoResult>> VeiculosCliente([FromBody] VeiculosClienteRequest request)
        {
            // The route comes from the separate [Route] attribute combined with the class prefix,
            // giving Autoshop/Atendimento/VeiculosCliente.
            try
            {
                // The module's list of vehicles is returned as is; an empty list is still a 200.
                return Ok(ofiFichaProprietarioModulo.ProcurarVeiculosDoCliente(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar clientes do veículo no Atendimento.
        /// </summary>
        [HttpPost]
        [Route("ClientesVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<BuscaClienteAtendimentoBalcaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaClienteAtendimentoBalcaoModel>> ClientesVeiculo([FromBody] ClientesVeiculoRequest request)
        {
            // The reverse lookup of VeiculosCliente, served by the same module.
            try
            {
                // Customers returned by the module become the 200 body without filtering here.
                return Ok(ofiFichaProprietarioModulo.ProcurarClientesDoVeiculo(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtem a lista de autocomplete para OS de Origem na OC/GT 
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOSOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOSOrigem([FromBody] SelRegistroOfiAtendimento pFiltro)
        {
            // The fixed false argument is the only difference from other callers of
            // SelRegistroOfiAtendimento.
            try
            {
                // Returns the autocomplete container produced by the module.
                return Ok(ofiAtendimentoModulo.SelRegistroOfiAtendimento(pFiltro, false));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter lista de ordem de serviços de origem paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroOfiAtendimentoFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterOSOrigemPaginado")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroOfiAtendimentoFiltroModel>> ObterOSOrigemPaginado([FromBody] SQLPaginacaoRequest<SelRegistroOfiAtendimentoFiltroModel, SelRegistroOfiAtendimento> pFiltro)
        {
            // Paged form of the origin service order lookup; the generic request carries both the
            // filter model and the SelRegistroOfiAtendimento extra data.
            try
            {
                // Paging and filtering are done by the module; the controller only forwards the
                // request.
                return Ok(ofiAtendimentoModulo.SelRegistroOfiAtendimentoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtem a lista de autocomplete para OS de Origem na tela de manutenção de serviços.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroServicoOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroServicoOrigem([FromBody] SelRegistroOfiServico pFiltro)
        {
            // Service-origin autocomplete, using ofiServicoModulo with the fixed flag false.
            try
            {
                // Returned as the SelRegistro the module builds.
                return Ok(ofiServicoModulo.SelRegistroOfiServico(pFiltro, false));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter lista de ordem de serviços de origem na tela de manutenção de serviços paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroOfiServicoFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterServicoOrigemPaginado")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroOfiServicoFiltroModel>> ObterServicoOrigemPaginado([FromBody] SQLPaginacaoRequest<SelRegistroOfiServicoFiltroModel, SelRegistroOfiServico> pFiltro)
        {
            // Paged companion of SelRegistroServicoOrigem, using the same module.
            try
            {
                // Page size and offsets come from the posted request; nothing is set here.
                return Ok(ofiServicoModulo.SelRegistroOfiServicoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Atualiza Dados do Retrabalho da OS
        /// </summary>
        [HttpPost]
        [Route("AtualizaRetrabalhoOS")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaRetrabalhoOS([FromBody] AtualizaRetrabalhoOSRequest model)
        {
            // Rework data is written through ofiOrdemServicoModulo; the module returns nothing.
            try
            {
                // The success text below is only reached if the update did not throw.
                ofiOrdemServicoModulo.AtualizaRetrabalhoOS(model);
                return Ok("Retrabalho alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtem o dados de Retrabalho da OS
        /// </summary>
        [HttpGet]
        [Route("RetornoRetrabalhoOS/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<RetornoRetrabalhoOSResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoRetrabalhoOSResult>> RetornoRetrabalhoOS(int Empresa, int Revenda, long? NroOS)
        {
            // Only Empresa and Revenda are route segments. NroOS is bound from the query string
            // and is null when absent, and that null is passed on.
            try
            {
                // The list of rework rows is returned as the module builds it.
                return Ok(ofiOrdemServicoModulo.RetornoRetrabalhoOS(Empresa, Revenda, NroOS));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Valida se o cliente informado é o cliente não identificado do atendimento
        /// </summary>
        [HttpGet]
        [Route("ValidarClienteNaoIdentificadoAtendimento/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidarClienteNaoIdentificadoAtendimento(int Empresa, int Revenda, int Cliente)
        {
            // The three identifiers are route segments. Cliente is an int here, so it must parse
            // as a 32-bit integer.
            try
            {
                // The boolean answer comes entirely from the module.
                return Ok(atendimentoOficinaModulo.ValidarClienteNaoIdentificadoAtendimento(Empresa, Revenda, Cliente));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Enviar mensagem no W Hatsapp do cliente
        /// </summary>
        [HttpPost("WhatsApp/Mensagem")]
        [ProducesResponseType(200, Type = typeof(RetornoWhatsAppModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoWhatsAppModel> RetornarUrlInicioConversaWhatsapp([FromBody] ImpressaoOrcamentoModel infoOrcamento)
        {
            // A new WhatsappModulo is created per call instead of being held in a field.
            try
            {
                // Only the module instance for this request; nothing else about the conversation
                // is kept.
                WhatsappModulo _whatsappModulo = new WhatsappModulo();
                // Only Empresa, Revenda and Contato of InfoContato are used; the rest of the
                // posted budget model is ignored. A null InfoContato makes these reads throw, and
                // that ends in the catch below.
                return Ok(_whatsappModulo.IniciaConversaWhatsapp(infoOrcamento.InfoContato.Empresa, infoOrcamento.InfoContato.Revenda, infoOrcamento.InfoContato.Contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }


        /// <summary>
        /// [Finalizado] Obtém os parametros do Atendimento.
        /// </summary>
        [HttpPost("ObterParametrosAtendimento")]
        [ProducesResponseType(200, Type = typeof(ObterPadroesNovoContatoOficinaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterPadroesNovoContatoOficinaResult> ObterPadroesNovoContatoOficina(int empresa, int revenda)
        {
            // Although the route is a POST, empresa and revenda are simple parameters and are
            // bound from the query string, not from a body.
            try
            {
                // Returns the defaults for a new workshop contact for that company and branch.
                return Ok(ofiParametroModulo.ObterPadroesNovoContatoOficina(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Autocomplete de seleção de "Tipos de Contato em uso"
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelTipoContato")]
        public ActionResult<SelRegistro> SelTipoContato([FromBody] CacDadosContatoModulo pFiltro)
        {
            // The body is bound straight into a CacDadosContatoModulo object, which then acts as
            // the filter.
            try
            {
                // The module instance in the field runs the search using the filter object posted
                // by the client.
                return Ok(cacDadosContatoModulo.SelTipoContato(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter detalhes de tipo de contato paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CacTipoContatoFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelTipoContatoPaginado")]
        public ActionResult<SQLPaginacaoResultado<CacTipoContatoFiltroModel>> SelTipoContatoPaginado([FromBody] SQLPaginacaoRequest<CacTipoContatoFiltroModel, CacTipoContatoDadosAdicionaisModel> pFiltro)
        {
            try
            {
                return Ok(cacDadosContatoModulo.SelTipoContatoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Autocomplete de seleção de "Subtipos de Contato"
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelSubTipoContato")]
        public ActionResult<SelRegistro> SelSubTipoContato([FromBody] CacDadosContatoModulo pFiltro)
        {
            // Validation runs inside the try, so the thrown BeltaroException goes through the same
            // ExceptionManager mapping as any other error.
            try
            {
                // Only a missing TipoContato is rejected; a value of 0 or below passes this check,
                // unlike the paged variant.
                if (!pFiltro.TipoContato.HasValue)
                    throw new BeltaroException("É necessário informar o Tipo de Contato.", statusCode: (int)HttpStatusCode.PreconditionFailed);

                // Runs only after the type check passed.
                return Ok(cacDadosContatoModulo.SelSubTipoContato(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter detalhes de subtipo de contato paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CacSubTipoContatoFiltroModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelSubTipoContatoPaginado")]
        public ActionResult<SQLPaginacaoResultado<CacSubTipoContatoFiltroModel>> SelSubTipoContatoPaginado([FromBody] SQLPaginacaoRequest<CacSubTipoContatoFiltroModel, CacSubTipoContatoDadosAdicionaisModel> pFiltro)
        {
            // The check below lives inside the try, so its exception is mapped like any other.
            try
            {
                // Rejects a TipoContato of 0 or less with 412. If DadosAdicionais itself is null,
                // reading it throws, and that also ends in the catch.
                if (pFiltro.DadosAdicionais.TipoContato <= 0)
                    throw new BeltaroException("É necessário informar o Tipo de Contato.", statusCode: (int)HttpStatusCode.PreconditionFailed);

                // Runs only with a positive TipoContato in DadosAdicionais.
                return Ok(cacDadosContatoModulo.SelSubTipoContatoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Autocomplete de seleção de "Formas de Contato"
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelFormaContato")]
        public ActionResult<SelRegistro> SelFormaContato([FromBody] CacFormaContatoModulo pFiltro)
        {
            // SelRegistroFormaContato is called on the type, not on an instance; the posted object
            // is only the filter.
            try
            {
                // The two fixed false flags are passed with the filter.
                SelRegistro retorno = CacFormaContatoModulo.SelRegistroFormaContato(pFiltro, false, false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter detalhes de Forma de contato paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CacFormaContatoFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelFormaContatoPaginado")]
        public ActionResult<SQLPaginacaoResultado<CacFormaContatoFiltroModel>> SelFormaContatoPaginado([FromBody] SQLPaginacaoRequest<CacFormaContatoFiltroModel, CacFormaContatoDadosAdicionaisModel> pFiltro)
        {
            // Paged form of the contact-form lookup, also a static call.
            try
            {
                // The paged result is returned as built by CacFormaContatoModulo.
                return Ok(CacFormaContatoModulo.SelRegistroFormaContatoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Autocomplete de seleção de "Origens de Tráfego"
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelOrigemTrafego")]
        public ActionResult<SelRegistro> SelOrigemTrafego([FromBody] SelRegistroOrigemTrafegoRequest pFiltro)
        {
            // Traffic-origin autocomplete served by a static call on CacOrigemTrafegoModulo.
            try
            {
                // Besides the filter and false, the call passes the fixed text "ORIGEM_TRAFEGO"
                // and a semicolon-separated text listing Código and Descrição.
                SelRegistro retorno = CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, false, "ORIGEM_TRAFEGO", "Código;Descrição");
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter detalhes de Origem de tráfego paginado.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<CacOrigemTrafegoFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("SelOrigemTrafegoPaginado")]
        public ActionResult<SQLPaginacaoResultado<CacOrigemTrafegoFiltroModel>> SelOrigemTrafegoPaginado([FromBody] SQLPaginacaoRequest<CacOrigemTrafegoFiltroModel, CacOrigemTrafegoDadosAdicionaisModel> pFiltro)
        {
            // Paged companion of SelOrigemTrafego, also static.
            try
            {
                // Page data comes back from the module as it is.
                return Ok(CacOrigemTrafegoModulo.SelRegistroOrigemTrafegoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter a lista de Tipos de Atendimento para os autocompletes.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterTiposAtendimento")]
        public ActionResult<IEnumerable<ListaSelectModel>> ObterTiposAtendimento()
        {
            // Takes no input; the attendance types come entirely from atendimentoOficinaModulo.
            try
            {
                // The list of ListaSelectModel is sent as the 200 body.
                return Ok(atendimentoOficinaModulo.ObterTiposAtendimento());
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter a lista de Tipos de Atendimento para os autocompletes paginado.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(IEnumerable<SQLPaginacaoResultado<SelRegistroListaFixaModel>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterTiposAtendimentoPaginado")]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterTiposAtendimentoPaginado()
        {
            // Also takes no input, so there is no page request to forward; the module decides the
            // paged result on its own.
            try
            {
                // Whatever the module returns is the body; the ProducesResponseType above declares
                // a list of paged results.
                return Ok(atendimentoOficinaModulo.ObterTiposAtendimentoPaginado());
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Metodo para trocar o tipo do atendimento para um orçamento administradora
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [Route("TrocarTipoAtendimento")]
        public ActionResult<bool> TrocarTipoAtendimento([FromBody] AlteraTipoAtendimentoRequest request)
        {
            // The fixed arguments null and true go with the posted request.
            try
            {
                // The boolean from TrocarTipoAtendimento is returned directly; errors, including
                // 412, come only from mapped exceptions.
                return Ok(atendimentoOficinaModulo.TrocarTipoAtendimento(request, null, true));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Verificar se o usuario tem hierarquia ADM
        /// </summary>
        [HttpGet]
        [Route("ValidarUsuarioPermissao33/{usuario}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidarUsuarioPermissao33(int usuario)
        {
            // usuario is the only input, taken from the route.
            try
            {
                // Returns the boolean computed by the module for that user.
                return Ok(atendimentoOficinaModulo.ValidarUsuarioPermissao33(usuario));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Verifica configuração de parâmetro para definir se precisa exibir prioridade do veículo.
        /// </summary>
        [HttpGet]
        [Route("PrioridadeVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PrioridadeVeiculo(int empresa, int revenda)
        {
            // Reads a per-company, per-branch parameter and returns it as a boolean.
            try
            {
                // The answer comes straight from the parameter module; nothing is cached here
                // between requests.
                return Ok(ofiParametroModulo.ObrigaInformarPrioridadeOficina(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Abrir atendimento AutoShop
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(OfiAtendimento))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbrirAtendimentoAutoshop")]
        public ActionResult<OfiAtendimento> AbrirAtendimentoAutoshop([FromBody] AbrirAtendimentoAutoshopRequest registro)
        {
            // Separate from AbrirAtendimento: this route uses its own request type and module
            // method, with no fixed extra arguments.
            try
            {
                // The created attendance is returned as the 200 body.
                return Ok(atendimentoOficinaModulo.AbrirAtendimentoAutoshop(registro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
        /// <summary>
        /// [Finalizado] Abrir atendimento AutoShop de Sugestão
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(OfiAtendimento))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbrirAtendimentoSugestaoAutoshop")]
        public ActionResult<OfiAtendimento> AbrirAtendimentoSugestaoAutoshop([FromBody] AbrirAtendimentoSugestaoAutoshopRequest request)
        {
            // The suggestion variant has its own request type and module method.
            try
            {
                // Returns the attendance built by AbrirAtendimentoSugestaoAutoshop.
                return Ok(atendimentoOficinaModulo.AbrirAtendimentoSugestaoAutoshop(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the franchise situation options with no input.
        /// </summary>
        [HttpGet("ObterListaOfiSituacoesFranquia")]
        [ProducesResponseType(200, Type = typeof(List<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelRegistroListaFixaModel>> ObterListaOfiSituacoesFranquia()
        {
            // Unlike the two fixed-list actions near the top, this one does use the shared
            // try/catch.
            try
            {
                // The option list is passed through unchanged.
                return Ok(atendimentoOficinaModulo.ObterListaOfiSituacoesFranquia());
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Obter dados para preenchimento na aba "Franquia" na tela Manutenção de Atendimento
        /// </summary>
        [HttpGet("ObterDadosFranquia/{Empresa}/{Revenda}/{NroOs}")]
        [ProducesResponseType(200, Type = typeof(DadosFranquiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosFranquiaModel> ObterDadosFranquia(int Empresa, int Revenda, int NroOs)
        {
            // NroOs is an int route segment; here it is not optional.
            try
            {
                // Loads the franchise data from ofiOrdemServicoModulo and returns it.
                return Ok(ofiOrdemServicoModulo.ObterDadosFranquia(Empresa, Revenda, NroOs));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Atualizar os dados de Franquia da OS
        /// </summary>
        [HttpPost("AtualizaDadosFranquia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaDadosFranquia(DadosFranquiaModel model)
        {
            // model has no [FromBody], but as a complex type under [ApiController] it is still
            // read from the request body.
            try
            {
                // The module returns nothing; the message below is the only confirmation.
                ofiOrdemServicoModulo.AtualizaDadosFranquia(model);
                // The interpolated string has no placeholders, so this text never changes.
                return Ok($"Franquia alterada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Obter dados de Per. Franquia
        /// </summary>
        [HttpPost("ObterPerFranquia")]
        [ProducesResponseType(200, Type = typeof(EdtPerFranquiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EdtPerFranquiaModel> ObterPerFranquia(OsFranquiaModel model)
        {
            // The OsFranquiaModel body is bound by [ApiController] inference, as in
            // AtualizaDadosFranquia.
            try
            {
                // Returns the EdtPerFranquiaModel the module builds from the posted order data.
                return Ok(ofiOrdemServicoModulo.ObterPerFranquia(model));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Editar Per. Franquia
        /// </summary>
        [HttpPost("EdtPerFranquia")]
        [ProducesResponseType(200, Type = typeof(EdtPerFranquiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EdtPerFranquiaModel> EdtPerFranquia(EdtPerFranquiaModel model)
        {
            // Sends an EdtPerFranquiaModel and gets one back; the module returns the edited model
            // to the client.
            try
            {
                // The reply is the module's model, not the one posted, so changes made by the
                // module reach the client.
                return Ok(ofiOrdemServicoModulo.EdtPerFranquia(model));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Salvar Per. Franquia
        /// </summary>
        [HttpPost("SalvarPerFranquia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarPerFranquia(EdtPerFranquiaModel model)
        {
            // Takes the same model type as EdtPerFranquia but returns only a fixed text.
            try
            {
                // SalvarPerFranquia is a void call here; the success text is reached only if it
                // does not throw.
                ofiOrdemServicoModulo.SalvarPerFranquia(model);
                return Ok("Franquia alterada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter a lista de Vendedores de um Cliente.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(IEnumerable<ObterVendedoresItemResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("RetornarVendedoresCliente/{empresa}/{revenda}/{cliente}")]
        public ActionResult<IEnumerable<ObterVendedoresItemResult>> RetornarVendedoresCliente(
            int empresa,
            int revenda,
            int cliente)
        {
            // Uses the fatVendedorModulo field, while ObterVendedoresPaginado further down creates
            // its own instance.
            try
            {
                // The cliente route segment is an int and is passed unchanged with empresa and
                // revenda.
                return Ok(this.fatVendedorModulo.RetornarVendedoresCliente(empresa, revenda, cliente));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar Clientes em Atendimento por filtro.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ProcurarAtendimentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarClienteAtendimentoEmAndamento")]
        public ActionResult<SQLPaginacaoResultado<ProcurarAtendimentoResult>> RetornarClienteAtendimentoEmAndamento([FromBody] SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, ProcurarAtendimentoAutoshopRequest> request)
        {
            // The paged request pairs a filter model with ProcurarAtendimentoAutoshopRequest extra
            // data.
            try
            {
                // Paging and selection of attendances in progress are done by the module.
                return Ok(ofiAtendimentoModulo.RetornarClienteAtendimentoEmAndamento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
        /// <summary>
        /// [Finalizado] Procurar Clientes em Atendimento que estão com o atendimento finalizado em um período.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ProcurarAtendimentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarClienteAtendimentoHistorico")]
        public ActionResult<SQLPaginacaoResultado<ProcurarAtendimentoResult>> RetornarClienteAtendimentoHistorico([FromBody] SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopRequest> request)
        {
            // Same filter model as the in-progress search, but with
            // FiltroAtendimentoAutoshopRequest as extra data.
            try
            {
                // Returns the module's paged result for finished attendances.
                return Ok(ofiAtendimentoModulo.RetornarClienteAtendimentoHistorico(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar todos os itens do atendimento
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ItensAtendimentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarItensAtendimento")]
        public ActionResult<ItensAtendimentoResult> RetornarItensAtendimento([FromBody] ItensAtendimentoRequest request)
        {
            // A new TelAtendimentoModulo, from the Televendas application namespace, is created
            // for each call.
            try
            {
                // The item list is built by that module and returned unchanged.
                return Ok(new TelAtendimentoModulo().RetornarItensAtendimento(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Alterar o veículo do atendimento autoshop.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("AlterarVeiculoAtendimentoAutoshop")]
        public ActionResult<bool> AlterarVeiculoAtendimentoAutoshop([FromBody] VincularVeiculoAtendimentoAutoShopRequest request)
        {
            // Changes the vehicle through ofiAtendimentoModulo and returns its boolean.
            try
            {
                // The boolean is the whole answer; errors arrive only as mapped exceptions.
                return Ok(ofiAtendimentoModulo.AlterarVeiculoAtendimentoAutoshop(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
      
        /// <summary>
        /// [Finalizado] Obtem a lista de autocomplete do Código de pagamento do REINF  para criação do projeto na tela de fechamento de Venda/OS.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCodigosPagtoReinf")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigosPagtoReinf([FromBody] SelRegistroCodigoPagtoReinf pFiltro)
        {
            // FatCodigoPagtoReinfModulo is created per call; the posted filter is passed as is.
            try
            {
                // Returns the SelRegistro built for the REINF payment codes.
                return Ok(new FatCodigoPagtoReinfModulo().SelRegistroCodigosPagtoReinf(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter os motivos das desonerações do icms.
        /// </summary>
        [HttpGet("SelRegistroMotivoDesoneracao/{selecionado}")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroMotivoDesoneracao(string selecionado)
        {
            // selecionado is a required route segment here, so a request without it does not match
            // this route.
            try
            {
                // The list is built by informacoesAdicionais using the selected value.
                return Ok(informacoesAdicionais.SelRegistroMotivoDesoneracao(selecionado));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter ListaRegistro dos motivos das desonerações do icms.
        /// </summary>
        [HttpGet("ObterListaRegistroMotivoDesoneracao")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> ObterListaRegistroMotivoDesoneracao()
        {
            // The options come from MotivoDesoneracaoEnum, not from a module, so the list follows
            // the enum's members.
            try
            {
                // ObterOpcoesSelectDeEnum builds the list from the enum type passed as the generic
                // argument.
                return Ok(EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>());
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter os dados do icms desonerado.
        /// </summary>
        [HttpGet("AtendimentoDadosIcmsDesonerado/{empresa}/{revenda}/{contato}/{tipoServicoOs}")]
        [ProducesResponseType(200, Type = typeof(AtendimentoIcmsDesoneradoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtendimentoDadosIcmsDesonerado(int empresa, int revenda, int contato, string tipoServicoOs)
        {
            // contato is an int and tipoServicoOs a string here, both route segments.
            try
            {
                // The ICMS exemption data is returned as built by informacoesAdicionais.
                return Ok(informacoesAdicionais.AtendimentoDadosIcmsDesonerado(empresa, revenda, contato, tipoServicoOs));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
        
		/// <summary>
        /// [Finalizado] Cadastrar o motivo de não cobrança do icms
        /// </summary>
        [HttpPost("SalvarMotivoDesoneracao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SalvarMotivoDesoneracao([FromBody] MotivoDesoneradoModel request)
        {
            // The body's fields are unpacked and passed one by one, in this order, to
            // GravaMotivoDesonerado.
            try
            {
                // The module's return value is the 200 body; the order of the six arguments must
                // match the module's signature.
                return Ok(processaFechamentoOsModulo.GravaMotivoDesonerado(request.Empresa, request.Revenda, request.Contato, request.Origem, request.MotivoDesoneracao, request.DescontarValorICMSDesoneradoNota));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
        
        /// <summary>
        /// [Finalizado] Alterar a mídia do contato em atracao tele atendimento.
        /// </summary>
        [HttpPost("AlteraMidiaAtracaoTeleAtendimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarMidiaAtracaoTeleAtendimento([FromBody] AlterarMidiaAtracaoRequest request)
        {
            // Only four fields of the request are used.
            try
            {
                // MidiaAtracao is passed to AlterarOrigemTragefo; the method name is used as it
                // stands.
                return Ok(cacContatoModulo.AlterarOrigemTragefo(request.Empresa, request.Revenda, request.Contato, request.MidiaAtracao));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtem a lista de Histórico(s) do ciclo de vida para autocompletar.
        /// </summary>
        [HttpPost]
        [Route("RetornarConsultaAtendimentoSugestao")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FiltroCicloVidaContatoFiltroModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FiltroCicloVidaContatoFiltroModel>> ObterListaOfiCicloVidaContatoPaginado([FromBody] SQLPaginacaoRequest<FiltroCicloVidaContatoFiltroModel, FiltroCicloVidaContatoModel> filtro)
        {
            // The route text RetornarConsultaAtendimentoSugestao differs from the method name;
            // clients call the route text.
            try
            {
                // Paging over the life-cycle history is done by ofiCicloVidaContatoModulo.
                return Ok(ofiCicloVidaContatoModulo.ObterListaOfiCicloVidaContatoPaginado(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }


        /// <summary>
        /// [Finalizado] Solicita alterar a politica de preço para a cesta atual de itens sem peça atual da lista de peças corrente, a modificação deve ser confirmada para aplicar (Problema com politica de preço).
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AlterarPoliticaPrecoPeca")]
        public ActionResult<string> AlterarPoliticaPrecoPeca([FromBody] OfiSolicitacaoPoliticaPrecoModel request)
        {
            // The 208 confirmation listed above can only arrive as a mapped exception from the
            // call below, since the only other return is the 200 text.
            try
            {
                // A new PecParametroModulo is created per call and passed in, as in InserirPeca.
                atendimentoOficinaModulo.AlterarPoliticaPrecoPecaAutoshop(request, new PecParametroModulo());
                // Built with "\n" rather than Environment.NewLine, so the line break is the same
                // on every host. DescNovaPoliticaPreco is read from the posted request, not from
                // the module.
                return Ok($"Você selecionou a política de preço\n{request.DescNovaPoliticaPreco}, para todas as peças da sua cesta.");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado]  Atualizar os filtros de pesquisa de clientes a partir do homolog do usuario logado
        /// </summary>
        [HttpGet("PreencherFiltroInicialPadrao/{idUsuario}")]
        [ProducesResponseType(200, Type = typeof(ObterUsuarioFiltroInicial))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterUsuarioFiltroInicial> PreencherFiltroInicialPadrao(int idUsuario)
        {
            // A new GerUsuarioModulo is created per call.
            try
            {
                // idUsuario comes from the route; the filter defaults for that user are returned.
                return Ok(new GerUsuarioModulo().ObterUsuarioFiltroInicial(idUsuario));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar Clientes em Atendimento por filtro.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ProcurarAtendimentoResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ProcurarAtendimentoPaginado")]
        public ActionResult<SQLPaginacaoResultado<ProcurarAtendimentoResult>> ProcurarAtendimentoPaginado([FromBody] SQLPaginacaoRequest<ProcurarAtendimentoPaginadoFiltroRequest, ProcurarAtendimentoPaginadoRequest> request)
        {
            // Paged attendance search with its own filter and request types.
            try
            {
                // The module does filtering and paging and returns the paged result.
                return Ok(ofiAtendimentoModulo.ProcurarAtendimentoPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Retorna Visão geral do Atendimento.
        /// </summary>
        [HttpGet("RetornaVisaoGeral/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(ObterVisaoGeralAtendimentoResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterVisaoGeralAtendimentoResult> RetornaVisaoGeral(int Empresa, int Revenda, long Contato)
        {
            // The three route keys pick the attendance whose overview is built.
            try
            {
                // ObterVisaoGeralAtendimento on atendimentoOficinaModulo produces the whole
                // overview.
                return Ok(atendimentoOficinaModulo.ObterVisaoGeralAtendimento(Empresa, Revenda, Contato));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Procurar Clientes em Atendimento por filtro.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ProcurarAtendimentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("RetornarClienteAtendimentoHistoricoPaginado")]
        public ActionResult<SQLPaginacaoResultado<ProcurarAtendimentoResult>> RetornarClienteAtendimentoHistoricoPaginado([FromBody] SQLPaginacaoRequest<AtendimentoAutoshopRequestFiltroModel, FiltroAtendimentoAutoshopPaginadoRequest> request)
        {
            // The paged history search uses FiltroAtendimentoAutoshopPaginadoRequest as extra
            // data, unlike RetornarClienteAtendimentoHistorico.
            try
            {
                // The module's paged result is passed through unchanged.
                return Ok(ofiAtendimentoModulo.RetornarClienteAtendimentoHistoricoPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obtém os tipos de situações disponíveis paginado
        /// </summary>
        [HttpPost("ObterTiposSituacoesPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<TipoSituacaoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<TipoSituacaoResult>> ObterTiposSituacoesPaginado([FromBody] SQLPaginacaoRequest<TipoSituacaoSelRegistroModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            // SQLPaginacaoDadosAdicionaisVazio is the extra data type, so the request carries only
            // the filter and paging fields.
            try
            {
                // Paged form of the situation types, and unlike the fixed list near the top it has
                // the shared try/catch.
                return Ok(ofiAtendimentoModulo.ObterTiposSituacoesPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// [Finalizado] Obter a lista de Vendedores de um Cliente.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ObterVendedoresItemResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterVendedoresPaginado")]
        public ActionResult<SQLPaginacaoResultado<ObterVendedoresItemResult>> ObterVendedoresPaginado([FromBody] SQLPaginacaoRequest<FatVendedorFiltroModel, FatVendedorDadosAdicionaisModel> request)
        {
            // Creates its own FatVendedorModulo instead of using the field; both give a fresh
            // instance for this request.
            try
            {
                // The paged seller list is returned as the module builds it.
                return Ok(new FatVendedorModulo().ObterVendedoresPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? (int)HttpStatusCode.InternalServerError, retorno.Value);
            }
        }
    }
}
