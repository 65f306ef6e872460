/*
 * Describes one romaneio entry with a char Direcao and a decimal item weight. PesoEmbalagem is a
 * nullable double stored next to QtdEmbalagem.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class PesquisaRomaneioModel
    {
        public long Romaneio { get; set; }
        public double Quantidade { get; set; }
        public char Direcao { get; set; }
        public decimal PesoItem { get; set; }
        public double? PesoEmbalagem { get; set; }
        public double QtdEmbalagem { get; set; }
    }
}
