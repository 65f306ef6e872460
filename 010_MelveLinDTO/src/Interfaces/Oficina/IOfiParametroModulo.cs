/*
 * Declares part of a partial interface for workshop parameters: the inbound-invoice parameter set
 * for a company and branch, and a full parameter record by its base identifier.
 */
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public partial interface IOfiParametroModulo
    {
        ObterParametroNotaEntradaModel ObterParametroNotaEntrada(int empresa, int revenda);

        OfiParametroCompletoModel ObterRegistroOfiParametro(OfiParametroBaseModel identificadorRegistro, IDbTransaction transaction = null);
    }
}
