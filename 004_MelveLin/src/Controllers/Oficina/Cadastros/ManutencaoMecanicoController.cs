/*
 * Exposes the mechanic maintenance operations of the workshop module as an HTTP API under the path
 * held in rota. Each action binds its input from the route, query string, body or form and passes
 * it to a module class, either a new instance per call or a static method. The controller keeps no
 * state between requests. Results are wrapped in 200 responses and exceptions are left to escape,
 * except in MigrarAgendamentos and ObterSecaoMecanico, which translate them. AlterarFotoMecanico
 * receives an uploaded image and ObterFotoMecanico returns the stored photo bytes, so the two work
 * as a pair.
 */
using MelveLin.Application.Oficina.Modulo.Cadastro;
using MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico;
using MelveLin.Filters;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Every action path is appended to the constant, so ExcluirMecanico with empresa 1, revenda 2
    /// and mecanico 3 answers at Oficina/Cadastro/Mecanico/ExcluirMecanico/1/2/3.
    /// </summary>
    [Route(rota)]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ManutencaoMecanicoController : ControllerBase
    {
        /// <summary>
        /// The constant feeds the class-level Route attribute, so changing it moves every endpoint
        /// below at once.
        /// </summary>
        private const string rota = "Oficina/Cadastro/Mecanico";

        /// <summary>
        /// Because the class carries ApiController, a non-numeric path segment fails model
        /// validation and a 400 is returned before the module is ever created.
        /// </summary>
        [HttpGet("ObterParametrosInicializacao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(ResponseInicializacaoModel))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ResponseInicializacaoModel> ObterParametrosInicializacao(int empresa, int revenda, int usuario) => Ok(new ManutencaoMecanicoModulo().ObterParametrosInicializacao(empresa, revenda, usuario));

        /// <summary>
        /// A new ManutencaoMecanicoModulo is created for each request; if it returns null, the
        /// default ASP.NET Core output formatting answers 204 instead of a 200 with a body.
        /// </summary>
        [HttpGet("ObterDadosMecanico/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(ResponseDadosMecanicoModel))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ResponseDadosMecanicoModel> ObterDadosMecanico(int empresa, int revenda, int mecanico) => Ok(new ManutencaoMecanicoModulo().ObterDadosMecanico(empresa, revenda, mecanico	));

        [HttpGet("ObterFotoMecanico/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult ObterFotoMecanico(int empresa, int revenda, int mecanico)
        {
            // The lookup goes through OfiMecanicoModulo, not the maintenance module, and a missing
            // mechanic raises a BeltaroException carrying 412. The client can therefore tell an
            // unknown mechanic (412) from one that merely has no photo (204).
            var mecanicoModel = new OfiMecanicoModulo().ObterMecanico(empresa, revenda, mecanico) ?? throw new ExceptionManager.BeltaroException("Mecânico não encontrado!", "", null, 412);

            // Only null counts as "no photo"; an empty byte array passes this check and is sent as
            // an empty file.
            if (mecanicoModel.FotoMecanico is null)
                return NoContent();

            // The null-forgiving operator only silences the nullability warning after the check
            // above. The bytes are sent as image/jpeg under the fixed download name, whatever
            // format was actually stored.
            return File(mecanicoModel.FotoMecanico!, "image/jpeg", "FotoMecanico.jpg");
        }

        /// <summary>
        /// The request is bound from the query string, and Empresa, Revenda and Selecionados are
        /// forwarded unchanged to the static SelRegistro of the team module.
        /// </summary>
        [HttpGet("SelRegistroEquipe")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEquipe([FromQuery] RequestSelRegistroModel model) => Ok(OfiEquipeMecanicoModulo.SelRegistro(model.Empresa, model.Revenda, model.Selecionados));

        /// <summary>
        /// The section module takes its own input type, so the query fields are copied into a new
        /// OfiSecaoSelRegistro. The request type is written fully qualified but is the same
        /// RequestSelRegistroModel used by the other lookups.
        /// </summary>
        [HttpGet("SelRegistroSecao")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroSecao([FromQuery] DTO.Models.Oficina.Cadastro.ManutencaoMecanico.RequestSelRegistroModel model) => Ok(new OfiSecaoModulo().SelRegistroSecao(new DTO.Models.Oficina.OfiSecaoSelRegistro 
        { 
            Empresa = model.Empresa, 
            Revenda = model.Revenda, 
            Selecionados = model.Selecionados
        }));

        /// <summary>
        /// Follows the same pattern as the team lookup, but forwards to the work-schedule module.
        /// </summary>
        [HttpGet("SelRegistroHorarioTrabalho")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroHorarioTrabalho([FromQuery] RequestSelRegistroModel model) => Ok(OfiHorarioMecanicoModulo.SelRegistro(model.Empresa, model.Revenda, model.Selecionados));

        /// <summary>
        /// Unlike the team and schedule lookups, a fixed last argument of 1 is passed along with
        /// the query fields.
        /// </summary>
        [HttpGet("SelRegistroEspecialidade")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEspecialidade([FromQuery] RequestSelRegistroModel model) => Ok(OfiEspecialidadeModulo.SelRegistro(model.Empresa, model.Revenda, model.Selecionados, 1));

        /// <summary>
        /// Takes no input at all: the model is built empty and both flags are fixed, so every
        /// caller gets the same list for the same stored data.
        /// </summary>
        [HttpGet("SelRegistroUsuario")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroUsuario() => Ok(new MelveLin.Geral.Compartilhado.Modulo.GerUsuario().GerUsuarioSelRegistro(new DTO.Models.Geral.GerUsuarioSelRegistroModel(), false, 1));

        /// <summary>
        /// MultiplaEscolha is forced to true, and the mechanic from the path is passed as a
        /// separate argument rather than inside the model.
        /// </summary>
        [HttpGet("SelRegistroMecanico/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMecanico(int empresa, int revenda, int mecanico) => Ok(OfiMecanicoModulo.SelRegistro(new DTO.Models.Oficina.SelRegistroOfiMecanico
        {
            Empresa = empresa,
            Revenda = revenda,
            MultiplaEscolha = true
        }, mecanico));

        [HttpPost("IncluirMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult IncluirMecanico([FromBody] RequestSalvarModel model)
        {            
            // Inclusion and alteration share RequestSalvarModel. The success text is produced only
            // when the module call returns without throwing; any rejection escapes as an
            // exception.
            new ManutencaoMecanicoModulo().IncluirMecanico(model);
            return Ok("Mecânico cadastrado com sucesso!");
        }

        [HttpPut("AlterarMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult AlterarMecanico([FromBody] RequestSalvarModel model)
        {
            // Differs from IncluirMecanico only in the module method called and the confirmation
            // message returned.
            new ManutencaoMecanicoModulo().AlterarMecanico(model);
            return Ok("Mecânico alterado com sucesso!");
        }

        /// <summary>
        /// The model is bound with FromForm, so the photo must arrive as a multipart form field
        /// alongside the mechanic keys, not as JSON.
        /// </summary>
        [HttpPut("AlterarFotoMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult AlterarFotoMecanico([FromForm] RequestAlterarFotoMecanicoModel model)
        {
            // Empresa, Revenda and Mecanico identify the record, and Imagem is handed on
            // unconverted to AtualizarFotoMecanico.
            new ManutencaoMecanicoModulo().AtualizarFotoMecanico(model.Empresa, model.Revenda, model.Mecanico, model.Imagem);
            return Ok("Imagem alterada com sucesso!");            
        }

        [HttpDelete("ExcluirMecanico/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult ExcluirMecanico(int empresa, int revenda, int mecanico)
        {
            // The success message is returned only after ExcluirMecanico completes; the controller
            // itself performs no check that the mechanic exists.
            new ManutencaoMecanicoModulo().ExcluirMecanico(empresa, revenda, mecanico);
            return Ok("Mecânico excluido com sucesso!");
        }

        /// <summary>
        /// Unlike the other write actions, this one returns the DadosSimovaModel produced by the
        /// module instead of a fixed confirmation text.
        /// </summary>
        [HttpPost("SincronizarSimova")]
        [ProducesResponseType(200, Type = typeof(DadosSimovaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<DadosSimovaModel> SincronizarSimova([FromBody] RequestSincronizarSimovaModel model) => Ok(new ManutencaoMecanicoModulo().SincronizarMecanicoSimova(model.Empresa, model.Revenda, model.Mecanico));

        [HttpPost("ReplicarEspecialidades")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult ReplicarEspecialidades([FromBody] RequestReplicarEspecialidadesModel model)
        {
            // One origin mechanic is paired with a collection of destinations, and the whole
            // collection goes to the module in a single call.
            new ManutencaoMecanicoModulo().ReplicarEspecialidades(model.Empresa, model.Revenda, model.MecanicoOrigem, model.MecanicosDestino);
            return Ok("Operação realizada com sucesso");
        }

        [HttpGet("ListarMecanicosProdutivos/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ResponseMecanicoProdutivo>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ResponseMecanicoProdutivo>> ListarMecanicosProdutivos(int empresa, int revenda) => Ok(new ManutencaoMecanicoModulo().ListarMecanicosProdutivos(empresa, revenda));

        /// <summary>
        /// Takes exactly one origin and one destination mechanic, unlike ReplicarEspecialidades,
        /// which accepts several destinations.
        /// </summary>
        [HttpPost("MigrarAgendamentos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public IActionResult MigrarAgendamentos([FromBody] RequestMigrarAgendamentosModel model)
        {
            try
            {
                new ManutencaoMecanicoModulo().MigrarAgendamentos(model.Empresa, model.Revenda, model.MecanicoOrigem, model.MecanicoDestino);
            } 
            catch (ExceptionManager.BeltaroException)
            {
                // A BeltaroException is rethrown unchanged, so its own message and status reach
                // the client instead of being replaced by the generic 412 below.
                throw;
            }
            catch (Exception)
            {
                // Any failure that is not already a BeltaroException is replaced by a 412 with a
                // fixed message, so the client never sees the inner error text. Because the
                // migration runs inside the try, nothing is reported as migrated unless the whole
                // call returns.
                throw new ExceptionManager.BeltaroException("Erro ao efetuar a migração dos agendamentos e serviços para o mecânico selecionado.\r\nMigração não realizada!", null, 412);
            }
            // This line is reached only when the try block finished, since both catch clauses end
            // by throwing.
            return Ok("Agendamentos e serviços pendentes migrados para o novo mecânico com sucesso!");            
        }

        [HttpGet("ObterSecaoMecanico/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ObterSecaoMecanico(int empresa, int revenda, int mecanico)
        {
            // This is the only action that converts exceptions into a response itself instead of
            // letting them leave the controller.
            try
            {
                // The returned string converts implicitly to ActionResult<string>, which produces
                // a 200 with that string as the body.
                return new OfiMecanicoModulo().ObterSecaoMecanico(empresa, revenda, mecanico);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to a status code and body value.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped error carries no status code, 500 is used, so every failure
                // still returns an error status.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
