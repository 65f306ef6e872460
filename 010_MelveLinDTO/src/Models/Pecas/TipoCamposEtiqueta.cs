/*
 * Label field kinds 1 to 4, with 0, Indefinido, marking a field with no kind set.
 */
namespace MelveLin.DTO.Models.Pecas;
public enum TipoCamposEtiqueta
{
    Indefinido          = 0,
    TextoFixo           = 1,
    TextoCadastro       = 2,
    NumeroCadastro      = 3,
    CodigoBarras        = 4
}
