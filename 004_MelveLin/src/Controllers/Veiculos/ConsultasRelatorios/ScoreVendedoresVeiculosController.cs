/*
 * Exposes HTTP POST endpoints for a vehicle seller score screen: calculating the score, loading
 * the screen's parameters, rendering a PDF report, and several selection-list lookups. The score,
 * parameter and report actions all share the ScoreVendedoresVeiculosModulo field. Each lookup
 * builds its own module from another area and returns that module's SelRegistro unchanged. No
 * action catches exceptions, so any failure propagates to the DefaultExceptionHandler filter
 * applied to the class.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Modulos.Veiculos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    using Geral = MelveLin.Geral;
    using Faturamento = MelveLin.Faturamento;
    [Route("Veiculos/ConsultasRelatorios/ScoreVendedoresVeiculos")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ScoreVendedoresVeiculosController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller instance, and ASP.NET Core builds a new controller
        /// per request by default, so this module is not shared between requests unless the
        /// controller's registration changes.
        /// </summary>
        private readonly ScoreVendedoresVeiculosModulo modulo = new ScoreVendedoresVeiculosModulo();

        [HttpPost("CalcularScore")]
        [ProducesResponseType(typeof(ScoreVendedoresResponseModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ScoreVendedoresResponseModel> CalcularScore(ScoreVendedoresVeiFiltroModel request)
        {
            // Only a 200 is returned here, so the declared 412 and 500 responses can only arise
            // from an exception thrown inside the module and handled by the class filter.
            return Ok(modulo.CalcularScore(request));
        }

        [HttpPost("ParametrosTela")]
        [ProducesResponseType(typeof(List<ParametroScoreVendedoresVeiModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ParametroScoreVendedoresVeiModel>> ObterParametrosTela(ParamtrosTelaRequestModel parametros)
        {
            return Ok(modulo.InicializaParametrosScoreVendedores());
        }
        #region SelRegistros

        [HttpPost("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEmpresaRevenda(Geral.Modulos.GerRevendaModulo pFiltro)
        {
            // A fresh module is created on every call, the filter and the literals 14 and true are
            // forwarded as given, and the returned SelRegistro converts implicitly into a 200
            // ActionResult.
            Geral.Modulos.GerRevendaModulo revendaMod = new Geral.Modulos.GerRevendaModulo();
            return revendaMod.SelRegistroGerRevenda(pFiltro, 14, true);
        }

        [HttpPost("SelRegistroTipoRetorno")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoRetorno(SelRegistroTipoRetornoModel pFiltro)
        {
            // Only Empresa and Selecionados are copied into the request type that
            // TipoRetornoModulo expects, so no other field of the incoming model reaches the
            // lookup.
            var model = new TipoRetornoSelRegistroRequestModel
            {
                Empresa = pFiltro.Empresa,
                Selecionados = pFiltro.Selecionados
            };

            var modelo = new TipoRetornoModulo();
            return modelo.SelRegistroTipoRetorno(model, 0, true);
        }

        [HttpPost("SelRegistroUsuarios")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroUsuarios(DTO.Models.Geral.Cadastro.Usuarios.SelRegistroUsuariosModel pFiltro)
        {
            // Users and user groups are both served by UsuariosModulo from the same
            // SelRegistroUsuariosModel filter, and only the module method called differs between
            // the two actions.
            Geral.Modulos.Cadastro.Usuarios.UsuariosModulo mod = new Geral.Modulos.Cadastro.Usuarios.UsuariosModulo();
            return mod.SelRegistroUsuarios(pFiltro, true);
        }

        [HttpPost("SelRegistroGrupoUsuarios")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroGrupoUsuarios(DTO.Models.Geral.Cadastro.Usuarios.SelRegistroUsuariosModel pFiltro)
        {
            Geral.Modulos.Cadastro.Usuarios.UsuariosModulo mod = new Geral.Modulos.Cadastro.Usuarios.UsuariosModulo();
            return mod.SelRegistroGrupoUsuarios(pFiltro, true);
        }
        
        [HttpPost]
        [Route("SelRegistroTipoTransfEntradaUsados")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoTransfEntradaUsados(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            Faturamento.Modulo.FatTipoTransacaoModulo mod = new Faturamento.Modulo.FatTipoTransacaoModulo();
            // The literals 23 and true are forwarded unchanged to the transaction-type lookup,
            // following the same pattern as the revenda lookup.
            return mod.SelRegistroTipoTransacao(filtro, 23, true);
        }

        [HttpPost]
        [Route("SelRegistroGerDepartamento")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroGerDepartamento(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            Geral.Modulos.GerDepartamentoModulo mod = new Geral.Modulos.GerDepartamentoModulo();
            return mod.SelRegistroGerDepartamento(filtro, true);
        }
        #endregion SelRegistro

        [HttpPost("GerarRelatorio")]
        [ProducesResponseType(typeof(byte[]), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<byte[]> GerarRelatorio(ScoreVendedoresVeiFiltroModel request)
        {
           // The module returns the finished PDF as a byte array, and a failure while building it
           // throws before any header is written.
           var fileBytes = modulo.GerarRelatorio(request);
            var contentDisposition = new System.Net.Mime.ContentDisposition
            {
                FileName = "ScoreVendedores.pdf",
                //Força arquivo a abrir no navegador ao invés de realizar o download
                Inline = true,
            };

            // File is called without a download name, so it sets no Content-Disposition of its own
            // and this inline header is the one the client receives; passing a name to File would
            // replace it with an attachment disposition.
            Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
            return File(fileBytes, "application/pdf");
        }
    }
}
