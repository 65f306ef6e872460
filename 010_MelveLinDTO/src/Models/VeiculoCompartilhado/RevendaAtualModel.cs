namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    /// <summary>
    /// Current dealer settings for financing integration.
    /// </summary>
    public class RevendaAtualModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char UsaIntegracaoFinanItau { get; set; }
        /// <summary>
        /// Int here but long in RevendaIntegracaoFinanItauModel; a long value would overflow on
        /// copy.
        /// </summary>
        public int? CpfCnpjAutorizadoCredline { get; set; }
        public int? RevendaIntegracaoContabil { get; set; }
    }
}
