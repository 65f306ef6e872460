/*
 * Exposes the maintenance screen's operations as POST endpoints: start-up data, search, totals,
 * include, alter and delete, validation checks, service-order lookup, selection lists for
 * sections, service types and mechanics, and a PDF report. Every action hands its bound filter to
 * a module and wraps the module's return value in a 200 response. Any exception is passed to
 * ExceptionManager.RetornaMensagemDeErro, and the status code and body it returns become the
 * response. The CDT actions share one ManutencaoCDTModulo field, while the lookup and report
 * actions create their own module for each call.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral;

using MelveLin.ExceptionManager;

using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Parcerias.Modulo;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Oficina.CDT
{
    /// <summary>
    /// With [ApiController], complex parameters such as pFiltro are bound from the request body,
    /// and an invalid model state is answered with 400 before the action body runs.
    /// </summary>
    [ApiController]
    [Route("Oficina.CDT/ManutencaoCDT")]
    public class ManutencaoCDTController : Controller
    {
        private const string rota = "Oficina.CDT/ManutencaoCDT";
        /// <summary>
        /// The module is created together with the controller. ASP.NET Core creates controllers per
        /// request by default, so each request normally gets a fresh module instance.
        /// </summary>
        readonly MelveLin.Oficina.Modulo.ManutencaoCDTModulo manutencaoCDTModulo = new();

        /// <summary>
        /// The route is appended to the class route, so the endpoint is
        /// Oficina.CDT/ManutencaoCDT/InicializaTela. AcceptVerbs limits it to POST, which means a
        /// GET to the same path is not matched.
        /// </summary>
        [Route("InicializaTela")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(InicializaModel)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<InicializaModel> InicializaTela(FiltroInicializaModel pFiltro)
        {
            // The try covers only the module call, so any failure inside the module reaches the
            // catch below instead of escaping to the framework.
            try
            {
                return Ok(manutencaoCDTModulo.InicializaTela(pFiltro));
            }
            catch (Exception arg)
            {
                // The error manager turns the exception into a result whose StatusCode may be null
                // and whose Value becomes the response body.
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                // GetValueOrDefault(500) uses the manager's code when one is set. For example, a
                // result with StatusCode 412 is sent as 412, and a result with a null code is sent
                // as 500.
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Pesquisar takes the same FiltroTotalizadoresModel as MostraSoma, so one filter object
        /// can produce both the list and its totals.
        /// </summary>
        [Route("Pesquisar")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(List<ManutencaoCdtModel>)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<List<ManutencaoCdtModel>> Pesquisar(FiltroTotalizadoresModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.Pesquisar(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The 200 body is whatever string the module's IncluirCdt returns. This action does not
        /// call ValidaIncluir first; that check is a separate request.
        /// </summary>
        [Route("IncluirCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(string)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<string> IncluirCdt(IncluirCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.IncluirCdt(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Alteration follows the same pattern as inclusion: the module's string result is returned
        /// as-is, and ValidaAlterar is a separate endpoint that this action does not invoke.
        /// </summary>
        [Route("AlterarCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(string)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<string> AlterarCdt(AlterarCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.AlterarCdt(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Deletion takes its own ExcluirCdtModel and returns the module's string. Errors go
        /// through the same manager path as every other action.
        /// </summary>
        [Route("ExcluirCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(string)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<string> ExcluirCdt(ExcluirCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.ExcluirCdt(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Totals are computed by the module from the same filter type that Pesquisar uses. Sending
        /// identical filters to both keeps the listed rows and the sums consistent.
        /// </summary>
        [Route("MostraSoma")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(TotalizadoresModel)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<TotalizadoresModel> MostraSoma(FiltroTotalizadoresModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.MostraSoma(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The module returns a ValidaIncluirCdtModel for the given filter. This result is only
        /// returned to the caller; nothing in this controller acts on it.
        /// </summary>
        [Route("ValidaIncluir")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(ValidaIncluirCdtModel)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<ValidaIncluirCdtModel> ValidaIncluir(FiltroIncluirCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.ValidaIncluir(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The module's result is a plain bool, returned as the 200 body.
        /// </summary>
        [Route("ValidaAlterar")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(bool)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<bool> ValidaAlterar(FiltroAlterarCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.ValidaAlterar(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The module's OrdemServicoCdt is queried with a FiltroOsCdtModel and its list of
        /// ServicoOsCdtModel is returned.
        /// </summary>
        [Route("OrdemServicoCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(List<ServicoOsCdtModel>)))]
        [ProducesResponseType(412, Type = (typeof(string)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<List<ServicoOsCdtModel>> OrdemServicoCdt(FiltroOsCdtModel pFiltro)
        {
            try
            {
                return Ok(manutencaoCDTModulo.OrdemServicoCdt(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
        /// <summary>
        /// The 200 body is a SelRegistro built by OfiSecaoModulo. Unlike the CDT actions, no 412
        /// response is declared here, although the catch still uses whatever code the error manager
        /// supplies.
        /// </summary>
        [Route("SelRegistroSecao")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(Utils.CNPComponentes.SelRegistro)))]
        [ProducesResponseType(500, Type = (typeof(BeltaroExceptionModel)))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroSecao(OfiSecaoSelRegistro pFiltro)
        {
            try
            {
                // The section module is created inside the try, so a failure while constructing it
                // is also routed through the error manager.
                OfiSecaoModulo OfiSecaoModulo = new();
                return Ok(OfiSecaoModulo.SelRegistroSecao(pFiltro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
        /// <summary>
        /// This action uses OfiTipoServicoModulo with a client-oriented filter.
        /// SelRegistroTipoServicoCdt further down uses the same module type with a different method
        /// and filter.
        /// </summary>
        [Route("SelRegistroTipoServico")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoServico(OfiTipoServicoClienteSelRegistro filtro)
        {
            try
            {
                var tipoServicoModulo = new OfiTipoServicoModulo();
                return Ok(tipoServicoModulo.SelRegistroTipoServico(filtro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
        /// <summary>
        /// This action builds a SelRegistro list of mechanics through OfiMecanicoModulo and
        /// declares 412 alongside 500.
        /// </summary>
        [Route("SelRegistroMecanico")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMecanico(OfiMecanicoSelRegistro pFiltro)
        {
            try
            {
                // The second argument is fixed at the literal 0 for every request that comes
                // through this endpoint; only pFiltro varies.
                var selRegistro = new OfiMecanicoModulo().SelRegistroOfiMecanico(pFiltro, 0);
                return Ok(selRegistro);
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The declared result type is byte[], but the actual response is a file result, not
        /// JSON-serialized bytes.
        /// </summary>
        [Route("RelManutencaoCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = (typeof(byte[])))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> RelManutencaoCdt(FiltroRelatorioModel Filtro)
        {
            try
            {
                RelManutencaoCdtModulo RelManutencaoCdtModulo = new();
                byte[] arquivo = RelManutencaoCdtModulo.GeraRelatorio(Filtro);
                // File sends the report bytes with content type application/pdf and the download
                // name RelManutencaoCdt.pdf. Because this call is inside the try, a failure while
                // building the file result also reaches the catch.
                return File(arquivo, "application/pdf", "RelManutencaoCdt.pdf");
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// This action uses the same module type as SelRegistroTipoServico but calls
        /// SelRegistroTipoServicoCdt with an OfiTipoServicoCdtModel. It returns that list through
        /// the same 200 or error path as the other actions.
        /// </summary>
        [Route("SelRegistroTipoServicoCdt")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoServicoCdt(OfiTipoServicoCdtModel filtro)
        {
            try
            {
                var tipoServicoModulo = new OfiTipoServicoModulo();
                return Ok(tipoServicoModulo.SelRegistroTipoServicoCdt(filtro));
            }
            catch (Exception arg)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(arg);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

    }
}
