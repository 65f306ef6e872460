/*
 * Client create/update model that gives each field validation limits and, through Column, a
 * storage column name. Phone, mobile, area-code and postal-code getters return "0" instead of the
 * stored text when it does not parse as an int, so validators and any other reader see "0" for
 * null or malformed input. The remaining strings are plain auto-properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ClienteManterDadosModel
    {
        /// <summary>
        /// Range accepts 0, so a code left at its default still validates.
        /// </summary>
        [Range(0, 99999999)]
        public int CodigoCliente { get; set; }

        [Required]
        [MaxLength(70)]

        [Column("NOME")]
        public string NomeCliente { get; set; }

        /// <summary>
        /// Validators read the getter, so a malformed DDD is checked as "0", which always fits
        /// MaxLength 3.
        /// </summary>
        [MaxLength(3)]
        [Column("DDD_TELEFONE")]
        public string DDDTelefone
        {
            get
            {
                if (!int.TryParse(dDDTelefone, out int _)) return "0";
                return dDDTelefone;
            }
            set { dDDTelefone = value; }
        }
        private string dDDTelefone;

        [MaxLength(10)]
        [Column("TELEFONE")]
        public string Telefone
        {
            get
            {
                // A ten-digit phone above 2147483647, such as 3133334444, fails TryParse and
                // becomes "0".
                if (!int.TryParse(telefone, out int _)) return "0";
                return telefone;
            }
            set { telefone = value; }
        }
        private string telefone;

        [MaxLength(3)]
        [Column("DDD_CELULAR")]
        public string DDDCelular
        {
            get
            {
                if (!int.TryParse(dDDCelular, out int _))
                    return "0";
                return dDDCelular;
            }
            set { dDDCelular = value; }
        }
        private string dDDCelular;

        [MaxLength(10)]
        [Column("CELULAR")]
        public string Celular
        {
            get
            {
                if (!int.TryParse(celular, out int _))
                    return "0";
                return celular;
            }
            set { celular = value; }
        }
        private string celular;

        /// <summary>
        /// Null or empty fails Required, and any non-empty value must also pass the EmailAddress
        /// format check.
        /// </summary>
        [Required]
        [MaxLength(150)]
        [EmailAddress(ErrorMessage = "E-mail inválido.")]
        [Column("E_MAIL_CASA")]
        public string Email { get; set; }

        [MaxLength(70)]
        [Column("LOGRADOURO_ENTREGA")]
        public string Endereco { get; set; }

        [MaxLength(60)]
        [Column("COMPLEMENTO_ENTREGA")]
        public string Complemento { get; set; }

        [MaxLength(50)]
        [Column("MUNICIPIO_ENTREGA")]
        public string Cidade { get; set; }

        [MaxLength(2)]
        [Column("UF_ENTREGA")]
        public string Estado { get; set; }

        [MaxLength(10)]
        [Column("CEP_ENTREGA")]
        public string Cep
        {
            get
            {
                // Uses the same hyphen-stripping test as the check-in model, but a failure yields
                // "0". "01310-100" passes and keeps its hyphen, using 9 of the 10 allowed
                // characters.
                if (!int.TryParse(cep?.Replace("-", ""), out int _))
                    return "0";
                return cep;
            }
            set { cep = value; }
        }
        private string cep;

        public string DataNascimento { get; set; }

        [MaxLength(50)]
        public string Bairro { get; set; }

        /// <summary>
        /// Nullable, so a missing value skips Range; any integer from 0 to 9 passes, even though
        /// the message lists only 1 to 4.
        /// </summary>
        [Range(0, 9, ErrorMessage = "1 -> Telefone  2 -> E-mail  3 -> SMS  4 -> WhatsApp")]
        [Column("FORMA_CONTATO_PREFERIDA")]
        public int? FormaContato { get; set; }

        [Required]
        [MaxLength(18)]
        /// <summary>CNPJ/CPF</summary>
        public string Cgccpf { get; set; }

        [MaxLength(1, ErrorMessage = "F -> Pessoa Física   J -> Pessoa Jurídica")]
        [Column("FISJUR")]
        /// <summary>F: Fisica  J: Juridica</summary>
        public string Tppessoa { get; set; }

        [MaxLength(10)]
        [Column("TIPOVIA_ENTREGA")]
        public string TipoVia { get; set; }
    }
}
