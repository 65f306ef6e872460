/*
 * Adds an optional one-char IsentarIss flag to the identifying municipality fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteMunicipioModel : FatClienteMunicipioBaseModel
    {
        public char? IsentarIss { get; set; }
    }
}
