/*
 * Identifies a vehicle by company and a required code of up to twenty characters. Empresa is
 * limited to 0 through 999999, and both members map to named columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo
{
  public class VeiVeiculoBaseModel
  {
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("VEICULO")]
    public string Veiculo { get; set; }
  }

}
