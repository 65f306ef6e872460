/*
 * Initial periodic-inclusion data: the lookup rows plus a flag for life-cycle calculation.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IniciaInclusaPeriodicoResult
    {
        public List<RetornoConsultaPeriodicos> RetornoTabela { get; set; }
        public bool CalculaCicloVida { get; set; }
    }
}
