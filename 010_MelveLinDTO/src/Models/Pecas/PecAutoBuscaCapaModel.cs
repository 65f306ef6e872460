/*
 * Adds a status option list for the main screen to the auto-search settings, and maps the stored
 * StatusAutoBusca onto an entry of that list. The list starts with an empty "vazio" entry, which
 * stands for no status or an unknown status.
 */
using System.Linq;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Veiculo.Atendimento;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Campos visíveis na tela principal
/// </summary>
public class PecAutoBuscaCapaModel : ConfiguracaoAutoBuscaModel
{
    #region Propriedades

    /// <summary>
    /// Holds 16 entries, built anew on each read. The first entry, "vazio" with an empty label,
    /// gives the select control a blank choice.
    /// </summary>
    public List<ListaSelectAux> ListaStatus
    {
        get
        {
            return new List<ListaSelectAux>
            {
                new ListaSelectAux("vazio", ""),
                new ListaSelectAux("novo", "NOVO"),
                new ListaSelectAux("integrado", "INTEGRADO"),
                new ListaSelectAux("em_separacao_de_estoque", "EM SEPARAÇÃO DE ESTOQUE"),
                new ListaSelectAux("nota_fiscal_emitida", "NOTA FISCAL EMITIDA"),
                new ListaSelectAux("pronto_para_entrega", "PRONTO PARA ENTREGA"),
                new ListaSelectAux("saiu_para_entrega", "SAIU PARA ENTREGA"),
                new ListaSelectAux("entregue_finalizado", "ENTREGUE - FINALIZADO"),
                new ListaSelectAux("cancelado", "CANCELADO"),
                new ListaSelectAux("novo_aguardando_boleto", "NOVO - AGUARDANDO BOLETO"),
                new ListaSelectAux("integrado_aguardando_boleto", "INTEGRADO - AGUARDANDO BOLETO"),
                new ListaSelectAux("boleto_compensado", "BOLETO COMPENSADO"),
                new ListaSelectAux("integrado_boleto_compensado", "INTEGRADO - BOLETO COMPENSADO"),
                new ListaSelectAux("boleto_cancelado", "BOLETO CANCELADO"),
                new ListaSelectAux("integrado_boleto_cancelado", "INTEGRADO - BOLETO CANCELADO"),
                new ListaSelectAux("integrado_com_erro", "INTEGRADO - COM ERRO")
            };
        }
    }
    
    /// <summary>
    /// Equivalente do StatusAutoBusca na lista que aparece na tela
    /// </summary>
    public string StatusEquivalente
    {
        get
        {
            // A null or empty status selects the blank entry instead of being compared.
            if (string.IsNullOrEmpty(StatusAutoBusca)) return "vazio";
            // Compares both sides in upper case and returns the list's own spelling. Example:
            // "Novo" returns "novo", while an unlisted value such as "xyz" finds nothing and falls
            // back to "vazio". ListaStatus is rebuilt once per read of this property.
            return ListaStatus.FirstOrDefault(x => x.Valor.ToUpper() == StatusAutoBusca.ToUpper())?.Valor ?? "vazio";
        }
    }


    #endregion
}
