/*
 * Routes HTTP requests under a fixed path prefix to module objects and sends their results back as
 * 200 responses. Every action wraps one module call in a try/catch and turns any exception into an
 * error response, using one of two strategies. Some actions return 400 with the user warning
 * message from Conexao. The others return the status code and body from ExceptionManager, falling
 * back to 500. The only shared state is the ClienteSimplificadoModulo field. Every other module is
 * created fresh inside the action that uses it, and no call order between endpoints is required.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Modulo;

namespace MelveLin.Controllers.Geral.Cadastro
{
    /// <summary>
    /// Each action's route is appended to this prefix. Because of ApiController, complex parameters
    /// such as the request models are bound from the JSON body, and invalid model state is answered
    /// with 400 before the action runs.
    /// </summary>
    [Route("Geral/ManutencaoClienteSimplificado")]
    [ApiController]
    public class ManutencaoClienteSimplificadoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// instance of this module.
        /// </summary>
        private readonly ClienteSimplificadoModulo clienteSimplificadoModulo = new ClienteSimplificadoModulo();

        [HttpGet]
        [Route("RetornaOnCreate/{empresa}/{revenda}/{usuario}")]
        public ActionResult<ResultadoRetornaOnCreate> RetornaOnCreate(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(clienteSimplificadoModulo.RetornaOnCreate(empresa,revenda,usuario));
            }
            catch (Exception e)
            {
                // Every failure here becomes a 400 with the warning text, whatever the exception
                // type; the original status code is not kept as it is in the
                // ExceptionManager-based actions.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpGet]
        [Route("UsuarioPodeUsarCadSimplificado/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PodeUsarCadSimplificadoClientes(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(clienteSimplificadoModulo.VerificaSePodeUtilizarCadSimplificado(empresa, revenda, usuario));
            }
            catch (Exception e)
            {
                // The mapped error carries a nullable status code and a body value; the body is
                // returned unchanged.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapper gives no status, 500 is used. If it yields 412, the client gets
                // 412 with erro.Value as the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet]
        [Route("RetornaOnShow/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ResultadoRetornaOnShow))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoRetornaOnShow> RetornaOnShow(int empresa, int revenda, char TipoCliente = 'P', int? Usuario = null, bool isAutoshop = false)
        {
            try
            {
                // Only empresa and revenda are in the route, so the other parameters come from the
                // query string. A missing Usuario is passed on as -1. For example, GET
                // RetornaOnShow/1/2 with no query calls RetornaOnShow(1, 2, 'P', -1, false).
                return Ok(clienteSimplificadoModulo.RetornaOnShow(empresa, revenda, TipoCliente, Usuario ?? -1, isAutoshop));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("RetornaSelRegistroOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> RetornaSelRegistroOrigem(SelRegistroOrigemRequest pfiltro)
        {
            try
            {
                // A new FatOrigemCadastroModulo is built for every call and gets the filter read
                // from the request body.
                var selRegistro = new FatOrigemCadastroModulo().SelRegistroOrigem(pfiltro);
                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("RetornaSelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> RetornaSelRegistroVendedor(SelRegistroVendedorClienteRequest pfiltro)
        {
            try
            {
                // A new FatVendedorModulo is built for every call; the SelRegistro it returns
                // becomes the response body.
                var selRegistro = new FatVendedorModulo().SelRegistroVendedorCliente(pfiltro);
                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The route name and the method name differ here. The route AtualizarClienteSimplificado
        /// reaches the phone update, while the method named AtualizarClienteSimplificado answers at
        /// AtualizarCadastroClienteSimplificado.
        /// </summary>
        [HttpPost("AtualizarClienteSimplificado")]
        public ActionResult AtualizarTelefoneClienteSimplificado(ParametrosAtualizarTelefoneCliente parametros)
        {
            try
            {
                clienteSimplificadoModulo.AtualizarTelefoneClienteSimplificado(parametros);
                // The fixed success text is sent only if the module call returns without throwing;
                // the module itself returns nothing to report.
                return Ok("Cliente atualizado com sucesso.");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpPost]
        [Route("AtualizarCadastroClienteSimplificado")]
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult AtualizarClienteSimplificado(ParametrosCadastrarCliente parametros)
        {
            try
            {
                // Takes the same ParametrosCadastrarCliente model as CadastrarClienteSimplificado,
                // but reports failures as a 400 warning, not through ExceptionManager.
                clienteSimplificadoModulo.AtualizarClienteSimplificado(parametros);
                return Ok("Cliente atualizado com sucesso.");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpPost]
        [Route("AtualizarCadastroClienteAAR")]
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult AtualizarCadastroClienteAAR(ParametrosCadastrarClienteSimplificado parametros)
        {
            try
            {
                // Uses the ParametrosCadastrarClienteSimplificado model, a different type from the
                // other update and registration actions.
                clienteSimplificadoModulo.AtualizarCadastroClienteAAR(parametros);
                return Ok("Cliente atualizado com sucesso.");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

        [HttpPost("CadastrarClienteSimplificado")]
        [MethodGroup("Catalogo.Veiculos.CRM")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(ResultadoCadastroCliente))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult CadastrarClienteSimplificado(ParametrosCadastrarCliente parametros)
        {
            try
            {
                // The module's registration result is returned as the body. Failures get their
                // status from ExceptionManager, defaulting to 500.
                return Ok(clienteSimplificadoModulo.CadastrarClienteSimplificado(parametros));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("AlterarProprietarioVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarProprietarioVeiculo(DTO.Models.VeiculoCompartilhado.AlterarProprietarioVeiculoRequest model)
        {
            try
            {
                // The owner change is handled by an OfiFichaSeguimentoModulo created for this
                // call. The confirmation text is returned only when no exception is thrown.
                new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().AlterarProprietarioVeiculo(model);
                return Ok("Proprietário alterado com sucesso!");
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet]
        [Route("ObrigaCPFCliSimplificado/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ObrigaCPFCliSimplificado(int empresa, int revenda)
        {
            try
            {
                // The parameter module is built with empresa and revenda, so the boolean it
                // returns applies to that pair only.
                return Ok(new CacParametroModulo(empresa, revenda).ObrigaCPFCliSimplificado());
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet]
        [Route("ObterVendedorUsuario/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> ObterVendedorUsuario(int empresa, int revenda, int usuario)
        {
            try
            {
                // A new FatVendedorModulo looks up the integer for the given empresa, revenda and
                // usuario, and that value is returned directly as the body.
                return Ok(new FatVendedorModulo().VendedorUsuario(empresa, revenda, usuario));
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
