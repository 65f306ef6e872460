/*
 * Input for adjusting a mechanic's schedule: an original time, a shift given as a Sinal string
 * with Minutos, durations as double, and two arrays, ListaHorarios and ListaSituacaoAberto, whose
 * lengths this class does not tie together.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AjustaHorariosMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public double DuracaoTotal { get; set; }
        public string Sinal { get; set; }
        public DateTime DtHoraOriginal { get; set; }
        public int Minutos { get; set; }
        public DateTime[] ListaHorarios { get; set; }
        public bool[] ListaSituacaoAberto { get; set; }
        public double DuracaoReduzida { get; set; }
    }
}
