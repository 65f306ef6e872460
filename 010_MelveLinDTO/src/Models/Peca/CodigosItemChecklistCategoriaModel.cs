namespace MelveLin.DTO.Models.Peca
{
    public class CodigosItemChecklistCategoriaModel
    {
        public List<string> Itens { get; set; }
        public string Categoria { get; set; }
    }
}
