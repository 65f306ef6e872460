/*
 * Declares one lookup that returns a full Toy parameter record from its base identifier,
 * optionally inside a caller's transaction.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Interfaces.Fabrica.Selrozo
{
    public interface IToyParametroModulo
    {
        ToyParametroCompletoModel ObterRegistroToyParametro(ToyParametroBaseModel identificadorRegistro, IDbTransaction transaction = null);
    }
}
