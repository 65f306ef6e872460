
/*
 * Record with settable properties, so instances can change after creation; Contato is long while
 * the two numbers are int.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosSolicitacaoResult
{
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamentoSolicitacao { get; set; }
}
