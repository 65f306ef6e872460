namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A PEC_ROMANEIO row summed per item, OS line and direction, as ConfiguraRomaneioModulo.BuscaQuantidadesRomaneio
    /// reads it ('D' the returns, others the issues).
    /// </summary>
    public class ResultPecRomaneio
    {
        public int ItemEstoque { get; set; }
        public int? NroLancamento { get; set; }
        public char Direcao { get; set; }
        public double Quantidade { get; set; }
    }
}
