/*
 * Exposes the HTTP endpoints of the trade-period scheduling screen and the lookups behind its
 * filter fields. Each action creates a new module instance, passes its arguments on unchanged and
 * wraps the result in a 200 response, so no state is kept between calls and no action catches
 * exceptions itself. InicializaTela, Consultar, Agendar and VerificaContatosDia call
 * AgendaPeriodoTrocaModulo. The SelRegistro actions call the module that owns each entity.
 * Imprimir builds a PDF from the same filter type that Consultar takes.
 */
using MelveLin.Controllers;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/ControleAgendamento/AgendaPeriodoTroca")]
    [ApiController]
    public class AgendaPeriodoTrocaController : MelveLinControllerBase<AgendaPeriodoTrocaController>
    {
        /// <summary>
        /// With [ApiController], simple int parameters bind from the query string, not from the
        /// body.
        /// </summary>
        [HttpPost]
        [Route("InicializaTela")]
        public ActionResult<InicializaTelaAgendaPeriodoTrocaModel> InicializaTela(int empresa, int revenda, int usuario)
        {
            return Ok(new AgendaPeriodoTrocaModulo().InicializaTela(empresa, revenda, usuario));
        }

        [HttpPost]
        [Route("Consultar")]
        public ActionResult<Boolean> Consultar(FiltroAgendaPeriodoTrocaModel filtro)
        {
            return Ok(new AgendaPeriodoTrocaModulo().Consultar(filtro));
        }
        
        /// <summary>
        /// The list binds from the request body, while empresa, revenda and usuario come from the
        /// query string, so a client sends both in one POST.
        /// </summary>
        [HttpPost]
        [Route("Agendar")]
        public ActionResult<Boolean> Agendar(List<AgendaPeriodoTrocaModel> listaRegistros,int empresa, int revenda, int usuario)
        {
            return Ok(new AgendaPeriodoTrocaModulo().Agendar(listaRegistros, empresa, revenda, usuario));
        }

        [HttpPost]
        [Route("VerificaContatosDia")]
        public ActionResult<Boolean> VerificaContatosDia(int empresa, int revenda, int usuario)
        {
            return Ok(new AgendaPeriodoTrocaModulo().VerificaContatosDia(empresa, revenda, usuario));
        }

        /// <summary>
        /// The second argument here is false, while the family-group, region and trade-period
        /// lookups pass true; each value goes to its module as written.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroMarca")]
        public ActionResult<SelRegistro> SelRegistroMarca(GerMarcaSelRegistro filtro)
        {
            return Ok(new GerMarcaModulo().SelRegistroMarca(filtro, false));
        }
        
        [HttpPost]
        [Route("SelRegistroGrupoFamilia")]
        public ActionResult<SelRegistro> SelRegistroGrupoFamilia(SelRegistroFamiliaGrupoModel filtro)
        {
            return Ok(new MelveLin.Veiculo.Modulo.VeiGrupoFamiliaModulo().SelRegistroFamiliaGrupo(filtro, true))
        ;
        }

        [HttpPost]
        [Route("SelRegistroRegiao")]
        public ActionResult<SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoVendedorModel filtro)
        {
            return Ok(new FatRegiaoVendedorModulo().SelRegistroRegiao(filtro, true));
        }
        
        /// <summary>
        /// Unlike the other lookups, the bound parameter has the type VeiFamiliaModulo itself and
        /// is handed to the static SelRegistroFamilia.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroFamilia")]
        public ActionResult<SelRegistro> SelRegistroFamilia(MelveLin.Veiculo.Modulo.VeiFamiliaModulo filtro)
        {
            return Ok(MelveLin.Veiculo.Modulo.VeiFamiliaModulo.SelRegistroFamilia(filtro));
        }

        [HttpPost]
        [Route("SelRegistroModelo")]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest filtro)
        {
            return Ok(new MelveLin.Veiculo.Modulo.VeiModeloModulo().SelRegistroModelo(filtro));
        }

        [HttpPost]
        [Route("SelRegistroPeriodoTroca")]
        public ActionResult<SelRegistro> SelRegistroPeriodoTroca(BuscaSelRegistro filtro)
        {
            return Ok(new MelveLin.CRM.Modulos.CacPeriodoTrocaModulo().SelRegistroPeriodoTroca(filtro, true));
        }

        [HttpPost]
        [Route("SelRegistroVendedor")]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorModel filtro)
        {
            return Ok(FatVendedorModulo.SelRegistroVendedor(filtro));
        }
        
        /// <summary>
        /// Returns the FileResponse directly instead of through Ok, so the PDF bytes go out with
        /// its content type and file name. The name is the fixed prefix and an underscore, then the
        /// local time written as a dash, an eight-digit date, a dash and a six-digit time, and then
        /// ".pdf".
        /// </summary>
        [HttpPost]
        [Route("Imprimir")]
        public ActionResult<byte[]> Imprimir(FiltroAgendaPeriodoTrocaModel filtro)
        {
            byte[] arquivo;

            arquivo = new MelveLin.CRM.Modulo.RelatorioAgendaPeriodoTrocaModulo().GeraRelatorio(filtro);
            FileResponse response = new FileResponse(arquivo, $"RelatorioAgendaPeriodoTroca_{DateTime.Now:-yyyyMMdd-HHmmss}.pdf", "application/pdf");

            return response;
        }
    }
}
