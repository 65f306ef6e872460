/*
 * Carries a checklist photo's integer id, its stored path and an optional observation text.
 */
namespace MelveLin.DTO.Responses.Oficina;


public class EvidenciaChecklistMecanicoResponse
{
    public int IdFoto { get; set; }
    public string CaminhoFoto { get; set; } = default!;
    public string? Observacao { get; set; } = default!;
}
