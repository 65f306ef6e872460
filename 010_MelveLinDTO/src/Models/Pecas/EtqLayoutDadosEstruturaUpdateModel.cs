/*
 * Pairs new EtqLayoutDadosModel values with the identifier of the record to change.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EtqLayoutDadosEstruturaUpdateModel
    {
        public EtqLayoutDadosModel NovosDadosRegistro { get; set; }
        public EtqLayoutDadosBaseModel IdentificadorRegistro { get; set; }

    }

}
