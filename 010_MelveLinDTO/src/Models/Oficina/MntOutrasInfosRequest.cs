/*
 * Holds the same two nullable parts as MntDadosGeraisRequest, kept as a separate type.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class MntOutrasInfosRequest
    {
        public CarregarManutencao? RetornoManutencao { get; set; }
        public RetornaDataSet? RetornoDataSet { get; set; }
    }
}
