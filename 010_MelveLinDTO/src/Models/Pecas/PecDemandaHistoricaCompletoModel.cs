/*
 * Monthly demand totals of one item, split into counter, workshop and telemarketing, with sales
 * occurrences, keyed by the Original company, Revenda, item, year and month.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDemandaHistoricaCompletoModel
    {
        public int Demandabalcao { get; set; }
        public int Demandaoficina { get; set; }
        public int Demandatelemark { get; set; }
        public int Ocorrenciavendas { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalItemEstoque { get; set; }
        public int OriginalAno { get; set; }
        public int OriginalMes { get; set; }
    }
}
