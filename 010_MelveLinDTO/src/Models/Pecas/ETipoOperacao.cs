/*
 * Operation kind, 1 for block and 2 for unblock; no member has zero.
 */
namespace MelveLin.DTO.Models.Pecas;

public enum ETipoOperacao
{
    Bloqueio = 1,
    Desbloqueio = 2
}
