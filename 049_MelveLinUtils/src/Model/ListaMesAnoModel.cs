using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// One month of a month/year list: its first day, its last moment and "mês/ano" text.
    /// </summary>
    public class ListaMesAnoModel
    {
        public DateTime DataInicialMes { get; set; }
        public DateTime DataFinalMes { get; set; }
        public string DescricaoMesAno { get; set; }
    }
}
