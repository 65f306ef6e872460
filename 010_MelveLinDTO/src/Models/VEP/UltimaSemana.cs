/*
 * Wraps one last-week day string, used as a list element in ListaVendasDiariaLucroBruto.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class UltimaSemana
    {
        public string DiaUltimaSemana {  get; set; }
    }
}
