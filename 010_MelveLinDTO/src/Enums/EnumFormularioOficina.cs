using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// Option list of workshop form layouts. Values are explicit from 0 to 26 with no gaps, so a
    /// stored number maps to one layout; keep existing numbers when adding one and append new
    /// entries with the next free value. The Description text is the label shown to users, and
    /// names such as FormularoSelrozo stand as spelled.
    /// </summary>
    public enum EnumFormularioOficina
    {
        [Description("Formulário Padrão Selrozo")]
        FormularoSelrozo = 0,

        [Description("Formulário Padrão Lorneren Auto.")]
        FormularioLornerenAuto = 1,

        [Description("Formulário Modelo 1")]
        FormularioModeloUm = 2,

        [Description("Formulário Modelo 2")]
        FormularioModeloDois = 3,

        [Description("Formulário Modelo 3 - Paf-ECF")]
        FormularioPafEcf = 4,

        [Description("Formulário Padrão RENNOTIA Automóveis")]
        FormularioRennotia = 5,

        [Description("Formulário Padrão Lorneren Motos")]
        FormularioLornerenMotos = 6,

        [Description("Formulário Padrão - (FORD)")]
        FormularioFord = 7,

        [Description("Formulário Padrão DRARORO")]
        FormularioDraroro = 8,

        [Description("Formulário Padrão Harley-Davison")]
        FormularioHarleyDavison = 9,

        [Description("Formulário Padrão VW")]
        FormularioVw = 10,

        [Description("Formulário Padrão VW Modelo 2")]
        FormularioVwModeloDois = 11,

        [Description("Formulário Padrão VW Modelo 3")]
        FormularioVwModeloTres = 12,

        [Description("Formulário Padrão Renault")]
        FormularioRenault = 13,

        [Description("Formulário Padrão Drabetix")]
        FormularioDrabetix = 14,

        [Description("Formulário Padrão Citroen")]
        FormularioCitroen = 15,

        [Description("Formulário Padrão Zentemex")]
        FormularioZentemex = 16,

        [Description("Formulário Padrão Hyundai Caoa")]
        FormularioHyundaiCaoa = 17,

        [Description("Formulário Padrão Tordavik")]
        FormularioTordavik = 18,

        [Description("Formulário Modelo 4")]
        FormularioModeloQuatro = 19,

        [Description("Formulário Modelo 5")]
        FormularioModeloCinco = 20,

        [Description("Formulário Padrão Hyundai")]
        FormularioHyundai = 21,

        [Description("Formulário Padrão Lanreria")]
        FormularioLanreria = 22,

        [Description("Formulário Padrão Scania")]
        FormularioScania = 23,

        [Description("Formulário Padrão Lorneren Roa")]
        FormularioLornerenRoa = 24,

        [Description("Formulário Padrão Braritia")]
        FormularioBraritia = 25,

        [Description("Formulário Padrão Hyundai 2")]
        FormularioHyundaiDois = 26,
    }
}
