/*
 * One expedition line: ItemEstoque of up to seven digits, an optional Ordem of up to 999,
 * Quantidade, an optional QtdConferida and an optional MotivoProblema.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class PecaExpedicaoModel
{
    [Range(0,9999999)]
    public int ItemEstoque { get; set; }
    /// <summary>
    /// A null Ordem passes the Range check.
    /// </summary>
    [Range(0,999)]
    public int? Ordem { get; set; }
    public decimal? QtdConferida { get; set; }
    public decimal Quantidade { get; set; }
    public int? MotivoProblema { get; set; }
}
