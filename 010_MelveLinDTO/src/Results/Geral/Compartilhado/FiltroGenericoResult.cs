/*
 * Holds a numbered filter option. The constructor sets Index and Descricao together, and both can
 * still be set afterward.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado;

public class FiltroGenericoResult
{
    public FiltroGenericoResult(int Index, string Descricao)
    {
        this.Index = Index;
        this.Descricao = Descricao;
    }

    public int Index { get; set; }
    public string Descricao { get; set; }
}
