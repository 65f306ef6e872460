/*
 * Infrastructure log categories: general operations 1, token monitoring 2 and events from scripts
 * the system runs 3.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesInfraBasico
    {
        [Description("Operações gerais")]                           Geral = 1,
        [Description("Monitoramento Token MelveLin")]                MonitoramentoTokenMelveLin = 2,
        [Description("Eventos relacionados aos scripts executados pelo MelveLin")] OperacoesScripts = 3
    }
}
