/*
 * Client data for Oap service control. The name and the contact name are required, length-limited
 * and mapped to database columns; the document and phone fields have no validation or mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ControleServicoOapDadosCliente
    {
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public string Nome { get; set; }
        public string DesCNPJCPF { get; set; }
        public string TelefoneResidencial { get; set; }
        public string TelefoneCelular { get; set; }
        public string TelefoneComercial { get; set; }
        public string DesIERG { get; set; }
        public string CNPJCPF { get; set; }
        public string IERG { get; set; }
        public string IM { get; set; }
        /// <summary>
        /// A contact name of 41 or more characters fails validation, and Column binds this property
        /// to NOME_CONTATO rather than to its own name.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("NOME_CONTATO")]
        public string NomeClienteContato { get; set; }
    }
}
