/*
 * Carries an Empresa and Revenda number, a SapCode and a DataInicial/DataFinal pair, all settable.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class DadosAdicionaisBraritiaJobcard
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string SapCode { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
