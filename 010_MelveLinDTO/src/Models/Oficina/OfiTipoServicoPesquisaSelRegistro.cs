/*
 * Search filter over BuscaSelRegistro, scoped by Empresa and Revenda, with four order-kind flags
 * that all default to false when omitted.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoPesquisaSelRegistro : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public bool OsExterna { get; set; } = false;
    public bool OsRevisao { get; set; } = false;
    public bool OsGarantia { get; set; } = false;
    public bool OsInterna { get; set; } = false;
}
