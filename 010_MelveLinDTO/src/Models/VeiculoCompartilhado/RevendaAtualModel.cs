/*
 * Current revenda keys, a financing-integration char flag, an authorised CPF/CNPJ number and an
 * optional accounting-integration revenda.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RevendaAtualModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// The flag is a non-nullable char here but nullable in RevendaIntegracaoFinanItauModel, so
        /// a null from there must be replaced before copying.
        /// </summary>
        public char UsaIntegracaoFinanItau { get; set; }
        public long? CpfCnpjAutorizadoCredline { get; set; }
        public int? RevendaIntegracaoContabil { get; set; }
    }
}
