/*
 * Returns a single Fornecedor code, which may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ComboBoxFonteFornecedoraAlteradaResult
    {
        public int? Fornecedor { get; set; }
    }
}
