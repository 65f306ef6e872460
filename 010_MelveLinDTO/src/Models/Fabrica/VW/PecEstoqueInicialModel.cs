namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Totais do estoque inicial do item no mês (PEC_ESTOQUEINICIAL), com o ICMS retido.
    /// </summary>
    public class PecEstoqueInicialModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public short Ano { get; set; }
        public short Mes { get; set; }
        public double QtdContabil { get; set; }
        public decimal ValEstoque { get; set; }
        public decimal ValIcmsRetido { get; set; }
        public decimal BaseIcmsRetido { get; set; }
    }
}
