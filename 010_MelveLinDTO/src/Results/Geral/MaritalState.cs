/*
 * Marital states 1 to 4; an unset value of 0 names no member.
 */
namespace MelveLin.DTO.Results.Geral;

public enum MaritalState
{
    Solteiro = 1,
    Casado = 2,
    Divorciado = 3,
    Viuvo = 4
}
