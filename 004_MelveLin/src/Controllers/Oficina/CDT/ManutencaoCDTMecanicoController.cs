/*
 * Exposes a set of POST endpoints for maintaining mechanic CDT entries. Each action forwards its
 * bound arguments to a single module call and wraps the returned value in a 200 OK. Most calls go
 * to the shared ManutencaoCdtMecanicoModulo or OfiServicoModulo fields, and the lookup lists build
 * a fresh module inside the action. No action catches exceptions, so any failure in a module
 * leaves the action unhandled here. Several endpoints accept the same input model, so a client can
 * send one payload to more than one of them.
 */
#region

using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace MelveLin.Controllers.Oficina.CDT
{
    /// <summary>
    /// All action templates sit under this prefix. Because of ApiController, complex-type
    /// parameters bind from the request body and simple ones such as int or string bind from the
    /// query string, even on POST.
    /// </summary>
    [Route("Oficina.CDT/ManutencaoCDTMecanico")]
    [ApiController]
    public class ManutencaoCdtMecanicoController : MelveLinControllerBase<ManutencaoCdtMecanicoController>
    {
        /// <summary>
        /// Holds the same text as the class Route attribute.
        /// </summary>
        private const string rota = "Oficina.CDT/ManutencaoCDTMecanico";
        /// <summary>
        /// ASP.NET Core creates a new controller per request by default, so these module instances
        /// are built for each request and never shared between requests.
        /// </summary>
        private readonly ManutencaoCdtMecanicoModulo manutencaoCdtMecanicoModulo = new();
        private readonly OfiServicoModulo ofiServicoModulo = new();

        /// <summary>
        /// Here empresa and revenda arrive as query values, for example ?empresa=1&amp;revenda=2,
        /// and a new OfiMecanicoModulo is created on every call.
        /// </summary>
        [HttpPostBeltaro("ListaMecanico")]
        public ActionResult<List<OfiMecanicoModel>> ListaMecanico(int empresa, int revenda)
        {
            return Ok(new OfiMecanicoModulo().ListaMecanico(empresa, revenda));
        }
        [HttpPostBeltaro("ListaTipoServico")]        
        public ActionResult<List<ComboTipoServico>> ListaTipoServico(int empresa, int revenda)
        {
            return Ok(new OfiTipoServicoModulo().OfiTipoServicoCombo(empresa, revenda));
        }
        [HttpPostBeltaro("ListaSecao")]
        public ActionResult<List<DadosSecaoModel>> ListaSecao(int empresa, int revenda)
        {
            return Ok(new OfiSecaoModulo().ListaSecao(empresa, revenda));
        }
        /// <summary>
        /// The filter model binds from the body. BloqueiaCamposSegueServicos takes the same model
        /// type.
        /// </summary>
        [HttpPostBeltaro("InicializaTela")]
        public ActionResult<InicializaCdtMecanicoModel> InicializaTela(InicializaManutencaoCdtMecanicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.InicializaTela(pFiltro));                                         
        }
        /// <summary>
        /// MostraSoma at the end of the class takes this same filter type, so one filter object can
        /// drive both the list and its totals.
        /// </summary>
        [HttpPostBeltaro("MostraCdt")]
        public ActionResult<List<ListaCdtPorMecanicoModel>> MostraCdt(FiltroManutencaoCdtMecanicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.MostraCdt(pFiltro));
        }
        /// <summary>
        /// VerificaOs and VerificaTipoServico bind the same VerificaOsCdtMecanico model, but the
        /// second returns only a bool.
        /// </summary>
        [HttpPostBeltaro("VerificaOs")]
        public ActionResult<RetornoServicoCdtMecanico> VerificaOs(VerificaOsCdtMecanico pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.VerificaOs(pFiltro)); 
        }

        [HttpPostBeltaro("VerificaTipoServico")]
        public ActionResult<bool> VerificaTipoServico(VerificaOsCdtMecanico pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.VerificaTipoServico(pFiltro));
        }

        /// <summary>
        /// Unlike the neighbouring endpoints, this one and the next two service calls go through
        /// the ofiServicoModulo field rather than the CDT module.
        /// </summary>
        [HttpPostBeltaro("InicializaCadastraUmServico")]
        public ActionResult<InicializaCadastraUmServicoModel> InicializaCadastraUmServico(int empresa, int revenda)
        {
            return Ok(ofiServicoModulo.InicializaCadastraUmServico(empresa, revenda)); 
        }

        /// <summary>
        /// All three arguments are simple types, so they come from the query string, and the
        /// boolean result is passed through unchanged.
        /// </summary>
        [HttpPostBeltaro("VerificaServico")]
        public ActionResult<bool> VerificaServico(int pEmpresa, string pMaoDeObra, string pModeloServico)
        {
            return Ok(ofiServicoModulo.VerificaServicoCadastrado(pEmpresa, pMaoDeObra, pModeloServico));            
        }

        /// <summary>
        /// The URL uses the template VerificaModeloServico, not the method name, so clients call
        /// that path to reach this action.
        /// </summary>
        [HttpPostBeltaro("VerificaModeloServico")]
        public ActionResult<OfiModeloServicoModel> RetornaModeloServico(ModeloServicoModel pFiltro)
        {            
            return Ok(manutencaoCdtMecanicoModulo.VerificaModeloServico(pFiltro)); 
        }

        [HttpPostBeltaro("CadastraServicoSimplificado")]
        public ActionResult<OfiServicoSimplificadoModel> CadastraServicoSimplificado(OfiServicoSimplificadoModel pFiltro)
        {
            return Ok(ofiServicoModulo.CadastraServicoSimplificado(pFiltro));
        }

        [HttpPostBeltaro("VerificaMaodeobra")]
        public ActionResult<string> VerificaMaodeobra(OfiMaoDeObraBaseModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.VerificaMaodeobra(pFiltro));
        }

        /// <summary>
        /// From here through ListaCodigoTributacao the lookups take only empresa, with no revenda,
        /// unlike the lists at the top of the class.
        /// </summary>
        [HttpPostBeltaro("ListaDetalhamentoEngenharia")]
        public ActionResult<List<OfiDetalhamentoEngenhariaModel>> ListaDetalhamentoEngenharia(int empresa)
        {
            return Ok(new OfiDetalhamentoEngenhariaModulo().ListaDetalhamentoEngenharia(empresa));
        }

        [HttpPostBeltaro("ListaAdicionalServico")]
        public ActionResult<List<OfiAdicionalServicoModel>> ListaAdicionalServico(int empresa)
        {
            return Ok(new OfiAdicionalServicoModulo().ObterListaOfiAdicionalServico(empresa));
        }
        

        [HttpPostBeltaro("ListaCategoriaServico")]
        public ActionResult<List<OfiCategoriaServicoModel>> ListaCategoriaServico(int empresa)
        {
            return Ok(new OfiCategoriaServicoModulo().GetCategoriaServico(empresa)); ;
        }

        [HttpPostBeltaro("ListaCodigoTributacao")]
        public ActionResult<List<RetornaCodigoTributacao>> ListaCodigoTributacao(int empresa)
        {
            return Ok(new GerCodigoTributacaoModulo().GetCodigoTributacao(empresa)); ;
        }
       

        /// <summary>
        /// This overload reuses the name ListaCodigoTributacao. It is told apart by its
        /// ListaSolicitacao template and its complex parameter, which binds from the body.
        /// </summary>
        [HttpPostBeltaro("ListaSolicitacao")]
        public ActionResult<List<SolicitacaoAutoShopModel>> ListaCodigoTributacao(ListaOfiSolicitacao filtro)
        {
            return Ok(new OfiSolicitacaoModulo().ListaOfiSolicitacao(filtro)); ;
        }
        

        /// <summary>
        /// Returns the field-blocking state computed by the module from the
        /// ValidaBloqueiaCamposCdtMecanico input.
        /// </summary>
        [HttpPostBeltaro("BloqueiaCampos")]
        public ActionResult<BloquearCamposCdtPorMecanico> BloqueiaCampos(ValidaBloqueiaCamposCdtMecanico filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.BloqueiaCampos(filtro));
        }
        
        [HttpPostBeltaro("BloqueiaCamposSegueServicos")]
        public ActionResult<BloqueiaCamposSegueServicosCdtMecanico> BloqueiaCamposSegueServicos(InicializaManutencaoCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.BloqueiaCamposSegueServicos(filtro));
        }

        [HttpPostBeltaro("LiberaCampoValor")]
        public ActionResult<bool> LiberaCampoValor(OfiServicoMaoDeObraModeloServicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.LiberaCampoValor(filtro));
        }
        [HttpPostBeltaro("ValidaOpcaoI")]
        public ActionResult<BeltaroDialogConfirmationModel> ValidaOpcaoI(OpcaoICdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaOpcaoI(filtro));
        }

        [HttpPostBeltaro("ValidaOpcaoA")]
        public ActionResult<bool> ValidaOpcaoA(OpcaoACdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaOpcaoA(filtro));
        }
        [HttpPostBeltaro("ValidaOpcaoE")]
        public ActionResult<BeltaroDialogConfirmationModel> ValidaOpcaoE(OpcaoECdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaOpcaoE(filtro));
        }

        [HttpPostBeltaro("ValidaOpcaoF")]
        public ActionResult<bool> ValidaOpcaoF(OpcaoFCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaOpcaoF(filtro));
        }

        [HttpPostBeltaro("ValidaOpcaoL")]
        public ActionResult<FechaServicoAndamentoCdtMecanico> ValidaOpcaoL(OpcaoLCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaOpcaoL(filtro));
        }

        /// <summary>
        /// Returns the module's boolean result as the response body; the action adds no check of
        /// its own.
        /// </summary>
        [HttpPostBeltaro("ExcluiLancamento")]
        public ActionResult<bool> ExcluiLancamento(ExcluirManutencaoCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ExcluiLancamento(filtro));
        }

        [HttpPostBeltaro("ValidaMaodeobra")]
        public ActionResult<RetornoMaoDeObraCdtMecanicoModel> ValidaMaodeobra(BuscaOfiServicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaMaodeobra(pFiltro));
        }

        /// <summary>
        /// ValidaDataInicial and ValidaDataFinal share FiltroDataCdtMecanicoModel but return
        /// different result types.
        /// </summary>
        [HttpPostBeltaro("ValidaDataInicial")]
        public ActionResult<RetornoDataInicialCdtMecanicoModel> ValidaDataInicial(FiltroDataCdtMecanicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaDataInicial(pFiltro));
        }

        [HttpPostBeltaro("ValidaDataFinal")]
        public ActionResult<RetornoDataFinalCdtMecanicoModel> ValidaDataFinal(FiltroDataCdtMecanicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaDataFinal(pFiltro));
        }

        /// <summary>
        /// ValidaGravaLancamento, ValidaServico and GravaLancamento all bind GravaCdtMecanicoModel
        /// and return a dialog confirmation model, so the same payload can be sent to each.
        /// </summary>
        [HttpPostBeltaro("ValidaGravaLancamento")]
        public ActionResult<BeltaroDialogConfirmationModel> ValidaGravaLancamento(GravaCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaGravaLancamento(filtro));
        }

        [HttpPostBeltaro("ValidaServico")]
        public ActionResult<BeltaroDialogConfirmationModel> ValidaServico(GravaCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.ValidaServico(filtro));
        }

        [HttpPostBeltaro("GravaLancamento")]
        public ActionResult<BeltaroDialogConfirmationModel> GravaLancamento(GravaCdtMecanicoModel filtro)
        {
            return Ok(manutencaoCdtMecanicoModulo.GravaLancamento(filtro));
        }

        /// <summary>
        /// Uses the same filter type as MostraCdt.
        /// </summary>
        [HttpPostBeltaro("MostraSoma")]
        public ActionResult<MostraSomaCdtMecanicoModel> MostraSoma(FiltroManutencaoCdtMecanicoModel pFiltro)
        {
            return Ok(manutencaoCdtMecanicoModulo.MostraSoma(pFiltro));
        }
    }
}
