/*
 * Describes one vehicle movement record with its buyer, vehicle and invoice data as a plain
 * property bag, checked by DataAnnotations rules only when a validator or model binder runs them.
 * Required strings must be non-empty, MaxLength caps a string's length but lets null through, and
 * Range bounds the numbers. Nullable members such as Revenda, Cliente, Cep and the two dates are
 * optional and carry no rule.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoVeiculoCigModel
    {
        /// <summary>
        /// Required can never fail on a non-nullable int, because 0 is already a value, so Range is
        /// what rejects negatives and anything above 999999.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int NumeroCig { get; set; }
        public int? NumTransmissao { get; set; }
        public int? NumProdutoRennotia { get; set; }
        [MaxLength(4)]
        public string CodUtilizacao { get; set; }
        public char? CodAreaAtuacao { get; set; }
        [MaxLength(2)]
        public string CodRecurso1 { get; set; }
        [MaxLength(2)]
        public string CodRecurso2 { get; set; }
        [MaxLength(2)]
        public string CodRecurso3 { get; set; }
        [MaxLength(2)]
        public string GrupoManutencao { get; set; }
        [MaxLength(44)]
        public string NomeDecisor { get; set; }
        public int? DddTelefone { get; set; }
        public long? Telefone { get; set; }
        /// <summary>
        /// Twelve digits go past int's maximum of 2147483647, so this number is a long; Range still
        /// rejects negatives.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        public int? Cliente { get; set; }
        [Required]
        [MaxLength(70)]
        public string NomeCliente { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaVenda { get; set; }
        [Required]
        public char Fisjur { get; set; }
        [MaxLength(14)]
        public string CpfCnpj { get; set; }
        public string Endereco { get; set; }
        public int? Cep { get; set; }
    }
}
