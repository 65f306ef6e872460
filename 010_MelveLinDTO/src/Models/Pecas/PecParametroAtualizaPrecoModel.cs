/*
 * Plain carrier for Empresa, Revenda and a nullable PrecoPublicoAtual, with no validation
 * attributes or derived members.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecParametroAtualizaPrecoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int? PrecoPublicoAtual { get; set; }
}
