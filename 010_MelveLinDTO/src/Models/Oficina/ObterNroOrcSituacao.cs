namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Budget (OFI_ORCAMENTO) tied to a workshop visit: its number and state; both null when the
    /// visit has no budget.
    /// </summary>
    public class ObterNroOrcSituacao
    {
        public long? NroOrcamento { get; set; }
        public int? Situacao { get; set; }
    }
}
