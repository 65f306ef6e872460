using System.ComponentModel;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Bank-control filter of the bill search: the codes of FIN_TITULO.ENVIADO (0 to 6), then the
    /// tests on TIPO_LANCAMENTO.
    /// </summary>
    public enum FiltroTituloControleBancario
    {
        [Description("Para enviar")]
        ParDeEnviar = 0,
        [Description("Enviados")]
        Enviados = 1,
        [Description("Pagamentos")]
        Pagamentos = 2,
        [Description("Recebimentos")]
        Recebimentos = 3,
        [Description("Pagamento comprovado")]
        PagamentoComprovado = 4,
        [Description("Pendente de remessa")]
        PendenteRemessa = 5,
        [Description("Cobrança comprovada")]
        CobrancaComprovado = 6,

        // codes made out: no file shows them; set to the database's values
        [Description("Com tipo de lançamento")]
        ComTipoLancamento = 7,
        [Description("Sem tipo de lançamento")]
        SemTipoLancamento = 8
    }
}
