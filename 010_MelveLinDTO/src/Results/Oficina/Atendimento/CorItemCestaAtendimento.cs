/*
 * States of an attendance basket item, 1 to 5, each with a Portuguese Description label; a default
 * value of 0 matches no member.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento;

using System.ComponentModel;

public enum CorItemCestaAtendimento
{
    [Description("Pendente")]
    Pendente = 1,

    [Description("Entregue")]
    Entregue = 2,

    [Description("Enviado")]
    Enviado = 3,

    [Description("Atendido Parcialmente")]
    AtendidoParcialmente = 4,

    [Description("Recusado")]
    Recusado = 5
}
