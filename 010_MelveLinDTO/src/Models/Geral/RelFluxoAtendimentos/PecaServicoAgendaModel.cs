namespace MelveLin.DTO.Models.Geral.RelFluxoAtendimentos
{
    public class PecaServicoAgendaModel
    {
        public string Tipo { get; set; }
        public string Disponivel { get; set; }
        public decimal? ValTotal { get; set; }
    }
}
