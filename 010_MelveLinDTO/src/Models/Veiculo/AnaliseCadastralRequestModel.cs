/*
 * Carries five integer identifiers for a cadastral analysis request; with no validation
 * attributes, an omitted field binds as 0.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AnaliseCadastralRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Usuario { get; set; }
    }
}
