/*
 * Three-part key for a fator garantia row: CodFatorGarantia, Empresa and Revenda.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaFatorGarantiaBaseModel
    {
        public int CodFatorGarantia { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
