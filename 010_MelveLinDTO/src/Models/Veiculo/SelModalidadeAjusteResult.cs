/*
 * Returns the chosen negotiation modalidade, possibly null, with its PermiteAlterarValor flag.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelModalidadeAjusteResult
    {
        public VeiModalidadeNegociacaoModel? Modalidade { get; set; }
        public bool PermiteAlterarValor { get; set; }
    }
}
