/*
 * Renew integration log categories 0 to 3: vehicle stock, vehicle images, counts of vehicles
 * integrated per run, and token generation.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesIntegracaoRenew
    {
        [Description("Informações relacionadas ao estoque de veículos")] Veihicles = 0,
        [Description("Informações relacionadas as imagens dos veículos")] Assets = 1,
        [Description("Informações de quantos veículos foram integrados por execução")] VeihiclesQtdIntegration = 2,
        [Description("Controle de geração de tokens")] TokenGeneration = 3,
    }
}
