/*
 * Carries two integer codes, FonteFornecedor and Fornecedor, and either one may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ComboBoxFonteFornecedoraAlteradaRequest
    {
        public int? FonteFornecedor { get; set; }
        public int? Fornecedor { get; set; }
    }
}
