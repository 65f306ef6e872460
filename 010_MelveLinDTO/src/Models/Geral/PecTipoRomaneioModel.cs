namespace MelveLin.DTO.Models.Geral
{
    public class PecTipoRomaneioModel
    {
        public bool RomaneioDevolucao { get; set; }
        public List<PecItensQuantidadeRomaneioModel> ItensRomaneio { get; set; }
        public List<string> ItensComComprometimentoPendente { get; set; }
        public bool RomaneioAutomatico { get; set; }
        public string Observacao { get; set; }
        public char WMS { get; set; }
        public string RomaneioExpedicao { get; set; }
        public bool ImprimirRomaneioPDF { get; set; }
        public string ValidaDoca { get; set; }
        public int Estrategia { get; set; }
        public DateTime DtaEntregaPedidoWms { get; set; }
        public string Transportadora { get; set; }
    }
}
