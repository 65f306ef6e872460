/*
 * Carries a department and user pair as two integers, both 0 until set.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class FatVendedorPlrApi
    {
        public int Departamento { get; set; }
        public int Usuario { get; set; }
    }
}
