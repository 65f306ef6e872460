namespace MelveLin.DTO.Models.Peca
{
    public class ItensCodigosItemChecklistCategoriaModel
    {
        public string CATEGORIA { get; set; }
        public string DES_CATEGORIA { get; set; }
    }
}
