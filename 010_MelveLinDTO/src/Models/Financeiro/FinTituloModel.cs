/*
 * A full title row: key fields, dates, value, status strings, and optional links such as cash,
 * department, bank, user, operation and cross-reference. Column attributes map only the key fields
 * and Usuario to upper-case column names, and the other properties keep their own names.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTituloModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("TITULO")]
        public long Titulo { get; set; }
        [Column("DUPLICATA")]
        public string Duplicata { get; set; }
        [Column("CLIENTE")]
        public int Cliente { get; set; }
        [Column("TIPO")]
        public string Tipo { get; set; }
        public string TipoCobranca { get; set; }
        /// <summary>
        /// The three dates are non-nullable, so an unset one holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DataEmissao { get; set; }
        public DateTime DataVencimento { get; set; }
        public DateTime DataContabil { get; set; }
        public string Historico { get; set; }
        public decimal ValorTitulo { get; set; }
        public string PagarReceber { get; set; }
        public string Autorizacao { get; set; }
        public string Status { get; set; }
        public int? Caixa { get; set; }
        public int? Departamento { get; set; }
        public int? Banco { get; set; }
        [Column("USUARIO")]
        public int? Usuario { get; set; }
        public int? Operacao { get; set; }
        public int? Grupo { get; set; }
        public int? Transacao { get; set; }
        public int? Origem { get; set; }
        /// <summary>
        /// RefCruzada is long? here, while FinRefCruzadaModel keys it as an int.
        /// </summary>
        public long? RefCruzada { get; set; }
        public int? RevendaRefCruzada { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public DateTime? DataUltimaAlteracao { get; set; }
    }
}
