namespace MelveLin.DTO.Models.Geral
{
    public class BuscaQuantidadesRomaneioRequest
    {
        public string ItemEstoque { get; set; }
        public string Kit { get; set; }
        public decimal QuantidadeSolicitada { get; set; }
        public double QuantidadeRomaneio { get; set; }
        public double Quantidade { get; set; }
    }
}
