/*
 * Pairs an item code and a policy code with that item's optional policy price.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiPrecosPoliticaLoteModel
    {
        public int CodigoItem { get; set; }

        public int CodigoPolitica { get; set; }

        public double? PrecoPolitica { get; set; }
    }
}
