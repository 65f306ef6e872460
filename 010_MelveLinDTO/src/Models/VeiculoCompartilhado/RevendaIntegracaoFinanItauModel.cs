/*
 * Holds the same three integration settings as RevendaAtualModel, without the keys and with the
 * flag nullable, so an unset flag stays null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RevendaIntegracaoFinanItauModel
    {
		public char? UsaIntegracaoFinanItau { get; set; }
        public long? CpfCnpjAutorizadoCredline { get; set; }
        public int? RevendaIntegracaoContabil { get; set; }
    }
}
