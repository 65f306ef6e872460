/*
 * Wraps one nullable decimal, ValorAjuste, which stays null when no adjustment is given.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ValorAjusteAux
    {
        public decimal? ValorAjuste { get; set; }
    }
}
