/*
 * Adds optional order number, mechanic and date fields to OfiTipoServicoClienteSelRegistro.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoCdtModel : OfiTipoServicoClienteSelRegistro
{
    public int? NroOs { get; set; }
    public int? Mecanico { get; set; }
    public DateTime? DataCdt { get; set; }
}
