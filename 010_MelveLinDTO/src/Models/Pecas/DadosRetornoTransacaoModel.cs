/*
 * Holds the response after a transaction type change. It has a success flag and optional messages,
 * followed by visibility and enablement states for discount, value and percentage editing. It also
 * covers the return-taxes tab, the StatusBotaoModel for the priority menu, and the IPI and order
 * buttons.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosRetornoTransacaoModel
{
    public bool AlteracaoTransacaoSucesso { get; set; }
    public string? Mensagem { get; set; }
    public string? MensagemCancelar { get; set; }
    public bool DescontoIndividualVisible { get; set; }
    public bool EdicaoValorDisabled { get; set; }
    public bool EdicaoPercentualDisabled { get; set; }
    public bool AbaImpostosDaDevolucaoVisible { get; set; }
    public StatusBotaoModel StatusMenuPrioridadeItem { get; set; }
    public bool StatusBotaoAlterarIpi { get; set; }
    public bool StatusBotaoEnvioOuRetornoOrdem { get; set; }
}
