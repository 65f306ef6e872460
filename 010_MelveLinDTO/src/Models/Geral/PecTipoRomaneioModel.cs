/*
 * Options and items for generating a romaneio: item lines, items with pending commitment, return
 * and automatic flags, observation, a WMS char, an optional expedition romaneio, a PDF flag,
 * ValidaDoca, Estrategia, an optional delivery date and carrier. Both lists are null until
 * assigned.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecTipoRomaneioModel
    {
        public bool RomaneioDevolucao { get; set; }
        public List<PecItensQuantidadeRomaneioModel> ItensRomaneio { get; set; }
        public List<MelveLin.DTO.Models.Atendimentos.ProvidenciaItemAtendimentoModel> ItensComComprometimentoPendente { get; set; }
        public bool RomaneioAutomatico { get; set; }
        public string Observacao { get; set; }
        public char WMS { get; set; }
        public long? RomaneioExpedicao { get; set; }
        public bool ImprimirRomaneioPDF { get; set; }
        public string ValidaDoca { get; set; }
        public int Estrategia { get; set; }
        public DateTime? DtaEntregaPedidoWms { get; set; }
        public long? Transportadora { get; set; }
    }
}
