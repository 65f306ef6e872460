using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// A preset search date of the dashboards, with its description and PesquisaFiltroDiasEnum value.
    /// </summary>
    public class PeriodoPesquisaModel
    {
        public DateTime DataPesquisa { get; set; }
        public string Descricao { get; set; }
        public int PesquisaFiltroDias { get; set; }
    }
}
