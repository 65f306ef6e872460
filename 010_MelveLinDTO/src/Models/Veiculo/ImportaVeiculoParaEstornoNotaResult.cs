/*
 * Extends OfiFichaSeguimento with the vehicle, tax, reservation, date and payment fields checked
 * through DataAnnotations. Required strings fail when null or empty, and MaxLength rejects longer
 * text. Required on char, int and DateTime fields still accepts their default values. Nullable
 * fields may be left null.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Veiculo;

public class ImportaVeiculoParaEstornoNotaResult : OfiFichaSeguimento
{
     [Required]
     [MaxLength(20)]
     public string Veiculo { get; set; }

     [Required]
     [MaxLength(2)]
     public string Situacao { get; set; }

     [Required]
     public char NovoUsado { get; set; }

     [Required]
     [MaxLength(10)]
     public string Formula { get; set; }

     [Required]
     public char TipoComercializacao { get; set; }

     [Required]
     [MaxLength(100)]
     public string DesModelo { get; set; }

     [Required]
     [MaxLength(40)]
     public string DesCor { get; set; }

     [Required]
     [MaxLength(900)]
     public string DesVeiculo { get; set; }

     /// <summary>
     /// Each Tributa field rejects values outside 0 to 99999; for example, 123456 fails with the
     /// five-digit message.
     /// </summary>
     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaVeiculo { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaFrete { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaSeguro { get; set; }

     [Required]
     [Range(0, 99999, ErrorMessage = "O campo pode ter no máximo de 5 dígitos")]
     public int TributaOpcionais { get; set; }

     [Required]
     public char Reservado { get; set; }

     /// <summary>
     /// These reservation fields are optional. ObservacaoReserva may be null because MaxLength lets
     /// null pass, but a non-null value longer than 40 characters fails.
     /// </summary>
     public int? EmpresaVendedorReserva { get; set; }
     public int? VendedorReserva { get; set; }
     public int? ClienteReserva { get; set; }
     public int? RevendaVendedorReserva { get; set; }
     public DateTime? DtaFimReserva { get; set; }
     [MaxLength(40)]
     public string ObservacaoReserva { get; set; }
     public DateTime? DtaCompraFabrica { get; set; }

     [Required]
     public DateTime DtaFatFabrica { get; set; }

     public long? PosicaoFiscal { get; set; }

     [Required]
     public DateTime DtaInicioCorrecao { get; set; }

     public DateTime? DtaFimCorrecao { get; set; }

     [Required]
     public DateTime DtaEntrada { get; set; }

     /// <summary>
     /// RevendaOrigem allows only 0 to 99, so 100 fails with the two-digit message.
     /// </summary>
     [Required]
     [Range(0, 99, ErrorMessage = "O campo pode ter no máximo de 2 dígitos")]
     public int RevendaOrigem { get; set; }

     public int? VendedorVeiculo { get; set; }
     public int? Quilometragem { get; set; }
     /// <summary>
     /// Five optional FpJuros/FpDias pairs follow, each pairing a nullable double with a nullable
     /// int, numbered 1 to 5.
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

     public char? ComAvalias { get; set; }

     [MaxLength(400)]
     public string DesAvalias { get; set; }

     [MaxLength(36)]
     public string CodigoFci { get; set; }

     /// <summary>
     /// PrecoConcessionaria is a nullable decimal, whereas the FpJuros values above are double.
     /// </summary>
     public decimal? PrecoConcessionaria { get; set; }
}
