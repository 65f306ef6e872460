/*
 * Extends BuscaSelRegistro with the Empresa and Revenda to search within.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina;

public class SelRegistroTipoServicoRequest : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}
