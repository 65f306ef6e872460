/*
 * Pairs a supplier code with the supplier's name for display.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class PecItemFornecedorModel {
        public int Fornecedor { get; set; }

        public string NomeFornecedor { get; set; }
    }
}
