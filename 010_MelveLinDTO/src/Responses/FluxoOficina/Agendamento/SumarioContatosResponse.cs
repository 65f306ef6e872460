/*
 * Eight independent integer totals, each defaulting to 0. The class neither computes nor
 * cross-checks them, so any sum or relation between them is up to whoever fills it.
 */
namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{
    public class SumarioContatosResponse
    {
        public int TotalNaoComparecidos { get; set; }
        public int TotalLembrar { get; set; }
        public int TotalPreAgendado { get; set; }
        public int TotalAtualizarKM { get; set; }
        public int TotalDiario { get; set; }
        public int TotalCampanhas { get; set; }
        public int TotalAguardandoPecas { get; set; }
        public int TotalRetencao { get; set; }
    }
}
