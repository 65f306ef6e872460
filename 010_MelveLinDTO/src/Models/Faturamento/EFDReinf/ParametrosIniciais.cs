/*
 * Holds start parameters mapped by Column attributes: a CNPJEmpresas string, two DateTime bounds
 * that read as DateTime.MinValue if unset, and DataPeriodo as text.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class ParametrosIniciais
    {
        [Column("CNPJEmpresas")]
        public string CnpjEmpresas { get; set; }
        [Column("DataInicial")]
        public DateTime DataInicial { get; set; }
        [Column("DataFinal")]
        public DateTime DataFinal { get; set; }
        [Column("DataPeriodo")]
        public string DataPeriodo { get; set; }
    }

}
