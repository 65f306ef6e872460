namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Dealer and origin of an inventory count typed with the barcode reader: OrigemContagem 0 is
    /// the stock count (CONTAGEM_n), any other value the boutique count (CONTAGEM_BOUTIQUE_n).
    /// </summary>
    public class PecDigitacaoContagemLeitorOrigemContagemBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OrigemContagem { get; set; }
    }
}
