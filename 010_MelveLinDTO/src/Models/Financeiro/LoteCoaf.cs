/*
 * Heads a COAF batch: it identifies the batch, Empresa and Revenda, holds its status codes and
 * dates, and owns the list of OcorrenciasCoaf, each of which also carries a Lote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Financeiro;

public class LoteCoaf
{
    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999")]
    public long Lote { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int Revenda { get; set; }

    [DisplayFormat(DataFormatString = "mm/dd/yyyy")]
    public DateTime? DataEnvio { get; set; }

    [DisplayFormat(DataFormatString = "mm/dd/yyyy")]
    public DateTime? DataRetificacao { get; set; }

    /// <summary>
    /// Must be exactly one of P, E, R, O, C or G; an unset char is '\0', which fails the pattern.
    /// </summary>
    [Required]
    [RegularExpression("[PEROCG]", ErrorMessage = "O campo {0} aceita apenas os caracteres P, E, R, O, C ou G")]
    public char StatusLote { get; set; }

    /// <summary>
    /// Nullable: null skips the check, otherwise only '1' or '2' pass.
    /// </summary>
    [RegularExpression("[12]", ErrorMessage = "O campo {0} aceita apenas os caracteres 1 ou 2")]
    public char? StatusResposta { get; set; }

    /// <summary>
    /// Not initialized, so it is null until assigned.
    /// </summary>
    public List<OcorrenciasCoaf> Ocorrencias { get; set; }

    [Required]
    [DisplayFormat(DataFormatString = "mm/dd/yyyy")]
    public DateTime DataCriacao { get; set; } = DateTime.Now;
}
