/*
 * Groups submitted checklist item results under one category; Itens starts as an empty list.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class CodigoItemChecklistCategoriaModel
{
    public int CodigoCategoria { get; set; }
    public string? Categoria { get; set; }
    public List<CodigoItemChecklistApolloModel> Itens { get; set; } = new List<CodigoItemChecklistApolloModel>();
}
