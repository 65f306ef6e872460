/*
 * Exposes the HTTP endpoints for maintaining CacAgendaPesquisa records and for filling the lookup
 * lists that the screen needs. Each action either builds a fresh module object for the request or
 * calls a static module method, passes its arguments straight through, and wraps the result in Ok.
 * The controller therefore holds no state and requires no call order. Listing and deleting go
 * through CacAgendaPesquisaModulo, while screen setup, creation, update and field locking go
 * through ManutencaoGeradorPesquisaModulo.
 */
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Every action route below is appended to this prefix, so changing it changes the URL of every
    /// endpoint in the class.
    /// </summary>
    [Route("CRMPlus/Cadastro/GeradorPesquisa")]
    [ApiController]
    public class ManutencaoGeradorPesquisaController : MelveLinControllerBase<ManutencaoGeradorPesquisaController>
    {
        [HttpPostBeltaro("InicializaTela")]
        public ActionResult<InicializaManutencaoGeradorPesquisaModel> InicializaTela(int empresa, int revenda)
        {
            // A new module instance is created per call, and nothing is kept between requests.
            return Ok(new ManutencaoGeradorPesquisaModulo().InicializaTela(empresa, revenda));
        }

        [HttpPostBeltaro("ListaGeradorPesquisa")]
        public ActionResult<List<CacAgendaPesquisaModel>> ListaGeradorPesquisa(int empresa, int revenda)
        {
            // Reads go through CacAgendaPesquisaModulo rather than the maintenance module used for
            // creation and update, so changes to listing belong in that module.
            return Ok(new CacAgendaPesquisaModulo().ObterListaCacAgendaPesquisa(empresa, revenda));
        }

        [HttpPostBeltaro("CadastraGeradorPesquisa")]
        public ActionResult<string> CadastraGeradorPesquisa(CacAgendaPesquisaModel pFiltro)
        {
            // The module's string result is returned inside Ok unchanged and never inspected here,
            // so whatever text the module produces reaches the client with a success status.
            return Ok(new ManutencaoGeradorPesquisaModulo().CadastraGeradorPesquisa(pFiltro));
        }

        [HttpPostBeltaro("AlteraGeradorPesquisa")]
        public ActionResult<string> AlteraGeradorPesquisa(CacAgendaPesquisaEstruturaUpdateModel pFiltro)
        {
            // Update takes its own model type, CacAgendaPesquisaEstruturaUpdateModel, not the
            // model used for creation.
            return Ok(new ManutencaoGeradorPesquisaModulo().AlteraGeradorPesquisa(pFiltro));
        }

        /// <summary>
        /// The three template placeholders match the method parameter names apart from letter case,
        /// so keep the two aligned when renaming either.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiGeradorPesquisa/{Empresa}/{Revenda}/{AgendaPesquisa}")]
        public ActionResult<string> ExcluiGeradorPesquisa(int empresa, int revenda, int agendaPesquisa)
        {
            return Ok(new CacAgendaPesquisaModulo().ExcluiRegistroCacAgendaPesquisa(empresa, revenda, agendaPesquisa));
        }

        [HttpPostBeltaro("BloqueiaCampos")]
        public ActionResult<BloqueiaCamposGeradorPesquisaModel> BloqueiaCampos(int tipoPesquisa, string tipoResultado)
        {
            // The result depends only on these two arguments, with no empresa or revenda, so it is
            // the same for every company and branch.
            return Ok(new ManutencaoGeradorPesquisaModulo().BloqueiaCampos(tipoPesquisa, tipoResultado));
        }
        [HttpPostBeltaro("SelRegistroTipoServico")]
        public ActionResult<SelRegistro> SelRegistroTipoServico(MelveLin.DTO.Models.Oficina.OfiTipoServicoPesquisaSelRegistro filtro)
        {
            // From here on, each lookup action forwards the client's filter to another area's
            // module together with fixed flag values. The flags differ from call to call, so copy
            // them exactly when adding a similar endpoint.
            return Ok(new OfiTipoServicoModulo().SelRegistroOfiTipoServicoPesquisa(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroCategoriaOs")]
        public ActionResult<SelRegistro> SelRegistroCategoriaOs(MelveLin.DTO.Models.Oficina.SelRegistroOfiCategoriaOS filtro)
        {
            return Ok(new OfiCategoriaOSModulo().SelRegistroOfiCategoriaOS(filtro, true, true));
        }

        [HttpPostBeltaro("SelRegistroDepartamento")]
        public ActionResult<SelRegistro> SelRegistroDepartamento(ConsultaDepartamentoRequest filtro)
        {
            return Ok(new GerDepartamentoModulo().SelRegistroDepartamentos(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroFamilia")]
        public ActionResult<SelRegistro> SelRegistroFamilia(MelveLin.DTO.Models.Veiculo.SelRegistroFamiliaMarcaModel filtro)
        {
            return Ok(new VeiFamiliaModulo().SelRegistroFamiliaMarca(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroFontePagadora")]
        public ActionResult<SelRegistro> SelRegistroFontePagadora(MelveLin.DTO.Models.Fabrica.VW.VwbFontePagadoraSelRegistro filtro)
        {
            return Ok(new VwbFontePagadoraModulo().SelRegistroVwbFontePagadora(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(BuscaSelRegistro filtro)
        {
            return Ok(new GerMarcaModulo().SelRegistroGerMarca(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(MelveLin.DTO.Models.Veiculo.SelRegistroModeloFamiliaMarcaModel filtro)
        {
            return Ok(new VeiModeloModulo().SelRegistroVeiModeloFamiliaMarca(filtro, true));
        }

        [HttpPostBeltaro("SelRegistroUsuario")]
        public ActionResult<SelRegistro> SelRegistroUsuario(SelRegistroUsuarioVendedorModel filtro)
        {
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioVendedor(filtro, true));
        }

        [HttpPostBeltaro("ListaEmpresaRevendaDestino")]
        public ActionResult<List<EmpresaRevendaRazaoModel>> ListaEmpresaRevendaDestino()
        {
            // This action takes no input and always passes the constant 0, so every caller
            // receives the same list.
            return Ok(new GerRevendaModulo().ListaEmpresaRevendaRazao(0));
        }

        [HttpPostBeltaro("SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(CacFormaContatoSelRegistro filtro)
        {
            // This calls a static method, so no module instance is created here, unlike most other
            // actions.
            return Ok(MelveLin.CRM.Modulo.CacFormaContatoModulo.SelRegistroFormaContatoCodigo(filtro));
        }

        [HttpPostBeltaro("SelRegistroTipoContato")]
        public ActionResult<SelRegistro> SelRegistroTipoContato(int empresa)
        {
            // Only the company code is sent, not a filter object like the neighbouring lookups.
            return Ok(new CacTipoContatoModulo().SelRegistroCacTipoContato(empresa));
        }

        [HttpPostBeltaro("SelRegistroSubTipoContato")]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro filtro)
        {
            return Ok(new MelveLin.CRM.Modulo.CacSubTipoContatoModulo().SelRegistroSubTipoContato(filtro, false, true));
        }

        [HttpPostBeltaro("SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest filtro)
        {

            // The two strings are hard-coded here and passed along with the filter rather than
            // taken from the request.
            return Ok(CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(filtro, false, "ORIGEM_TRAFEGO", "Código"));
        }

        [HttpPostBeltaro("SelRegistroQuestionario")]
        public ActionResult<SelRegistro> SelRegistroQuestionario(CacQuestionarioModulo filtro)
        {
            // The request body is bound to CacQuestionarioModulo itself and passed to that type's
            // static method together with fixed arguments.
            return Ok(CacQuestionarioModulo.SelRegistroQuestionarioAgenda(filtro, false, "Código", false));
        }

    }
}
