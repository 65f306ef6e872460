/*
 * Holds one day label for the last week and one for the current week.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VendaDiaria
    {
        public string DiaUltimaSemana {  get; set; }
        public string DiaSemanaAtual {  get; set; }
    }
}
