/*
 * Holds two optional test-drive hour values, one general and one for Saturday.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class HorarioTestDrive
{
    public int? HorarioTestdrive { get; set; }
    public int? HorarioTestdriveSabado { get; set; }
}
