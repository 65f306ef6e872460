using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    /// <summary>
    /// Chart with its day labels and the weekly tables.
    /// </summary>
    public class GraficoObjetivoRealizado
    {
        public EstruturaGrafico Grafico {  get; set; }
        public List<string> ListaDia {  get; set; }
        public List<string> TabelaUltimaSemana {  get; set; }
        public List<string> TabelaSemanaAtual {  get; set; }
    }
}
