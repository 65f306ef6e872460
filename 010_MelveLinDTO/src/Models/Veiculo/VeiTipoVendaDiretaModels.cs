/*
 * Defines the column-mapped direct-sale type record. Each record has a company, a required code of
 * up to ten characters and a required description of up to fifty. A request shape carries a
 * company with a string of selected entries.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo
{
  public class VeiTipoVendaDiretaModel
  {
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [MaxLength(10)]
    [Column("TIPO_VENDA_VD")]
    public string TipoVendaVd { get; set; }

    [Required]
    [MaxLength(50)]
    [Column("DESCRICAO_VD")]
    public string DescricaoVd { get; set; }
  }

  public class SelRegistroTipoDeVendaDiretaRequestModel
  {
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Carries no validation attribute, so null or empty passes.
    /// </summary>
    [Column("SELECIONADOS")]
    public string Selecionados { get; set; }
  }
}
