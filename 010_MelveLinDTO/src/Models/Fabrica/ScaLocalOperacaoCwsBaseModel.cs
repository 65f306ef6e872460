/*
 * Holds the key of an operation-location record: company, dealer and location id.
 */
namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaLocalOperacaoCwsBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdLocalOperacao { get; set; }
    }
}
