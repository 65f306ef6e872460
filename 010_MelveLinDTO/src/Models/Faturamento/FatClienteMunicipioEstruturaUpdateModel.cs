/*
 * Pairs new municipality values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteMunicipioEstruturaUpdateModel
    {
        public FatClienteMunicipioModel NovosDadosRegistro { get; set; }
        public FatClienteMunicipioBaseModel IdentificadorRegistro { get; set; }
    }
}
