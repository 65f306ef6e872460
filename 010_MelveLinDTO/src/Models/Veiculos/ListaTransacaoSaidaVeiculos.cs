namespace MelveLin.DTO.Models.Veiculos
{
    public class ListaTransacaoSaidaVeiculos
    {
        public string SubtipoTransacao { get; set; }
        public char? SomaIcmsRetido { get; set; }
        public int IcmsRetido { get; set; }
        public char ImpIcmsretEspacoFisco { get; set; }
        public string TipoTransacao { get; set; }
        public string Valorizacao { get; set; }
        public int PctMargemLucroCfop { get; set; }
        public int CodfiscalOperacao { get; set; }
        public int AliquotaIcms { get; set; }
        public string Referencia { get; set; }
        public string Tipo { get; set; }
    }
}
