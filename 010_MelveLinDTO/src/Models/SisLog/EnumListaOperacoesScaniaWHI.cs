/*
 * Scania WHI log operations, numbered 1 to 3 with Description labels: query, ping and write.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesScaniaWHI
    {
        [Description("Consulta WHI")]
        ConsultaWHI = 1,

        [Description("Pingar WHI")]
        PingarWHI,

        [Description("Gravar WHI")]
        GravarWHI
    }
}
