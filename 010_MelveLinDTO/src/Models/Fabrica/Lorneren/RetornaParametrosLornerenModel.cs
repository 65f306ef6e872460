using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// Lorneren integration switch per company and dealership; defaults to 'N' until set.
    /// </summary>
    public class RetornaParametrosLornerenModel : AuxEmpresaRevenda
    {
        public char? UtilizaIntegracao { get; set; } = 'N';
    }
}
