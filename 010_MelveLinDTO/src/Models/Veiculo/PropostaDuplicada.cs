namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Another open proposal of the same client and original contact, issued the same day, with
    /// the vehicle value of its negotiation.
    /// </summary>
    public class PropostaDuplicada
    {
        public long Proposta { get; set; }
        public double ValorVeiculo { get; set; }
    }
}
