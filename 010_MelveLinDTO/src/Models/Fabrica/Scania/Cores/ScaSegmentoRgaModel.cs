/*
 * Holds an RGA record: the "RGA" prefix, company, month/year, cost center and account, with their
 * descriptions, and balance, debit and credit amounts. Each field has a MaxLength and a format "n"
 * or "s", and each defaults to the empty string, so no field is null unless a caller assigns null.
 * The amounts are strings with no conversion in this type, so any separator the caller puts in is
 * kept as it is.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRgaModel
    {
        public string Fixo { get; set; } = "RGA";
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string Empresa { get; set; } = "";
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string MesAno { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string CentroCusto { get; set; } = "";
        [MaxLength(50)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescCentroCusto { get; set; } = "";
        /// <summary>
        /// Info1, Info2, GC, AAS, NSA and NST are all single-character fields with format "n".
        /// </summary>
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string Info1 { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string Info2 { get; set; } = "";
        [MaxLength(15)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodConta { get; set; } = "";
        [MaxLength(50)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescConta { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string GC { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string AAS { get; set; } = "";
        /// <summary>
        /// SaldoAnterior, Debito, Credito and SaldoAtual share a 16-character limit; nothing here
        /// pads, aligns or checks that they are numeric.
        /// </summary>
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string SaldoAnterior { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string NSA { get; set; } = "";
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string Debito { get; set; } = "";
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string Credito { get; set; } = "";
        [MaxLength(16)]
        [DisplayFormat(DataFormatString = "n")]
        public string SaldoAtual { get; set; } = "";
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string NST { get; set; } = "";
    }
}
