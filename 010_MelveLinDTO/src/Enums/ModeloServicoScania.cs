using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// No explicit values are given, so TRUCK is 0, BUS 1 and ENGINE 2. Reordering the members
    /// shifts those numbers.
    /// </summary>
    public enum ModeloServicoScania
    {
        [Description("CAMINHAO")]
        TRUCK,
        [Description("ONIBUS")]
        BUS,
        [Description("MOTOR")]
        ENGINE
    }
}
