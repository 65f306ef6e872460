using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Lorneren log categories, 1 to 5. Divergencias logs problems found in received data.
    /// </summary>
    public enum EnumListaOperacoesLorneren
    {
        [Description("Consulta")]               Consulta = 1,
        [Description("Envio de requisição")]    Envios = 2,
        [Description("Envio de ajuste")]        Alteracoes = 3,
        [Description("Solicitação de exclusão")] Exclusao = 4,
        [Description("Problemas nos dados recebidos")] Divergencias = 5
    }
}
