namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// A fiscal operation code (CFOP, FAT_CODFISCAL_OPERACAO) in a combo.
    /// </summary>
    public class FatCodfiscalOperacaoCombo
    {
        public int CodfiscalOperacao { get; set; }
        public string DesCodfiscalOperacao { get; set; }
    }
}
