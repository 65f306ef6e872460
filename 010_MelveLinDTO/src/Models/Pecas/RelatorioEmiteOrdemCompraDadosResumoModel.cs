namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraDadosResumoModel
    {
        public decimal QtdeSugerida { get; set; }
        public int QtdeItens { get; set; }
        public decimal QtdeInformada { get; set; }
        public decimal PrecoRepos { get; set; }
        public string ClassABC { get; set; }
        public string Giro { get; set; }
        public string Entrega { get; set; }
        public string Reserva { get; set; }
    }
}
