namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// An OFI_PECA_OS row summed per item, line, line type and kit, as ConfiguraRomaneioModulo.BuscaQuantidadesRomaneio
    /// reads it.
    /// </summary>
    public class ResultOfiPecaOS
    {
        public int ItemEstoque { get; set; }
        public int? NroLancamento { get; set; }
        public int TipoLancamento { get; set; }
        public double Quantidade { get; set; }
        public int? Kit { get; set; }
    }
}
