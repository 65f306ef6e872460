/*
 * Break options 0 to 4; SemQuebra (4) is the no-break choice.
 */
namespace MelveLin.DTO.Models.Veiculo;

public enum QuebraOpcoes
{
    Departamento = 0,
    Caixa = 1,
    Financeira = 2,
    Vendedor = 3,
    SemQuebra = 4
}
