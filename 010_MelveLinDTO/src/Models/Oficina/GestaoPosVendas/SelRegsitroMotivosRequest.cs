/*
 * Adds Empresa and Revenda to whatever BuscaSelRegistro already defines.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class SelRegsitroMotivosRequest : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}
