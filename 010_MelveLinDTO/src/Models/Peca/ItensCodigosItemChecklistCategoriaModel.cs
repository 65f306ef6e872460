/*
 * Describes one item row. CATEGORIA and DES_CATEGORIA repeat the category on every row next to the
 * item code, description, Observacao and Tipo.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class ItensCodigosItemChecklistCategoriaModel
    {
        public string CATEGORIA { get; set; }
        public string DES_CATEGORIA { get; set; }
        public int CodigoItemChecklist { get; set; }
        public string DescricaoItem { get; set; }
        public string Observacao { get; set; }
        public string Tipo { get; set; }
    }
}
