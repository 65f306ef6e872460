/*
 * Describes one row of an NF atraso listing: empresa and revenda numbers, the note number and
 * serie, the transaction type, two dates, an integer atraso, a login, a double total and a nome.
 */
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class FiscalNFAtrasoModel
    {
        /// <summary>
        /// Each property carries a Column attribute whose text differs from the property name; for
        /// example nf is tagged NUMERO_NOTA_FISCAL. Renaming a property therefore leaves its column
        /// name unchanged, and renaming a column means editing the attribute text.
        /// </summary>
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Column("REVENDA")]
        public int revenda { get; set; }

        [Column("NUMERO_NOTA_FISCAL")]
        public string nf { get; set; }


        [Column("SERIE_NOTA_FISCAL")]
        public string serieNotaFiscal { get; set; }

        [Column("TIPO_TRANSACAO")]
        public string tipoTranscao { get; set; }

        [Column("DTA_DOCUMENTO")]
        public DateTime dtaDocumento { get; set; }

        [Column("DTA_ENTRADA_SAIDA")]
        public DateTime dtaEntradaSaida { get; set; }

        [Column("ATRASO")]
        public int atraso { get; set; }

        [Column("LOGIN")]
        public string login { get; set; }

        [Column("TOTAL_NF")]
        public double totalNF { get; set; }

        [Column("NOME")]
        public string nome { get; set; }
    }
}
