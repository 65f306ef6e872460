/*
 * Holds one row that combines a customer's name, delivery address and phones with an OS, its dates
 * and its vehicle data, each property bound to its column through the Column attribute. Required
 * and MaxLength attributes set the rules for the text fields: the name, brand, model, family and
 * model description are mandatory. StrTelefone and StrCelular carry no attributes at all.
 */
using MelveLin.DTO.Models.CRM;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class MensagemModel
    {
        [Column("NOME")]
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        [Column("TIPOVIA_ENTREGA")]
        [MaxLength(10)]
        public string TipoViaEntrega { get; set; }

        [Column("LOGRADOURO_ENTREGA")]
        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }

        [Column("COMPLEMENTO_ENTREGA")]
        [MaxLength(60)]
        public string ComplementoEntrega { get; set; }

        [Column("BAIRRO_ENTREGA")]
        [MaxLength(50)]
        public string BairroEntrega { get; set; }

        [Column("MUNICIPIO_ENTREGA")]
        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }

        [Column("UF_ENTREGA")]
        [MaxLength(2)]
        public string UFEntrega { get; set; }

        /// <summary>
        /// The area code is held separately in DDDTelefone, just as DDDCelular is held apart from
        /// Celular.
        /// </summary>
        [Column("TELEFONE")]
        public long Telefone { get; set; }

        [Column("CELULAR")]
        public long Celular { get; set; }

        [Column("DDD_TELEFONE")]
        public int DDDTelefone { get; set; }

        [Column("DDD_CELULAR")]
        public int DDDCelular { get; set; }

        [Column("MAILING")]
        [MaxLength(70)]
        public string Mailing { get; set; }

        [Column("CEP_ENTREGA")]
        public int CepEntrega { get; set; }

        /// <summary>
        /// Nullable, unlike the other numeric columns, so a row without an OS number keeps null
        /// instead of 0.
        /// </summary>
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// The chassis is capped at 17 characters and the plate below at 7.
        /// </summary>
        [Column("CHASSI")]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Column("PLACA")]
        [MaxLength(7)]
        public string Placa { get; set; }

        [Column("NOME_MARCA")]
        [Required]
        [MaxLength(40)]
        public string NomeMarca { get; set; }

        [Column("MODELO")]
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        /// <summary>
        /// Both dates are non-nullable DateTime values, so an unset value is DateTime.MinValue
        /// rather than null.
        /// </summary>
        [Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }

        [Column("DTA_PROMETIDA")]
        public DateTime DtaPrometida { get; set; }

        [Column("DES_FAMILIA")]
        [Required]
        [MaxLength(30)]
        public string DesFamilia { get; set; }

        [Column("DES_MODELO")]
        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }

        /// <summary>
        /// These text forms of the phone numbers have no column mapping or length limit.
        /// </summary>
        public string StrTelefone { get; set; }

        public string StrCelular { get; set; }
    }
}
