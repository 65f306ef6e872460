using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>Resultado da pesquisa de clientes</summary>
    public class ProcurarClienteResult
    {
        /// <summary>
        /// MaxLength(14) fits digits only. A formatted CNPJ with dots and slashes would exceed it.
        /// </summary>
        [MaxLength(14)]
        /// <summary>CNPJ/CPF do cliente, se cliente for jurídico</summary>
        public string CgcCpf { get; set; }

        /// <summary>
        /// The 8-digit limit matches the code range used in the request models.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        /// <summary>Cliente</summary>
        public int Cliente { get; set; }

        /// <summary>
        /// Required here rejects null or empty names. MaxLength caps them at 70.
        /// </summary>
        [MaxLength(70)]
        [Required]
        /// <summary>Cliente -> Nome</summary>
        public string Nome { get; set; }

        [MaxLength(70)]
        /// <summary>Cliente -> Apelido</summary>
        public string Fantasia { get; set; }

        [MaxLength(70)]
        /// <summary>Cliente -> Endereco</summary>
        public string LogradouroEntrega { get; set; }

        [MaxLength(60)]
        /// <summary>Cliente -> Complemento do endereco</summary>
        public string ComplementoEntrega { get; set; }

        [MaxLength(50)]
        /// <summary>Cliente -> Nome do bairro</summary>
        public string BairroEntrega { get; set; }

        [MaxLength(50)]
        /// <summary>Cliente -> Nome do municipio</summary>
        public string MunicipioEntrega { get; set; }

        [MaxLength(2)]
        /// <summary>Cliente -> Unidade Federativa</summary>
        public string UfEntrega { get; set; }

        /// <summary>Cliente -> Número do cep</summary>
        public int? CepEntrega { get; set; }

        [MaxLength(150)]
        /// <summary>Cliente -> Email pessoal</summary>
        public string EMailCasa { get; set; }

        [MaxLength(150)]
        /// <summary>Cliente -> Email profissional</summary>
        public string EMailTrabalho { get; set; }

        /// <summary>Cliente -> Data de cadastro</summary>
        public DateTime? DtaCadastro { get; set; }

        /// <summary>Cliente -> Data ultimo movimento</summary>
        public DateTime? DtaUltimoMovimento { get; set; }

        /// <summary>Cliente -> Número do telefone</summary>
        public long? Telefone { get; set; }

        /// <summary>Cliente -> Número do usuario</summary>
        public int? Usuario { get; set; }

        [MaxLength(5)]
        /// <summary>Cliente -> Tratamento cliente</summary>
        public string DesTratamentoPessoa { get; set; }

        [MaxLength(20)]
        /// <summary>Cliente -> Inscrição estadual</summary>
        public string InscricaoEstadual { get; set; }

        [MaxLength(30)]
        /// <summary>Cliente -> Tipo de via</summary>
        public string DesTipovia { get; set; }
    }
}
