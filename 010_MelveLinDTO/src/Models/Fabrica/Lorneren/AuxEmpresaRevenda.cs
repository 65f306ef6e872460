using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// Company and dealership pair shared as a base by several Lorneren models.
    /// </summary>
    public class AuxEmpresaRevenda
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
    }
}
