
/*
 * Immutable positional record that holds four integer keys for use as a filter.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosSolicitacaoFilter(int Empresa, int Revenda, int NroOs, int NroLancamento);
