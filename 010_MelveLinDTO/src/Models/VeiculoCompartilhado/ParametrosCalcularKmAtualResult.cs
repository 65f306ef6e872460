/*
 * Returns the NomeTelaAlterarKm and TextoTituloAlterarKm texts and the AtivarTelaPrimeiraDataVenda
 * switch, which is false unless set.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ParametrosCalcularKmAtualResult
    {
        public string NomeTelaAlterarKm { get; set; }
        public string TextoTituloAlterarKm { get; set; }
        public bool AtivarTelaPrimeiraDataVenda { get; set; }
    }
}
