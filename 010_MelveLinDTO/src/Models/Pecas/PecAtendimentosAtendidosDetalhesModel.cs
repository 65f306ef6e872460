/*
 * Extends the served-order model with its item list, two fixed status option lists for a select
 * control, and profitability totals. Each list getter builds a new list on every read, so changes
 * made to a returned list are not kept.
 */
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Veiculo.Atendimento;

namespace MelveLin.DTO.Models.Pecas;

public class PecAtendimentosAtendidosDetalhesModel : PecAtendimentosAtendidosModel
{
    #region Propriedades

    /// <summary>
    /// Null by default rather than an empty list, so callers must check for null before iterating
    /// the items.
    /// </summary>
    public List<PecAtendimentosAtendidosDetalhesItens>? ItensDoAtendimento { get; set; } = null;
    #endregion

    #region Propriedades Publicas

    /// <summary>
    /// Holds 15 value/label pairs: values are lowercase with underscores and labels are uppercase.
    /// Unlike ListaStatus in PecAutoBuscaCapaModel, there is no blank "vazio" first entry.
    /// </summary>
    public List<ListaSelectAux> ListaStatusAutoBusca
    {
        get
        {
            return new List<ListaSelectAux>
            {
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
    /// Holds three entries whose values and labels match the delivery entries of
    /// ListaStatusAutoBusca: "pronto_para_entrega", "saiu_para_entrega" and "entregue_finalizado".
    /// </summary>
    public List<ListaSelectAux> ListaStatusAutoBuscaNovo
    {
        get
        {
            return new List<ListaSelectAux>
            {
                new ListaSelectAux("pronto_para_entrega", "PRONTO PARA ENTREGA"),
                new ListaSelectAux("saiu_para_entrega", "SAIU PARA ENTREGA"),
                new ListaSelectAux("entregue_finalizado", "ENTREGUE - FINALIZADO")
            };
        }
    }

    /// <summary>
    /// Plain settable values that start at 0; nothing in this class computes them.
    /// </summary>
    public double Rentabilidade { get; set; } = 0;
    public double RentabilidadePercentual { get; set; } = 0;
    public double Total { get; set; } = 0;

    #endregion
}
