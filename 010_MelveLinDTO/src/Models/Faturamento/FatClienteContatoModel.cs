/*
 * Full client contact row keyed by the inherited Cliente and NroContato. Strings are capped by
 * MaxLength, and phone values are split into a DDD int and a long number. Coded values are
 * nullable chars with no rule on their content. FatClienteContatoUpdateModel copies every property
 * declared here one by one, so a new property must also be added to that constructor or it is lost
 * on update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteContatoModel : FatClienteContatoBaseModel
    {
        /// <summary>
        /// Required on a string rejects null, empty and whitespace-only names; MaxLength then caps
        /// the name at 40 characters.
        /// </summary>
        [Required, MaxLength(40), Column("NOME_CONTATO")]
        public string NomeContato { get; set; }

        [MaxLength(40), Column("CARGO")]
        public string Cargo { get; set; }

        [MaxLength(40), Column("DEPARTAMENTO")]
        public string Departamento { get; set; }

        [MaxLength(50), Column("E_MAIL")]
        public string EMail { get; set; }

        [Column("DDD_TELEFONE")]
        public int? DddTelefone { get; set; }

        /// <summary>
        /// long holds numbers beyond int's 2147483647 limit; the DDD sits separately in
        /// DddTelefone.
        /// </summary>
        [Column("TELEFONE")]
        public long? Telefone { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        [Column("DDD_CELULAR")]
        public int? DddCelular { get; set; }

        [Column("CELULAR")]
        public long? Celular { get; set; }

        [Column("DTA_NASCIMENTO")]
        public DateTime? DtaNascimento { get; set; }

        [Column("NIVEL_DECISAO")]
        public char? NivelDecisao { get; set; }

        [Column("ORDEM")]
        public int? Ordem { get; set; }

        [MaxLength(50), Column("HOBBY")]
        public string Hobby { get; set; }

        [MaxLength(50), Column("TIME_CONTATO")]
        public string TimeContato { get; set; }

        [Column("EXCLUIDO")]
        public char? Excluido { get; set; }

        [Column("PAIS_CELULAR")]
        public int? PaisCelular { get; set; }

        [Column("SEXO")]
        public char? Sexo { get; set; }

        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }

        [Column("DTA_ALTERACAO")]
        public DateTime? DtaAlteracao { get; set; }

        [Column("FORMACAO_ACADEMICA")]
        public int? FormacaoAcademica { get; set; }

        [Column("CONTATO_OFICINA_MBCV")]
        public char? ContatoOficina { get; set; }

        [Column("CONTATO_VEICULO_MBCV")]
        public char? ContatoVeiculo { get; set; }

        [Column("CONDUTOR")]
        public char? Condutor { get; set; }
    }
}
