/*
 * Gathers attendance statistics into one result: totals per age key plus lists by weekday, day,
 * media, age band, satisfaction and BestDrive offer.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AtendimentoTotalModel
    {
        /// <summary>
        /// None of these collections is initialized, so each stays null until assigned.
        /// </summary>
        public Dictionary<string, int> TotalDistribuicaoEtaria { get; set; }
        public List<DiaSemanaModel> DiaSemana { get; set; }
        public List<FluxoDiarioModel> FluxoDiario { get; set; }
        public List<MidiaLocalModel> MidiaLocal { get; set; }
        public List<DistribuicaoEtariaModel> DistribuicaoEtaria { get; set; }
        public List<SatisfacaoClienteModel> SatisfacaoCliente { get; set; }
        public List<OferecimentoBestDriveModel> OferecimentoBestDrive { get; set; }
    }
}
