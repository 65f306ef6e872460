/*
 * Pairs a condition code with a day count and an optional PerAmortiza value.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FatCondicaoDiasModel
    {
        public int Condicao { get; set; }
        public int QuantidadeDias { get; set; }
        public double? PerAmortiza { get; set; }
    }
}
