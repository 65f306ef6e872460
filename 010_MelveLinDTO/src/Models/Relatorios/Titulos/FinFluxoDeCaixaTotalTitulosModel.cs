namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTotalTitulosModel
    {
        public string PagarReceber { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
