/*
 * Groups checklist item answers under one category, identified by both code and name.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ItensChecklistCategoriaRequest
    {
        public int CodigoCategoria { get; set; }
        public string Categoria { get; set; }
        public List<ItemChecklistCategoriaRequest> Itens { get; set; }
    }
}
