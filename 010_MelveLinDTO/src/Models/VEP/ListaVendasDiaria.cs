/*
 * Holds the daily sale entries plus lists of day labels, daily values and goal values as doubles.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class ListaVendasDiaria
    {
        public List<VendaDiaria> ListaVenda {  get; set; }
        public List<string> Dia { get; set; }
        public List<double> ValorDiario { get; set; }
        public List<double> Objetivo { get; set; }
    }
}
