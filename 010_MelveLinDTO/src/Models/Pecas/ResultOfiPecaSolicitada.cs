namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// An OFI_PECA_SOLICITADA row summed per item and kit, as ConfiguraRomaneioModulo.BuscaQuantidadesRomaneio
    /// reads it.
    /// </summary>
    public class ResultOfiPecaSolicitada
    {
        public int ItemEstoque { get; set; }
        public int? Kit { get; set; }
        public double Quantidade { get; set; }
    }
}
