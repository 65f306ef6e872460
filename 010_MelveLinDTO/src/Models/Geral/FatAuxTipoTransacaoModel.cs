/*
 * Holds an optional percentage and a nullable char flag. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatAuxTipoTransacaoModel
    {
        public double? PercentualAcrescimoCustoMedio { get; set; }
        public char? UsaPercentualAcrescDescTran { get; set; }
    }
}
