using MelveLin.Application.Gerencial;
using MelveLin.Geral;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Gerencial
{
    /// <summary>
    /// Classe responsável pelas ações de consulta e manipulação da tabela de Posição de Vendas.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public partial class GerPosicaoVendasRelatorioController : ControllerBase
    {
        /// <summary>
        /// Nested under the same prefix as GerPosicaoVendasController, so report routes start with
        /// Gerencial/GerPosicaoVendas/Relatorio and must not collide with that controller's action
        /// segments.
        /// </summary>
        private const string rota = "Gerencial/GerPosicaoVendas/Relatorio";
        /// <summary>
        /// The category lookup uses the workshop module but is exposed here so the report filter
        /// can fill its select from one route prefix.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiCategoriaServicoModulo categoriaServico = new MelveLin.Oficina.Modulo.OfiCategoriaServicoModulo();
        /// <summary>
        /// Business days come from the calendar component rather than the report module, so
        /// dealership opening days are counted the same way as elsewhere in GerCalendario.
        /// </summary>
        private readonly GerCalendario calendario = new GerCalendario();

        /// <summary>
        /// Obter a lista de dados para preencher o select de apoio de categoria do filtro
        /// </summary>
        /// <param name="request">Informa os dados para consulta</param>
        [HttpPost]
        [Route("ObterCategoriaServico")]
        [ProducesResponseType(typeof(DTO.Models.Oficina.GerPosicaoVendasCategoriaServicoModel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Oficina.GerPosicaoVendasCategoriaServicoModel> ObterCategoriaServico(Utils.Model.SQLPaginacaoRequest<Utils.Model.SQLPaginacaoFiltroModel, DTO.Models.Gerencial.GerPosicaoVendasDadosEmpresaModel> request)
        {
            try
            {
                // The request mixes the generic paging filter with the company data of the sales
                // position, so the category list is paged per company.
                return Ok(categoriaServico.ObterListaPaginadaCategoriaServico(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obter a quantidade de dias uteis do mês informado montando as semanas corretas considerando apenas os dias que o concessionario esta aberto
        /// </summary>
        [HttpPost]
        [Route("ObterDiasUtil")]
        [ProducesResponseType(typeof(DTO.Models.Geral.TotalDiaUteis), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Geral.TotalDiaUteis> ObtemDiasUteisPeriodoInformado(DTO.Models.Gerencial.GerPosicaoVendasDataUtil dados)
        {
            try
            {
                // Per the summary, weeks are built only from the days the dealership is open, so
                // the total can be lower than the count of weekdays in the month.
                return Ok(calendario.ObterDiaUtilPeriodo(dados));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
