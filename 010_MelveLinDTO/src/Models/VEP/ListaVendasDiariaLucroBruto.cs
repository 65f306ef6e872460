/*
 * Holds the same day, value and goal lists as ListaVendasDiaria, but keeps the weeks as separate
 * SemanaAtual and UltimaSemana lists.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class ListaVendasDiariaLucroBruto
    {
        public List<SemanaAtual> SemanaAtual {  get; set; }
        public List<UltimaSemana> UltimaSemana {  get; set; }
        public List<string> Dia {  get; set; }
        public List<double> ValorDiario { get; set; }
        public List<double> Objetivo {  get; set; }
    }
}
