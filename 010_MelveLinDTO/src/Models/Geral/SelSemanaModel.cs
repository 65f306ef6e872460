/*
 * One selectable week: a code, its week-of-year number, first and last dates, and a label.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class SelSemanaModel
    {
        public int Codigo { get; set; }
        public int SemanaAno { get; set; }
        public System.DateTime DataInicial { get; set; }
        public System.DateTime DataFinal { get; set; }
        public string Descricao { get; set; }
    }
}
