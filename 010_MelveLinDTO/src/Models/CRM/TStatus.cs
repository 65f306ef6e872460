/*
 * Five status values numbered 0 to 4 in declaration order, starting with Livre. EnumStatus starts
 * with ChamadaAtiva, so casting a number between the two enums changes its meaning.
 */
namespace MelveLin.DTO.Models.CRM
{
    public enum TStatus
    {
        Livre,
        Bloqueado,
        ChamadaAtiva,
        Chamando,
        IntegracaoInativa
    }
}
