/*
 * Serves HTTP endpoints under the Faa/FichaAvaliacao prefix for a vehicle evaluation form: lookup
 * searches that return SelRegistro results, fixed option lists, and reads and writes of an
 * evaluation's optionals, components, services, certificates, accessories and Renave data. Each
 * action is a thin pass-through. It creates a module object, or reuses the one held in a field,
 * hands it the bound request data unchanged, and wraps the result in a 200 response; write actions
 * instead return a fixed confirmation string. Actions share no state except that services module
 * field, and none depends on another having run first. Any exception from a module is turned into
 * a response by ExceptionManager.RetornaMensagemDeErro, using its status code when it has one and
 * 500 otherwise.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("Faa/FichaAvaliacao")]
    [ApiController]
    public partial class FaaVeiAvaliacaoController : ControllerBase
    {
        /// <summary>
        /// This is the only module kept as a field, used by the four service actions (get, insert,
        /// alter, delete); every other action creates its module inline. ASP.NET Core builds a new
        /// controller instance for each request by default, so the instance lives for a single
        /// request.
        /// </summary>
        readonly Veiculo.Modulo.VeiAvaliacaoServModulo moduloVeiAvaliacaoServ = new Veiculo.Modulo.VeiAvaliacaoServModulo();




        #region Services methods selects

        /// <summary>
        /// Runs the client category search through a new FatCategoriaClienteModulo, passing true as
        /// its second argument. Because of [ApiController], the complex filter is bound from the
        /// request body, and a binding or validation failure returns 400 before this body runs.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCategoriaCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(SelRegistroCategoriaClienteModel pFiltro)
        {
            try
            {
                return Ok(new FatCategoriaClienteModulo().SelRegistroCategoriaCliente(pFiltro, true));
            }
            catch (Exception ex)
            {
                // The helper turns the exception into an object with an optional status code and a
                // body. When the code is null, the response falls back to 500 with retorno.Value
                // as its body. Every action below repeats this same catch, so a change to error
                // handling must be made in each of them.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Calls the static department search with the fixed arguments 2 and false.
        /// SelRegistroDepartamentoClick calls the same method with 5 and leaves the third argument
        /// at its declared default, so the two routes differ only in those values.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion


        /// <summary>
        /// The filter parameter is itself a VeiModeloModulo bound from the body. A second, newly
        /// created VeiModeloModulo runs the search and receives the filter only as data. The empty
        /// string and the false flags are fixed, so a client cannot change them.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculo(Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiModeloModulo().SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns the list from VeiTipoInteresseModulo exactly as the module
        /// builds it.
        /// </summary>
        [HttpGet]
        [Route("ObterTipoInteresse")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoInteresseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoInteresseModel>> ObterTipoInteresse()
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiTipoInteresseModulo().ObterListaVeiTipoInteresse());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// The C# method name ObterFiltroTipos differs from the route segment
        /// ObterSelRegistroFiltroTipos; clients call the route, so renaming the method does not
        /// change the URL. The model comes from the body, and true is passed as the module's second
        /// argument.
        /// </summary>
        [HttpPost]
        [Route("ObterSelRegistroFiltroTipos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterFiltroTipos(SelRegistroFiltroTiposModel model)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiFiltroTiposModulo().SelRegistroFiltroTipos(model, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Code search through VeiFipeModulo with false as its second argument. The separate
        /// SelRegistroCodigoFipeSelrozo route runs a code search through a different module that
        /// takes a different request type.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCodigoFipe")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoFipe(VeiFipeSelRegistroModel pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiFipeModulo().SelRegistroCodigoFipe(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Passes only two arguments, unlike SelRegistroDepartamento, which passes false
        /// explicitly. The third parameter therefore takes whatever default the static method
        /// declares, and the second argument here is 5 rather than 2.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamentoClick")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoClick(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 5));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Vehicle category search with false and 0 fixed as the second and third arguments; only
        /// the body filter varies between calls.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(pFiltro, false, 0));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// GET with no input; returns the model list built by IwcModeloModulo without any filtering
        /// here.
        /// </summary>
        [HttpGet]
        [Route("WebMotorsModelo")]
        [ProducesResponseType(200, Type = typeof(List<IwcModeloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcModeloModel>> WebMotorsModelo()
        {
            try
            {
                return Ok(new Veiculo.Modulo.IwcModeloModulo().ObterListaIwcModelo());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The {modelo} route segment arrives as a string and goes unchanged to
        /// ObterListaIwcVersao. For example, a request whose last segment is ABC calls the module
        /// with "ABC".
        /// </summary>
        [HttpGet]
        [Route("WebMotorsVersoes/{modelo}")]
        [ProducesResponseType(200, Type = typeof(List<IwcVersaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcVersaoModel>> WebMotorsVersoes(string modelo)
        {
            try
            {
                return Ok(new Veiculo.Modulo.IwcVersaoModulo().ObterListaIwcVersao(modelo));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterVeiAvaliacaoAtivoOpc/{empresa}/{avaliacao}/{todos}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoOpcAtivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoOpcAtivoModel>> ObterVeiAvaliacaoAtivoOpc(int empresa, int avaliacao, bool todos)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcModulo().ObterVeiAvaliacaoAtivoOpc(empresa, avaliacao, todos));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The list is read from the body, and empresa and avaliacao come from the route. The
        /// module receives them in the order (lista, empresa, avaliacao).
        /// </summary>
        [HttpPut]
        [Route("AlteraVeiAvaliacaoAtivoOpc/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoAtivoOpc([FromBody] List<VeiAvaliacaoOpcAtivoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoOpcModulo().AlteraVeiAvaliacaoAtivoOpc(lista, empresa, avaliacao);
                // The interpolation only inserts a constant, so the reply is always the text
                // "Opcionais alterado com sucesso!" whatever the list held. The other write
                // actions follow the same pattern with their own constants.
                return Ok($"{"Opcionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Mirrors ObterVeiAvaliacaoAtivoOpc for components through VeiAvaliacaoCompModulo, with
        /// the same route shape and the same 400 behaviour when a segment fails to parse.
        /// </summary>
        [HttpGet]
        [Route("ObterVeiAvaliacaoCompAtivo/{empresa}/{avaliacao}/{todos}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoCompAtivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoOpcAtivoModel>> ObterVeiAvaliacaoCompAtivo(int empresa, int avaliacao, bool todos)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoCompModulo().ObterVeiAvaliacaoCompAtivo(empresa, avaliacao, todos));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Component counterpart of AlteraVeiAvaliacaoAtivoOpc: the list comes from the body, the
        /// keys from the route, and the argument order is the same.
        /// </summary>
        [HttpPut]
        [Route("AlteraVeiAvaliacaoCompAtivoOpc/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoCompAtivoOpc([FromBody] List<VeiAvaliacaoCompAtivoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoCompModulo().AlteraVeiAvaliacaoCompAtivoOpc(lista, empresa, avaliacao);
                return Ok($"{"Componente"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// cnpj is not in the route template, so it is bound from the query string, as in
        /// .../ObterVeiAvaliacaoServ/1/42?cnpj=value. It is passed together with the two route keys
        /// to the module held in the field.
        /// </summary>
        [HttpGet]
        [Route("ObterVeiAvaliacaoServ/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoServModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoServModel>> ObterVeiAvaliacaoServ(int empresa, int avaliacao, string cnpj)
        {
            try
            {
                return Ok(moduloVeiAvaliacaoServ.GetVeiAvaliacaoServ(empresa, avaliacao, cnpj));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The body supplies the whole service record. null is passed as the module's last
        /// argument, as it is for the alter and delete calls below. On success the reply is the
        /// fixed confirmation text, and no key of the inserted record is returned.
        /// </summary>
        [HttpPost]
        [Route("InserirVeiAvaliacaoServ")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem)
        {
            try
            {
                moduloVeiAvaliacaoServ.PostVeiAvaliacaoServ(dadosOrigem, null);
                return Ok($"{"Avaliação Serviço"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The original* route values, plus originalCNPJ from the query string, identify the stored
        /// record. dadosOrigem from the body carries the values to write. This method never
        /// produces the documented 412 itself; a 412 can only appear as the status code the
        /// exception helper supplies.
        /// </summary>
        [HttpPut]
        [Route("AlterarVeiAvaliacaoServ/{originalEmpresa}/{originalAvaliacao}/{originalSequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarVeiAvaliacaoServ(VeiAvaliacaoServModel dadosOrigem, int originalEmpresa, int originalAvaliacao, int originalSequencia, string originalCNPJ)
        {
            try
            {
                moduloVeiAvaliacaoServ.PutVeiAvaliacaoServ(dadosOrigem, originalEmpresa, originalAvaliacao, originalSequencia, originalCNPJ, null);
                return Ok($"{"Avaliação Serviço"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Identifies the record the same way as AlterarVeiAvaliacaoServ: three route segments plus
        /// originalCNPJ from the query string. null is passed as the module's last argument.
        /// </summary>
        [HttpDelete]
        [Route("DeletarVeiAvaliacaoServ/{originalEmpresa}/{originalAvaliacao}/{originalSequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarVeiAvaliacaoServ(int originalEmpresa, int originalAvaliacao, int originalSequencia,string originalCNPJ)
        {
            try
            {
                moduloVeiAvaliacaoServ.DeleteVeiAvaliacaoServ(originalEmpresa, originalAvaliacao, originalSequencia, originalCNPJ, null);
                return Ok($"{"Avaliação Serviço"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the certificate list for one evaluation. Both keys come from the route, so a
        /// non-integer segment is answered with 400 before the module runs.
        /// </summary>
        [HttpGet]
        [Route("ObterAtestadoConsulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAtestadoAvalMarcadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAtestadoAvalMarcadoModel>> ObterAtestadoConsulta(int empresa, int avaliacao)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoAtestModulo().ObterListaVeiAtestadoAtivoAval(empresa, avaliacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The module takes (empresa, avaliacao, lista), which differs from this action's parameter
        /// order and from AlteraVeiAvaliacaoAtivoOpc's (lista, empresa, avaliacao). Keep this order
        /// when editing the call, because empresa and avaliacao are both int and swapping them
        /// would still compile.
        /// </summary>
        [HttpPut]
        [Route("AlteraAtestadoConsulta/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraAtestadoConsulta([FromBody] List<VeiAtestadoAvalMarcadoModel> lista, int empresa, int avaliacao)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoAtestModulo().AlteraVeiAvaliacaoAtest(empresa, avaliacao, lista);
                return Ok($"{"Atestados/Consultas"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Search for a model's optionals through VeiAvaliacaoOpcionalModulo with true as its
        /// second argument. AlteraVeiAvaliacaoOpcional takes the same request type.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOpcionaisModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcionaisModelo(SelRegistroOpcionaisModeloRequest pFiltro)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().SelRegistroOpcionaisModelo(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// modelo is a route segment bound as a string and passed on unchanged, alongside the two
        /// integer keys.
        /// </summary>
        [HttpGet]
        [Route("ObterVeiAvaliacaoOpcional/{empresa}/{avaliacao}/{modelo}")]
        [ProducesResponseType(200, Type = typeof(List<AvaliacaoOpcionalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AvaliacaoOpcionalModel>> ObterVeiAvaliacaoOpcional(int empresa, int avaliacao, string modelo)
        {
            try
            {
                return Ok(new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().ObterVeiAvaliacaoOpcional(empresa, avaliacao, modelo));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Uses the same request type as the SelRegistroOpcionaisModelo search, and there are no
        /// route keys. Whatever identifies the evaluation being saved must therefore travel inside
        /// pFiltro, since it is the only argument the module receives.
        /// </summary>
        [HttpPut]
        [Route("AlteraVeiAvaliacaoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraVeiAvaliacaoOpcional(SelRegistroOpcionaisModeloRequest pFiltro)
        {
            try
            {
                new Veiculo.Modulo.VeiAvaliacaoOpcionalModulo().AlteraVeiAvaliacaoOpcional(pFiltro);
                return Ok($"{"Acessórios-Opcionais"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }



        /// <summary>
        /// Code search through a separate module with its own request type and no extra flags. This
        /// contrasts with SelRegistroCodigoFipe, which uses VeiFipeModulo and passes false.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCodigoFipeSelrozo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoFipeSelrozo(DTO.Models.Fabrica.Selrozo.SelRegistroCodigoFipeRequest pFiltro)
        {
            try
            {
                return Ok(new MelveLin.Fabrica.Selrozo.Modulos.ToyAutomakerVersoesModulo().SelRegistroCodigoFipe(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns the TipoCRV list from a new FichaSeguimentoModulo.
        /// </summary>
        [HttpGet]
        [Route("TipoCRV")]
        [ProducesResponseType(200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> TipoCRV()
        {
            try
            {
                return Ok(new FichaSeguimentoModulo().TipoCRV());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// chassi is not in the route, so it is bound from the query string, as in
        /// ConsultaInfoRenaveVeiculo?chassi=value. It is passed unchanged to
        /// OfiFichaSeguimentoModulo.
        /// </summary>
        [HttpGet]
        [Route("ConsultaInfoRenaveVeiculo")]
        [ProducesResponseType(200, Type = typeof(InfoRenaveVeiculoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InfoRenaveVeiculoModel> ConsultaInfoRenaveVeiculo(string chassi)
        {
            try
            {
                return Ok(new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().ConsultaInfoRenaveVeiculo(chassi));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Accepts the same model type that ConsultaInfoRenaveVeiculo returns, so a client can read
        /// the data, edit it and send it back in the body. The reply is the fixed "Renave alterado
        /// com sucesso!".
        /// </summary>
        [HttpPut]
        [Route("AlteraInfoRenaveVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraInfoRenaveVeiculo(InfoRenaveVeiculoModel model)
        {
            try
            {
                new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().AlteraInfoRenaveVeiculo(model);
                return Ok($"{"Renave"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #region avaliação completa
        /// <summary>
        /// The route segment AtualizarFichaSeguimentoDrabetix differs from the C# method name, and
        /// clients use the route. The whole request body goes to AtualizarFichaSeguimentoDrabetix,
        /// and the reply is a fixed confirmation text.
        /// </summary>
        [HttpPost]
        [Route("AtualizarFichaSeguimentoDrabetix")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarFichaSeguimento(AtualizarFichaSeguimentoDrabetixRequest request)
        {
            try
            {
                new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo().AtualizarFichaSeguimentoDrabetix(request);
                return Ok($"{"Ficha Seguimento"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// cliente is an int route segment, so a non-numeric value returns 400 before the module
        /// runs. The preload data comes from VeiAvaliacaoModulo in the VeiculoCompartilhado
        /// namespace, not from the Veiculo.Modulo classes used by the other actions.
        /// </summary>
        [HttpGet]
        [Route("PreCarregamentoAvaliacao/{cliente}")]
        [ProducesResponseType(200, Type = typeof(PreCarregamentoAvaliacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PreCarregamentoAvaliacaoModel> PreCarregamentoAvaliacao(int cliente)
        {
            try
            {
                return Ok(new MelveLin.VeiculoCompartilhado.Modulo.VeiAvaliacaoModulo().PreCarregamentoAvaliacao(cliente));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion
    }

}
