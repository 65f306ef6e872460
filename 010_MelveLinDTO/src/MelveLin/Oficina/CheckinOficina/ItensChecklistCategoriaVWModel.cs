/*
 * Checklist results read back for a check-in, grouped by category code.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class ItensChecklistCategoriaVWModel
{
    public int CodigoCategoria { get; set; }
    public List<CodigoItemChecklistApolloVWModel> Itens { get; set; } = new();
}
