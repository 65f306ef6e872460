/*
 * Bank control states for the titles report, with implicit values 0 to 6 in declaration order, so
 * inserting a member shifts every later number.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosControleBancarioEnum
    {
        [Description("Remessa Gravada")]    RemessaGravada,
        [Description("Baixado")]            Baixado,
        [Description("Agendado")]           Agendado,
        [Description("Rejeitado")]          Rejeitado,
        [Description("DDA")]                DDA,
        [Description("Não Enviado")]        NaoEnviado,
        [Description("Carteira")]           Carteira
    }
}
