/*
 * Pairs a grouping name with a numeric value, one per result row.
 */
namespace MelveLin.DTO.Models.Financeiro
{

    public class RaioXRecebimentoAgrupadoModel
    {
        public string nomeAgrupamento { get; set; }
        public double valor { get; set; }
    }
}
