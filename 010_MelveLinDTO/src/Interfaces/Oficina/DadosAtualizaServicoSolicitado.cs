/*
 * Immutable positional record grouping eight values; only Descricao may be null, all others are
 * required.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosAtualizaServicoSolicitado(
        int Empresa,
        int Revenda,
        int Servico,
        int NroSolicitacao,
        int NroLancamentoSolicitacao,
        long Contato,
        double Quantidade,
        string? Descricao);
