using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// Lists proposal states with gapped numbers 0, 1, 2, 5, 7, 8 and 9. Cancelado at 8 and
    /// Encerrado at 9 match the numbers the order state list uses.
    /// </summary>
    public enum SituacaoVeiPropostaEnum
    {
        [Description("Aberta")]
        Aberta = 0,
        [Description("Pendente")]
        Pendente = 1,
        [Description("Aprovada(Ger)")]
        Aprovada_Ger = 2,
        [Description("Aprovada(Fin)")]
        Aprovada_Fin = 5,
        [Description("NF Emitida")]
        NF_Emitida = 7,
        [Description("Cancelado")]
        Cancelado = 8,
        [Description("Encerrado")]
        Encerrado = 9
    }
}
