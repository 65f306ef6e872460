/*
 * Exposes HTTP endpoints for the vehicle expense report screen: lookup lists for filter fields
 * (fuel, dealership, brand, family, model, seller, department, location status, expense type,
 * dropdown options), a dealership price update on a vehicle, the totals and averages query, and
 * which inputs are visible. Each action hands its request straight to a business module and wraps
 * the result in 200 OK. Any exception is turned into an ObjectResult by
 * ExceptionManager.RetornaMensagemDeErro, and its status code and body are returned to the caller.
 * The controller keeps no state between calls beyond the module instances held in its readonly
 * fields.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    [Route("Veiculos/ConsultasRelatorios/ConsultaDespesasVeiculos")]
    [ApiController]
    public class ConsultaDespesasVeiculosController : ControllerBase
    {
        /// <summary>
        /// Holds the same text as the class-level Route template.
        /// </summary>
        private const string rota = "Veiculos/ConsultasRelatorios/ConsultaDespesasVeiculos";
        /// <summary>
        /// Created once per controller instance with target-typed new(). ASP.NET Core activates
        /// controllers per request by default, so each request gets fresh module objects. This
        /// field serves FiltrarTotaisMedias and ObterInputVisiveis; SelecionaModelo and
        /// PesquisaDropDown build their own instances instead.
        /// </summary>
        private readonly Veiculo.Modulo.ConsultaDespesasVeiculosModulo consultaDespesasVeiculosModulo = new();
        private readonly PropostaGeralModulo propostaGeralModulo = new();
        private readonly Veiculo.Modulo.VeiFamiliaModulo veiFamiliaModulo = new();
        private readonly GerDepartamentoModulo gerDepartamentoModulo = new();
        private readonly Veiculo.Modulo.VeiVeiculoModulo veiVeiculoModulo = new();

        [Route("SelRegistroCombustivel")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(SelRegistroPropostaGeral selCombustivel, bool MutiplaEscolha)
        {
            // Under [ApiController], the complex selCombustivel parameter is bound from the JSON
            // body and the simple bool MutiplaEscolha from the query string, so a caller posts the
            // filter and adds a query value such as MutiplaEscolha=true.
            try
            {
                return Ok(propostaGeralModulo.SelRegistroCombustivel(selCombustivel, MutiplaEscolha));
            }
            catch (Exception ex)
            {
                // The error mapper decides the status code and body from the exception. Its
                // ObjectResult may carry a null StatusCode, and the next line covers that case.
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. For example, a result with StatusCode 412
                // and a message value is returned as 412 with that message, while one with no
                // status code is returned as 500 with the same value.
                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// The route segment SelecionaRevenda differs from the method name, so clients must call
        /// Veiculos/ConsultasRelatorios/ConsultaDespesasVeiculos/SelecionaRevenda.
        /// </summary>
        [HttpPost("SelecionaRevenda")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerRevenda(SelRegistroSelecionaRevenda selRevenda)
        {
            try
            {
                // A GerRevendaModulo is created for this call only, because no field holds one.
                GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
                return Ok(gerRevendaModulo.SelRegistroGerRevenda(selRevenda));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }


        /// <summary>
        /// The request body is bound to a GerMarcaModulo object, and that object is passed as the
        /// filter to the module's own SelRegistroMarca on a new instance.
        /// </summary>
        [Route("ObterListaMarcas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> ListaMarcas(GerMarcaModulo selMarcaFiltro)
        {
            try
            {
                // Both flags are passed as fixed false values, so callers cannot change them
                // through this endpoint.
                return Ok(new GerMarcaModulo().SelRegistroMarca(selMarcaFiltro, false, false));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        [HttpPost("SelRegistroFamilia")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFamilia(SelRegistroFamiliaModel selFamiliaFiltro)
        {
            try
            {
                // Delegates to the family lookup scoped by empresa, using the shared
                // veiFamiliaModulo field.
                return Ok(veiFamiliaModulo.SelRegistroFamiliaEmpresa(selFamiliaFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// The declared responses list 400 and no 500. The catch block still returns whatever
        /// status the error mapper yields, falling back to 500.
        /// </summary>
        [HttpPost("SelecionaModelo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        public ActionResult<SelRegistro> SelecionaModelo(FiltroSelRegVeiModelo selModeloFiltro)
        {
            try
            {
                // Uses a locally created ConsultaDespesasVeiculosModulo rather than the
                // consultaDespesasVeiculosModulo field.
                Veiculo.Modulo.ConsultaDespesasVeiculosModulo modulo = new Veiculo.Modulo.ConsultaDespesasVeiculosModulo();

                return Ok(modulo.SelRegistroVeiModelo(selModeloFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }


        /// <summary>
        /// multiplaEscolha, like the other bool parameters, comes from the query string while the
        /// filter object comes from the body.
        /// </summary>
        [Route("SelRegistroVendedorRevenda")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroVendedorRevenda(FatVendedorRevendaSelRegistro selRevendaFiltro, bool multiplaEscolha)
        {
            try
            {
                // Seller lookup is delegated to a new FatVendedorModulo, passing the caller's
                // multiplaEscolha flag through unchanged.
                return Ok(new FatVendedorModulo().SelRegistroVendedorRevenda(selRevendaFiltro, multiplaEscolha));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(ConsultaDepartamentoRequest consultaRequest)
        {
            try
            {
                // The second argument is fixed to true for every department lookup made through
                // this endpoint.
                return Ok(gerDepartamentoModulo.SelRegistroDepartamentos(consultaRequest, true));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// The URL segment is SelecionarSituacaoLocalizacao while the action is named
        /// SelecionarSituacaoVeiculosDepartamento.
        /// </summary>
        [Route("SelecionarSituacaoLocalizacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelecionarSituacaoVeiculosDepartamento(Veiculo.VeiSituacao selSituacaoFiltro)
        {
            try
            {
                // Calls a static method on Veiculo.VeiSituacao. The bound request object is itself
                // the filter, and the flag is fixed to false.
                return Ok(Veiculo.VeiSituacao.SelRegistroVeiSituacaoLocalizacao(selSituacaoFiltro, false));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // Same fallback as the other actions, written with the
                // StatusCodes.Status500InternalServerError constant instead of the literal 500.
                return StatusCode(resultado.StatusCode == null ? StatusCodes.Status500InternalServerError : (int)resultado.StatusCode, resultado.Value);
            }
        }

        [HttpPost("SelRegistroDespesa")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDespesa(SelRegistroVeiDespesa selDespesaFiltro, bool multiplaEscolha)
        {
            try
            {
                // The expense lookup comes from the Application.Veiculos module through
                // SelecionarDespesaSinal, not from the Veiculo.Modulo namespace used elsewhere in
                // this class.
                return Ok(new Application.Veiculos.VeiDespesaModulo().SelecionarDespesaSinal(selDespesaFiltro, multiplaEscolha));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// This is the only action here that uses PUT and changes data. It returns the module's
        /// string result in the 200 body.
        /// </summary>
        [Route("AlteraPrecoConcessionariaVeiVeiculo")]
        [HttpPut]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraPrecoConcessionariaVeiVeiculo(VeiVeiculoPrecoConcessionariaRequest precoRequest)
        {
            try
            {
                // Any validation failure raised by the module comes back through the catch block
                // with the status chosen by the error mapper, for example the declared 412.
                return Ok(veiVeiculoModulo.AlteraPrecoConcessionariaVeiVeiculo(precoRequest));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? StatusCodes.Status500InternalServerError : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// A parameterless GET that returns the option list built by a fresh
        /// ConsultaDespesasVeiculosModulo.
        /// </summary>
        [Route("PesquisaDropDown")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> PesquisaDropDown()
        {
            try
            {
                return Ok(new Veiculo.Modulo.ConsultaDespesasVeiculosModulo().PesquisaDropDown());
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? 500 : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// Clients call FiltrarTotaisMedias; the action method is FiltraRegistrosTotaisMedias.
        /// </summary>
        [Route("FiltrarTotaisMedias")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ConsultaDespesasVeiculosTotalMediaModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<ConsultaDespesasVeiculosTotalMediaModel> FiltraRegistrosTotaisMedias(ConsultaDespesasVeiculosRequest consultaRequest)
        {
            try
            {
                // The whole request object goes to the module, which returns a single
                // totals-and-averages model rather than a list.
                return Ok(consultaDespesasVeiculosModulo.ObterListaTotalConsultaDespesasVeiculos(consultaRequest));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? StatusCodes.Status500InternalServerError : (int)resultado.StatusCode, resultado.Value);
            }
        }

        /// <summary>
        /// Route values are matched to the parameters case-insensitively, so {UsuarioSite},
        /// {Empresa} and {Revenda} fill usuarioSite, empresa and revenda. A non-integer segment
        /// fails model binding before the action runs.
        /// </summary>
        [Route("ObterInputVisiveis/{UsuarioSite}/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InputVisiveisConsultaDespesasVeiculosModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<InputVisiveisConsultaDespesasVeiculosModel> ObterInputVisiveisConsultaDespesasVeiculos(int usuarioSite, int empresa, int revenda)
        {
            try
            {
                // Visibility of the report's inputs is worked out by the module from the user,
                // empresa and revenda taken from the URL.
                return Ok(consultaDespesasVeiculosModulo.ObterInputVisiveisConsultaDespesasVeiculos(usuarioSite, empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(resultado.StatusCode == null ? StatusCodes.Status500InternalServerError : (int)resultado.StatusCode, resultado.Value);
            }
        }
    }
}
