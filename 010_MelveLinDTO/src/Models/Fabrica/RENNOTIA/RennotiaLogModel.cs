/*
 * Records one processing entry: company, dealer, identification, file name, status, optional user,
 * and a processing time that stays DateTime.MinValue until set.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaLogModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? Identificacao { get; set; }
        public string? NomeArquivo { get; set; }
        public string? Status { get; set; }
        public int? Usuario { get; set; }
        public DateTime DtaProcessamento { get; set; }
    }
}
