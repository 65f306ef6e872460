/*
 * Drabetix Service Book log operations, implicitly numbered 1 to 4, each with a Description label.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesSBDrabetix
    {
        [Description("Operações gerais")]
        Geral = 1,

        [Description("Envio de novo Status")]
        SendStatus,

        [Description("Consulta Agenda dispoível")]
        ConsultaAgenda,

        [Description("Agendamento")]
        Agendamento
    }
}
