/*
 * A single process status, 1, with no member for zero, the default value.
 */
namespace MelveLin.DTO.Models.Parcerias;

public enum OperacaoProcStatusMovisisModel
{
    NOTA_FISCAL_EMITIDA = 1
}
