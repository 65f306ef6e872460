/*
 * Defines two enums that share the numbers 1 to 10. Each member is tagged with a
 * DescriptionAttribute text that reflection can read for display.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Numeric status of a bill, as the query of FinTituloModulo.ObterTitulo maps the two-letter
    /// codes of FIN_TITULO.STATUS.
    /// </summary>
    public enum FinStatusTitulo
    {
        /// <summary>
        /// No member is 0, so default(FinStatusTitulo) matches no named status.
        /// </summary>
        [Description("Paga Parcialmente")]
        PP = 1,
        [Description("Paga Totalmente")]
        PT = 2,
        [Description("Devolvida")]
        DE = 3,
        [Description("Cancelada")]
        CA = 4,
        [Description("Baixa por Lucros e Perdas")]
        LP = 5,
        [Description("Cheque Devolvido")]
        CD = 6,
        [Description("Crédito p/ Transferência")]
        CT = 7,
        [Description("Débito p/ Transferência")]
        DT = 8,
        [Description("Prevista")]
        PR = 9,
        /// <summary>
        /// EM closes the range at 10.
        /// </summary>
        [Description("Emitida/Pendente")]
        EM = 10
    }

    /// <summary>
    /// Situation filter of the bill search, in the numbering of FinStatusTitulo.
    /// </summary>
    public enum FiltroTituloSituacao
    {
        /// <summary>
        /// Each member takes its value from FinStatusTitulo, so a cast converts directly:
        /// (FiltroTituloSituacao)FinStatusTitulo.CA is Cancelada, both 4.
        /// </summary>
        [Description("Paga Parcialmente")]
        PagaParcialmente = FinStatusTitulo.PP,
        [Description("Paga Totalmente")]
        PagaTotalmente = FinStatusTitulo.PT,
        [Description("Devolvida")]
        Devolvida = FinStatusTitulo.DE,
        [Description("Cancelada")]
        Cancelada = FinStatusTitulo.CA,
        [Description("Baixa por Lucros e Perdas")]
        BaixaLucrosPerdas = FinStatusTitulo.LP,
        [Description("Cheque Devolvido")]
        ChequeDevolvido = FinStatusTitulo.CD,
        [Description("Crédito p/ Transferência")]
        CreditoTransferencia = FinStatusTitulo.CT,
        [Description("Débito p/ Transferência")]
        DebitoTransferencia = FinStatusTitulo.DT,
        [Description("Prevista")]
        Prevista = FinStatusTitulo.PR,
        /// <summary>
        /// The Description texts repeat those of FinStatusTitulo rather than referencing them, so
        /// editing one enum's text leaves the other unchanged.
        /// </summary>
        [Description("Emitida/Pendente")]
        EmitidaPendente = FinStatusTitulo.EM
    }
}
