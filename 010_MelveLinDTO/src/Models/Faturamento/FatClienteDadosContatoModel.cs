/*
 * Holds a customer's contact data (name, e-mails, phone, cellphone and extension), with Column
 * attributes naming the database columns.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteDadosContatoModel
    {
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("E_MAIL_CASA")]
        public string EMailCasa { get; set; }

        [Column("E_MAIL_TRABALHO")]
        public string EMailTrabalho { get; set; }

        [Column("DDD_TELEFONE")]
        public int? DddTelefone { get; set; }

        [Column("TELEFONE")]
        public long? Telefone { get; set; }

        [Column("DDD_CELULAR")]
        public int? DddCelular { get; set; }

        [Column("CELULAR")]
        public long? Celular { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        /// <summary>
        /// This property has no Column attribute, so a mapper that honours ColumnAttribute binds it
        /// by the property name DtaCadastro instead.
        /// </summary>
        public DateTime? DtaCadastro { get; set; }
    }
}
