/*
 * Requires a start DateTime, while the nullable end may be left null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class GerFilaProcessoRelatorioModel
    {
        [Required]
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }
}
