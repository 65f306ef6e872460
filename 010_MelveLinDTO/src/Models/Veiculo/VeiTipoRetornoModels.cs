/*
 * Defines a column-mapped return-type record per company and two request shapes. One request
 * carries a company with a string of selected entries. The other extends BuscaSelRegistro with a
 * company filter.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo
{
  public class VeiTipoRetornoModel
  {
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("TIPO_RETORNO")]
    public char TipoRetorno { get; set; }

    [Required]
    [MaxLength(30)]
    [Column("DES_TIPO_RETORNO")]
    public string DesTipoRetorno { get; set; }

    [Required]
    [Column("OBRIGATORIO")]
    public char Obrigatorio { get; set; }

    /// <summary>
    /// These flags are nullable, unlike the required char columns above, so an absent value stays
    /// distinct from any flag character.
    /// </summary>
    [Column("INATIVO_CONSULTAS")]
    public char? InativoConsultas { get; set; }

    [Column("CONTROLA_EMPENHO")]
    public char? ControlaEmpenho { get; set; }
  }


  public class TipoRetornoSelRegistroRequestModel
  {
    public int Empresa { get; set; }

    public string Selecionados { get; set; }
  }




  /// <summary>
  /// Takes its search members from BuscaSelRegistro and adds only the company.
  /// </summary>
  public class SelRegistroTipoRetornoModel : BuscaSelRegistro
  {
    public int Empresa { get; set; }
  }
}
