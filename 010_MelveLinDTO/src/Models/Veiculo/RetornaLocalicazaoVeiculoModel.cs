/*
 * Pairs a required Veiculo of up to 20 characters with a required Localizacao.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class RetornaLocalicazaoVeiculoModel
{
     [Required]
     [MaxLength(20)]
     public string Veiculo { get; set; }

     [Required]
     public string Localizacao { get; set; }
}
