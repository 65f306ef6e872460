/*
 * Exposes the schedule endpoints as a thin HTTP layer over one GerAgendamentoBaseModulo instance.
 * Each action forwards its route or body values to a module method and wraps the result in 200 OK.
 * Every action shares the same catch pattern: it hands any exception to
 * ExceptionManager.RetornaMensagemDeErro and answers with that result's status code, or 500 when
 * it is null, plus its value. The test-execution action goes further. It reads one schedule
 * record, finds the type that record names among the loaded assemblies, creates an instance of it
 * and invokes the named method by reflection with the menu and counter.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MelveLin.Controllers.Geral
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// rota is a const because attribute arguments must be compile-time constants, and every route
    /// below is relative to it.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class GerAgendamentoController : ControllerBase
    {
        private const string rota = "AgendaProcessos";
        /// <summary>
        /// The module is built with a null argument once per controller instance, and ASP.NET Core
        /// creates controllers per request by default, so module fields do not carry across
        /// requests.
        /// </summary>
        private readonly GerAgendamentoBaseModulo modulo = new GerAgendamentoBaseModulo(null);

        /// <summary>
        /// Obtem os dados dos agendamentos de acordo com o menu passado no path
        /// </summary>
        [HttpGet]
        [Route("Consulta/{menu}")]
        [ProducesResponseType(typeof(List<GerAgendamentoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoModel>> ConsultaAgendamentos(int menu)
        {
            try
            {
                // Positive menu values are negated before querying, so 7 and -7 both query menu
                // -7, while zero and negatives pass unchanged. The second argument is null here,
                // whereas TestaExecucaoAgendaGeral passes a counter in that slot.
                if (menu > 0)
                    menu = -menu;

                return Ok(modulo.ObterAgendamentos(menu, null));
            }
            catch (Exception ex)
            {
                // Every exception, including BeltaroException, goes through the error manager, and
                // when it reports no status code the response falls back to 500.
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("Consulta/Todos")]
        [ProducesResponseType(typeof(List<GerAgendamentoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoModel>> ConsultaTodosAgendamentos()
        {
            try
            {
                // This call passes no status character, unlike the three routes below, which call
                // the same method with one.
                return Ok(modulo.ObterTodosAgendamentos());
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("Consulta/Ativos")]
        [ProducesResponseType(typeof(List<GerAgendamentoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoModel>> ConsultaAgendamentosAtivos()
        {
            try
            {
                // Consulta/Ativos maps to 'L', while Inativos and EmExecucao pass 'I' and 'U' to
                // the same call.
                return Ok(modulo.ObterTodosAgendamentos('L'));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("Consulta/Inativos")]
        [ProducesResponseType(typeof(List<GerAgendamentoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoModel>> ConsultaAgendamentosInativos()
        {
            try
            {
                return Ok(modulo.ObterTodosAgendamentos('I'));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("Consulta/EmExecucao")]
        [ProducesResponseType(typeof(List<GerAgendamentoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoModel>> ConsultaAgendamentosEmExecucao()
        {
            try
            {
                return Ok(modulo.ObterTodosAgendamentos('U'));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtem os dados necessários para montar os combos de opções de geração, ex: Frequencia tem como filhos Periodos de Geração
        /// </summary>
        [HttpGet]
        [Route("ListaOpcoesGeracao/{Frequencia}")]
        [ProducesResponseType(typeof(GerAgendamentoOpcoesGeracaoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<GerAgendamentoOpcoesGeracaoModel> ListaOpcoesGeracao(char Frequencia)
        {
            try
            {
                // Frequencia binds from a single-character path segment. A longer segment fails
                // model binding, which [ApiController] answers with 400 before this body runs.
                return Ok(modulo.ObterOpcoesGeracao(Frequencia));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("ListaFrequenciasDeGeracao")]
        [ProducesResponseType(typeof(List<GerAgendamentoPeriodosDeGeracao>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoPeriodosDeGeracao>> ListaFrequenciasDeGeracao()
        {
            try
            {
                return Ok(modulo.ObterFrequenciasDeGeracao());
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("ListaPeriodosDeGeracao")]
        [ProducesResponseType(typeof(List<GerAgendamentoPeriodosDeGeracao>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GerAgendamentoPeriodosDeGeracao>> ListaPeriodosDeGeracao()
        {
            try
            {
                return Ok(modulo.ObterPeriodosDeGeracao());
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpPost]
        [Route("AlteraSituacaoAgenda/{ativa}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraSituacaoAgenda(bool ativa, [FromBody] GerAgendamentoRefenciaModel gerAgendamento)
        {
            try
            {
                // ativa comes from the route and the schedule reference from the JSON body, and
                // the module's string result becomes the 200 body.
                return Ok(modulo.AlteraSituacaoAgenda(gerAgendamento, ativa));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiAgendaProcessa/{menu}/{contador}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeletaAgenda(int menu, int contador)
        {
            try
            {
                // Here menu is passed as received, without the sign change the query actions
                // apply, so the module sees the caller's sign.
                return Ok(modulo.DeletaAgenda(menu, contador));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpGet]
        [Route("TestaExecucao/{menu}/{contador}")]
        [ProducesResponseType(typeof(object), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<object> TestaExecucaoAgendaGeral(int menu, int contador)
        {
            try
            {
                // This follows the same sign rule as ConsultaAgendamentos, and the negated menu is
                // also the value the invoked method receives below.
                if (menu > 0)
                    menu = -menu;

                var agendamento = modulo.ObterAgendamentos(menu, contador);

                // A null or empty result becomes a BeltaroException carrying 412 as its status
                // argument, matching the 412 response declared above. When several records come
                // back, only the first is used from here on.
                if (agendamento == null || agendamento.Count == 0)
                    throw new BeltaroException($"Não existe agenda para o menu {menu} com o contador {contador}", "", null, 412, "", null);

                // Formulario must hold a namespace-qualified type name that the lookup below can
                // resolve.
                Type type = ProcuraTipoNasBibliotecas(agendamento[0].Formulario);

                if (type == null)
                    throw new BeltaroException($"O tipo de objeto {agendamento[0].Formulario} não foi localizado dentro do projeto", "", null, 412, "", null);

                // CreateInstance needs a public parameterless constructor, otherwise it throws and
                // the catch turns that exception into an error response.
                var instancia = Activator.CreateInstance(type);

                // GetMethod by name alone finds public methods only, and it throws
                // AmbiguousMatchException when the name is overloaded.
                var method = type.GetMethod(agendamento[0].Botao);

                if (method == null)
                    throw new BeltaroException($"O método {agendamento[0].Botao} não foi localizado dentro do projeto", "", null, 412, "", null);

                // The target method must take two parameters that accept the int menu and contador
                // in that order, and its return value becomes the 200 body. Exceptions it throws
                // reach the catch wrapped in TargetInvocationException.
                return Ok(method.Invoke(instancia, new object[] { menu, contador }));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Resolves a type name in two steps and returns null when neither step finds it.
        /// </summary>
        private Type ProcuraTipoNasBibliotecas(string typeName)
        {
            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and the core library.
            var type = Type.GetType(typeName);

            if (type == null)
            {
                // This falls back to every assembly already loaded in the current domain, in the
                // order GetAssemblies returns them. The first match wins, and assemblies not yet
                // loaded are never searched.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(typeName);

                    if (type != null)
                        break;
                }
            }

            return type;
        }

    }
}
