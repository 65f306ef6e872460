/*
 * Request and result shapes for a query over tested vehicles. The request scopes the query by
 * Empresa and Revenda, with an optional date range. The result bundles three lists: one row per
 * test (MontaSQLCVTResult), a month-by-month grid (CvtMes) and a per-week breakdown (CvtSemana).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaControleDeTesteResult
    {
        public List<MontaSQLCVTResult> ControleVeiculoTestado { get; set; }
        public List<CvtMes> ControleMes { get; set; }
        public List<CvtSemana> ControleSemana { get; set; }
    }

    public class ConsultaControleDeTesteRequest
    {
        /// <summary>
        /// Because an int can never be null, [Required] alone does not reject an omitted value; it
        /// arrives as 0 and passes.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Both bounds are nullable, so either end of the range can be left open.
        /// </summary>
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }

    public class MontaSQLCVTResult
    { 
        /// <summary>
        /// DtaRealizacao is non-nullable, so every row carries a date.
        /// </summary>
        public DateTime DtaRealizacao { get; set; }
        public string Placa { get; set; }
        public int NroOs { get; set; }
        public int SituacaoOs { get; set; }
        public int ServicoInterno { get; set; }        
        public string Executor { get; set; }
        public int NroTeste { get; set; }
        /// <summary>
        /// The test flags from Mecanica to Repetido are plain strings, not bools.
        /// </summary>
        public string Mecanica { get; set; }
        public string Eletrica { get; set; }
        public string Revisao { get; set; }
        public string OsServExpresso { get; set; }
        public string Continua { get; set; }
        public string Repetido { get; set; }
        public string Observacoes { get; set; }
        public string DesNovoDefeito { get; set; }
    }

    /// <summary>
    /// One row of a month-by-month table: a label in Linha, twelve month counts and a Total, with
    /// Ind as an integer beside the label.
    /// </summary>
    public class CvtMes
    {
        public int Ind { get; set; }
        public string Linha { get; set; }
        public int Janeiro { get; set; }
        public int Fevereiro { get; set; }
        public int Marco { get; set; }
        public int Abril { get; set; }
        public int Maio { get; set; }
        public int Junho { get; set; }
        public int Julho { get; set; }
        public int Agosto { get; set; }
        public int Setembro { get; set; }
        public int Outubro { get; set; }
        public int Novembro { get; set; }
        public int Dezembro { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// Per-week counts in three unnamed quantity columns; Percentualvt is an int, so the percentage
    /// is a whole number.
    /// </summary>
    public class CvtSemana
    {
        public int Semana { get; set; }
        public int Qtd1 { get; set; }
        public int Qtd2 { get; set; }
        public int Qtd3 { get; set; }
        public int Percentualvt { get; set; }
    }
}
