/*
 * Describes a vehicle listed for receipt, adding to the members inherited from OfiFichaSeguimento.
 * The added fields are description, status, tax codes, reservation data, factory and correction
 * dates, five pairs of payment-term rate and days, location and FCI code. When the model is
 * validated, its DataAnnotations attributes enforce required fields, string lengths and digit
 * ranges.
 */
using MelveLin.DTO.Models.Oficina;

using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculosParaRecebimentoResult : OfiFichaSeguimento
    {
        public string DesModelo { get; set; }
        public string DesCor { get; set; }

        /// <summary>
        /// MaxLength(20) makes a 21-character Veiculo fail, and [Required] rejects null, empty and
        /// whitespace.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }

        /// <summary>
        /// [Required] on a char is always met, because a char is never null.
        /// </summary>
        [Required]
        public char NovoUsado { get; set; }

        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }

        [Required]
        public char TipoComercializacao { get; set; }

        [Required]
        [MaxLength(900)]
        public string DesVeiculo { get; set; }

        /// <summary>
        /// Each of the four Tributa* codes is limited by Range(0, 99999): 99999 passes and 100000
        /// fails. As ints they are never null, so 0 passes [Required].
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int TributaVeiculo { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int TributaFrete { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int TributaSeguro { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int TributaOpcionais { get; set; }

        [Required]
        public char Reservado { get; set; }
        public int? EmpresaVendedorReserva { get; set; }
        public int? VendedorReserva { get; set; }
        public int? ClienteReserva { get; set; }
        public int? RevendaVendedorReserva { get; set; }
        public DateTime? DtaFimReserva { get; set; }

        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }
        public DateTime? DtaCompraFabrica { get; set; }

        /// <summary>
        /// [Required] on a DateTime can't fail. An unset date stays DateTime.MinValue, which the
        /// check accepts.
        /// </summary>
        [Required]
        public DateTime DtaFatFabrica { get; set; }
        public long? PosicaoFiscal { get; set; }

        [Required]
        public DateTime DtaInicioCorrecao { get; set; }
        public DateTime? DtaFimCorrecao { get; set; }

        [Required]
        public DateTime DtaEntrada { get; set; }

        /// <summary>
        /// Range(0, 99) accepts 99 and rejects 100.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int RevendaOrigem { get; set; }
        public int? VendedorVeiculo { get; set; }
        public int? Quilometragem { get; set; }

        /// <summary>
        /// FpJuros1–5 and FpDias1–5 form five optional rate/day pairs, all nullable and without
        /// constraints.
        /// </summary>
        public double? FpJuros1 { get; set; }

        public int? FpDias1 { get; set; }

        public double? FpJuros2 { get; set; }

        public int? FpDias2 { get; set; }

        public double? FpJuros3 { get; set; }

        public int? FpDias3 { get; set; }

        public double? FpJuros4 { get; set; }

        public int? FpDias4 { get; set; }

        public double? FpJuros5 { get; set; }

        public int? FpDias5 { get; set; }

        [MaxLength(20)]
        public string Localizacao { get; set; }

        /// <summary>
        /// MaxLength(36) makes a 37-character code fail. Null passes, since the field is not
        /// required.
        /// </summary>
        [MaxLength(36)]
        public string CodigoFci { get; set; }
        public char? ComAvalias { get; set; }

        [MaxLength(400)]
        public string DesAvalias { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
    }
}
