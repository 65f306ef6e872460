/*
 * Scania Digital Dealer log operations, implicitly numbered 1 to 4, covering both transfer
 * directions plus detail and DMS integration.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesScaniaDD
    {
        [Description("Digital Dealer para DMS")]
        DDParaDMS = 1,

        [Description("DMS para Digital Dealer")]
        DMSParaDD,

        [Description("Detalhamento Digital Dealer")]
        DetalhamentoDD,

        [Description("Integração com DMS")]
        IntegracaoDMS,
    }
}
