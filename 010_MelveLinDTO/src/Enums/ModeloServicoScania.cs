using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// No explicit values are given, so TRUCK is 0, BUS 1, ENGINE 2 and CAMINHAO_OU_ONIBUS 3.
    /// Reordering the members shifts those numbers.
    /// </summary>
    public enum ModeloServicoScania
    {
        [Description("CAMINHAO")]
        TRUCK,
        [Description("ONIBUS")]
        BUS,
        [Description("MOTOR")]
        ENGINE,
        [Description("CAMINHAO OU ONIBUS")]
        CAMINHAO_OU_ONIBUS
    }
}
