/*
 * Log row whose Column attributes name the database column of each property, with the JSON text
 * spread over eight columns, JSON_TEXTO and JSON_TEXTO1 through JSON_TEXTO7. DataLog is a string,
 * not a date type, so it keeps whatever text the source gives.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfLogExportarModel
    {
        [Column("DATA_LOG")]
        public string DataLog { get; set; }
        [Column("TIPO")]
        public string Tipo { get; set; }
        [Column("JSON_TEXTO")]
        public string JsonTexto { get; set; }
        [Column("JSON_TEXTO1")]
        public string JsonTexto1 { get; set; }
        [Column("JSON_TEXTO2")]
        public string JsonTexto2 { get; set; }
        [Column("JSON_TEXTO3")]
        public string JsonTexto3 { get; set; }
        [Column("JSON_TEXTO4")]
        public string JsonTexto4 { get; set; }
        [Column("JSON_TEXTO5")]
        public string JsonTexto5 { get; set; }
        [Column("JSON_TEXTO6")]
        public string JsonTexto6 { get; set; }
        [Column("JSON_TEXTO7")]
        public string JsonTexto7 { get; set; }
    }
}
