/*
 * Groups ItensCodigosItemChecklistCategoriaModel entries under one Categoria. Itens starts out as
 * an empty list.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class CodigosItemChecklistCategoriaModel
    {
        public List<ItensCodigosItemChecklistCategoriaModel> Itens { get; set; } = new List<ItensCodigosItemChecklistCategoriaModel>();
        public string Categoria { get; set; }
    }
}
