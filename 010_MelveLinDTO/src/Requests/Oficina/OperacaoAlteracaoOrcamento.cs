namespace MelveLin.DTO.Requests.Oficina;

/// <summary>
/// Explicit values from 0; a default field means AlterarCliente.
/// </summary>
public enum OperacaoAlteracaoOrcamento
{
    AlterarCliente = 0,
    AlterarVeiculo = 1,
    AlterarPecas = 2,
    AlterarServicos = 3,
    AlterarKits = 4,
    AlterarDesconto = 5,
    AbrirOrdemServico = 6,
    Cancelar = 7,
    AlterarCesta = 8,
    AlterarSolicitacoes = 9,
    // codes made out: no file shows them; set to the database's values
    CriarNovoOrcamento = 10,
    AlterarOrcamentoAtual = 11,
    CriarRevisaoOrcamento = 12,
    ReabrirOrcamento = 13,
    AlterarOrcamentoAtual_AlteraVersaoDefPeca = 14,
    AlterarOrcamento_ArquivoFora = 15,
    ApagarOrcamentoAtual = 16,
    ReverOrdemServico = 17,
    AbrirOrcamentoAprovado = 18,
    // codes made out: no file shows them; set to the database's values
    AssociarPeca = 19,
    ExcluirPeca = 20,
}
