/*
 * Update request pairing the new record values with the key that identifies the record to change.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRateioServicoMecanicoEstruturaUpdateModel
{
    public OfiRateioServicoMecanicoModel NovosDadosRegistro { get; set; }
    public OfiRateioServicoMecanicoBaseModel IdentificadorRegistro { get; set; }
}
