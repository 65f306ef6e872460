namespace MelveLin.DTO.Models.Pecas
{
    public class ConsultaOrdensCompraResponse
    {
        public string ItemEstoque { get; set; }
        public string Mes01 { get; set; }
        public string Mes02 { get; set; }
        public string Mes03 { get; set; }
        public string Mes04 { get; set; }
        public string Mes05 { get; set; }
        public string Mes06 { get; set; }
    }
}
