/*
 * Key fields of a ScaPecItemSortimento row: two integers plus three item-code strings that read as
 * null until set.
 */
namespace MelveLin.DTO.Generics
{
    public class ScaPecItemSortimentoBaseModel
    {
        public string ItemEstoqueNovoIxrano { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemNovoScania { get; set; }
    }
}
