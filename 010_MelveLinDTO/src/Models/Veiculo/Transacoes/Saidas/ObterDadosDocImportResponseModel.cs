/*
 * Groups Nfe-prefixed import document data, with MaxLength caps of 15, 60 and 2 characters on the
 * text fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterDadosDocImportResponseModel
    {
        [MaxLength(15)]
        public string? NfeNumeroDi { get; set; }
        /// <summary>
        /// NfeDataDi and NfeDataDesembaraco are not nullable, so a missing date reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime NfeDataDi { get; set; }
        [MaxLength(60)]
        public string? NfeCodExportador { get; set; }
        [MaxLength(2)]
        public string? NfeUfDesembaraco { get; set; }
        [MaxLength(60)]
        public string? NfeLocalDesembaraco { get; set; }
        public DateTime NfeDataDesembaraco { get; set; }
        public long NfeNumeroAdicao { get; set; }
        public long NfeSeqAdicao { get; set; }
        [MaxLength(60)]
        public string? NfeCoditemFabricante { get; set; }
        public decimal NfeValDescAdicao { get; set; }
    }
}
