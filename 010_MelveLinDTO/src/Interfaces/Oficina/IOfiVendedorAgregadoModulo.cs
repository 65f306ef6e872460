/*
 * Declares one lookup of the Agregados salespeople of a service order, keyed by company, branch
 * and contact.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IOfiVendedorAgregadoModulo
    {
        List<Agregados> ObterVendedoresAgregadosOs(
            int empresa, int revenda, long contato);
    }
}
