/*
 * Extends BuscaSelRegistro with Empresa, Revenda and an optional Revendas string.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoClienteSelRegistro : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public string? Revendas { get; set; }
}
