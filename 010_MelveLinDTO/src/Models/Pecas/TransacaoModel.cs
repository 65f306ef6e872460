/*
 * Holds the base transaction identity: Empresa, Revenda, Contato, Usuario, and a TipoTransacao of
 * at most three characters, where null passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class TransacaoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int Usuario { get; set; }
    [MaxLength(3)] public string TipoTransacao { get; set; }
}
