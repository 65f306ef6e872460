/*
 * Holds the header of an online payment request, with data-annotation rules on the company,
 * reseller and contact numbers, the order type code and the status letters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class PagamentoOnlineCapaModel
    {
        [Required]
        [Range(1,999999, ErrorMessage = "Número da empresa precisa estar dentre 1 e 999999.")]
        public int Empresa { get; set; }
        [Required]
        [Range(1, 99, ErrorMessage = "Número da revenda precisa estar dentre  1 e 99.")]
        public int Revenda { get; set; }
        [Required]
        [Range(1, 9999999999, ErrorMessage = "Número do contato precisa estar dentre 1 e 9999999999.")]
        public int Contato { get; set; }
        [Required]
        [MaxLength(6, ErrorMessage ="Máximo de 6 caracter permitido.")]
        [RegularExpression(@"^([IERGO]\b)|^([IERG](([1-9][0-9]{0,4}|99999))$)",
            ErrorMessage = "I --> O.S. Interna  " +
            "E --> O.S. Externa" +
            "  R --> O.S. de Revissão" +
            "  G --> O.S. de Garantia" +
            "  O --> Outros (Peças, Veículos, Despesas) (obs.: para marca Scania pode existir EN, GN, IN ou RN, onde N = nro_solicitacao)")]
        public string Tipo { get; set; }
        [Required]
        [MaxLength(1, ErrorMessage = "Máximo de 1 caracter permitido.")]
        [RegularExpression("[PEF]",
            ErrorMessage = "P --> Pendente" +
            "  E --> Enviado" +
            "  F --> Finalizado")]
        public string Situacao { get; set; }
        /// <summary>
        /// A null value skips this check; any other value must be one of the five letters.
        /// </summary>
        [RegularExpression(@"[FAPDC]",
           ErrorMessage = "F --> FAILED" +
           "  A --> AUTHORIZED" +
           "  P --> PRE_AUTHORIZED" +
           "  D --> CAPTURED" +
           "  C --> CANCELED")]
        public char? Status { get; set; }
        /// <summary>
        /// The fields from here on have no validation attributes.
        /// </summary>
        public string? IdEnvio { get; set; }
        public DateTime DataEnvio { get; set; }
        public int UsuarioEnvio { get; set; }
        public double ValorPagamento { get; set; }
        public string? UrlPagamento { get; set; }
        public string? Validade { get; set; }
        public string? RequestId { get; set; }
        public string? SolicitacoesOs { get; set; }

    }
}
