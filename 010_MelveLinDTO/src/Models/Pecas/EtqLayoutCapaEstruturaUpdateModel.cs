/*
 * Pairs new EtqLayoutCapaModel values with the identifier of the record to change.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EtqLayoutCapaEstruturaUpdateModel
    {
        public EtqLayoutCapaModel NovosDadosRegistro { get; set; }
        public EtqLayoutCapaBaseModel IdentificadorRegistro { get; set; }

    }

}
