/*
 * Wraps two nullable parts, in the same shape as MntOutrasInfosRequest.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class MntDadosGeraisRequest
    {
        public CarregarManutencao? RetornoManutencao { get; set; }
        public RetornaDataSet? RetornoDataSet { get; set; }
    }
}
