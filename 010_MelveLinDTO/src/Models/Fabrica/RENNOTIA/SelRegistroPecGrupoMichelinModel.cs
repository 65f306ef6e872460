/*
 * Adds Empresa, Revenda and a MultiplaEscolha flag to the members inherited from BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class SelRegistroPecGrupoMichelinModel : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public bool MultiplaEscolha { get; set; }
}
