/*
 * Holds the results of a periodic-review lookup: a list of review rows plus one on-screen notice,
 * and a second result type carrying the notice alone. Rows and notices keep display values such as
 * visibility flags, texts and colours next to the data they describe, with no validation
 * attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaPeriodicosResult
    {
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<RetornoConsultaPeriodicos> RetornoTabela { get; set; }
        public RetornoTextoAviso AvisoTela { get; set; }
    }

    public class BuscaBrirazoRevisaoResult
    {
        public RetornoTextoAviso AvisoTela { get; set; }
    }

    public class RetornoConsultaPeriodicos
    {
        public string Chassi { get; set; }
        public long Kilometragem { get; set; } = 0;
        public string DesStatus { get; set; }
        public long TipoRevisao { get; set; }
        public int? QtdMeses { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public int? EmpresaContato { get; set; }
        public int? RevendaContato { get; set; }
        public DateTime? DtaAtualizacao { get; set; }
        public long? NroOS { get; set; }
        public string TipoLcto { get; set; }
        public long? Contato { get; set; }
        public string DesRevisaoServico { get; set; }
        public string Consultor { get; set; }
        public string NomeUsuario { get; set; }
        public string Maodeobra { get; set; }
        public DateTime? DtaRealizacao { get; set; }
        /// <summary>
        /// StatusLinhaVisible, StatusLinhaTexto and StatusLinhaValor go with Status, and the three
        /// NotaLinha fields go with Nota; each group carries what a row shows for that value.
        /// </summary>
        public bool StatusLinhaVisible { get; set; }
        public string StatusLinhaTexto { get; set; }
        public string StatusLinhaValor { get; set; }
        public char Status { get; set; }
        public bool NotaLinhaVisible { get; set; }
        public string NotaLinhaCor { get; set; }
        public string NotaLinhaValor { get; set; }
        public char? Nota { get; set; }
    }

    public class RetornoTextoAviso
    {
        /// <summary>
        /// Declared as double, so it can hold a fractional number of days; it starts at 0.
        /// </summary>
        public double QtdDias { get; set; } = 0;
        public DateTime? DataBrirazoRevisao { get; set; }
        public char? Situacao { get; set; }
        public string DesSituacao { get; set; }
        public string BrirazoRevisao { get; set; }
        public string BrirazoRevisaoCor { get; set; }
        /// <summary>
        /// Each notice text has a matching colour string, giving two separately coloured lines.
        /// </summary>
        public string BrirazoRevisao2 { get; set; }
        public string BrirazoRevisao2Cor { get; set; }
    }
}
