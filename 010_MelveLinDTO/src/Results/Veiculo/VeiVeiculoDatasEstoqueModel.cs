/*
 * Holds stock dates for a vehicle. Only DtaVenda is nullable, so the other three read
 * DateTime.MinValue when unset.
 */
namespace MelveLin.DTO.Results.Veiculo
{
    /// <summary>
    /// Model utilizada pela procedure Ve_DatasEstoque
    /// </summary>
    public class VeiVeiculoDatasEstoqueModel
    {
        public DateTime? DtaVenda { get; set; }
        public DateTime DtaInicioCorrecao { get; set; }
        public DateTime DtaFatFabrica { get; set; }
        public DateTime DtaEntrada { get; set; }
    }
}
