/*
 * Rework index for the period and for the period before it, both held as strings.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RespostaIndiceRetrabalhoCQModel
    {
        public string IndiceRetrabalho { get; set; }
        public string IndiceRetrabalhoPeriodoAnterior { get; set; }
    }
}
