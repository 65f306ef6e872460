namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCodfiscalOperacaoModel
    {
        public int AliquotaIcms { get; set; }
        public decimal IcmsRetido { get; set; }
        public char IcmsRetidoSubst { get; set; }
        public char Antecipacao { get; set; }
        public char IcmsRetidoRecolher { get; set; }
    }
}
