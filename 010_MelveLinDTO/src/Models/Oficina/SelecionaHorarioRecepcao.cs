/*
 * Holds unvalidated selection input. Empresa and Revenda always hold a value, while
 * HorarioRecepcao and DesHorario may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelecionaHorarioRecepcao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? HorarioRecepcao { get; set; }
        public string? DesHorario { get; set; }
    }
}
