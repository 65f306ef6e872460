/*
 * Bundles the six result lists of a summary query; none is initialized, so each is null until
 * assigned.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornoConsultaResumoModel
    {
        public List<ResumoGerencialModel> ResumoGerencial { get; set; }
        public List<ResumoFluxoModel> ResumoFluxo { get; set; }
        public List<MotivoNaoVendaModel> MotivoNaoVenda { get; set; }
        public List<CarrosMaisProcuradosModel> CarrosMaisProcurados { get; set; }
        /// <summary>
        /// CarrosMaisVendidos reuses VendaVeiculosModel rows.
        /// </summary>
        public List<VendaVeiculosModel> CarrosMaisVendidos { get; set; }
        public List<PerseguicaoModel> Perseguicao { get; set; }
    }
}
