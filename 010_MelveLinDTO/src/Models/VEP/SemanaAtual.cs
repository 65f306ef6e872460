/*
 * Wraps one current-week day string, used as a list element in ListaVendasDiariaLucroBruto.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class SemanaAtual
    {
        public string DiaSemanaAtual {  get; set; }
    }
}
