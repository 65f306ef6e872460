/*
 * Holds a vehicle's company, Veiculo, chassis and origin along with two optional groups of invoice
 * fields, one suffixed Nfsaida and one without.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiVeiculoCigModel
{
     /// <summary>
     /// Empresa accepts 0 to 999999, so 1000000 fails with the six-digit message.
     /// </summary>
     [Required]
     [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
     public int Empresa { get; set; }

     [Required]
     [MaxLength(20)]
     public string Veiculo { get; set; }

     [Required]
     [MaxLength(17)]
     public string Chassi { get; set; }

     [Required]
     [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
     public int RevendaOrigem { get; set; }

     /// <summary>
     /// Each invoice field below is nullable, and MaxLength lets null through while rejecting, for
     /// example, a six-character series.
     /// </summary>
     public long? NumeroNotaNfsaida { get; set; }

     [MaxLength(5)]
     public string? SerieNotaFiscalNfsaida { get; set; }

     [MaxLength(3)]
     public string? TipoTransacaoNfsaida { get; set; }
     public int? ContadorNfsaida { get; set; }
     public int? Revenda { get; set; }
     public long? NumeroNotaFiscal { get; set; }

     [MaxLength(5)]
     public string? SerieNotaFiscal { get; set; }

     [MaxLength(3)]
     public string? TipoTransacao { get; set; }
     public int? Contador { get; set; }
     public char? Tipo { get; set; }
     public char? SubtipoTransacao {  get; set; }
}
