/*
 * Gender codes starting at 1, so a default value of 0 matches no member.
 */
namespace MelveLin.DTO.Results.Geral;

public enum Genero
{
    Masculino = 1,
    Feminino = 2
}
