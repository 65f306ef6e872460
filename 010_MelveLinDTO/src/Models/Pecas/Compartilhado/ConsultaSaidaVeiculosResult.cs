namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ConsultaSaidaVeiculosResult
    {
        public decimal PrecoPublico { get; set; }
        public decimal ValOpcionais { get; set; }
        public int Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        public string Chassi { get; set; }
        public string Pacote { get; set; }
        public decimal TotalNota { get; set; }
    }
}
