/*
 * Company and dealer parameters that say whether negotiation is allowed for internal, external,
 * warranty and revision work, plus two optional budget checks.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class OfiParametroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char PermiteNegociarInterno { get; set; }
        public char PermiteNegociarExterno { get; set; }
        public char PermiteNegociarGarantia { get; set; }
        public char PermiteNegociarRevisao { get; set; }
        public char? BloquearSemOrcamento { get; set; }
        public char? VerificarCreditoComOrcamento { get; set; }
    }
}
