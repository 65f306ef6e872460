/*
 * Describes one occurrence within a COAF batch, keyed by Lote and SeqOcorrencia, which
 * EnquadramentosCoaf and EnvolvidosCoaf repeat to attach their rows. It identifies the Titulo,
 * Duplicata, Cliente and location, and holds the credit amount plus optional ValorDeb, ValorProv
 * and ValorProp. Text fields have length limits and most numbers have ranges starting at 1, so
 * zero or empty values fail.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class OcorrenciasCoaf
{
    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999")]
    public long Lote { get; set; }

    [Required]
    [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999")]
    public int SeqOcorrencia { get; set; }

    /// <summary>
    /// Up to 14 digits held as a number, so leading zeros are not kept.
    /// </summary>
    [Required]
    [Range(1, 99999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999999999999")]
    public long CpfCnpjComunic { get; set; }


    [Required]
    [StringLength(80, MinimumLength = 1, ErrorMessage = "O campo {0} aceita no máximo 80 e mínimo 1 caractere(s) alfanumérico(s)")]
    public string NroOcorrencia { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int Revenda { get; set; }

    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 9999999999")]
    public long Titulo { get; set; }

    /// <summary>
    /// Length 1 or 2; an empty string already fails Required.
    /// </summary>
    [Required]
    [StringLength(2, MinimumLength = 1, ErrorMessage = "O campo {0} aceita no máximo 2 caracteres alfanuméricos")]
    public string Duplicata { get; set; }

    [Required]
    [Range(1, 99999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999999")]
    public int Cliente { get; set; }

    [Required]
    [StringLength(2, MinimumLength = 1, ErrorMessage = "O campo {0} aceita no máximo 2 e mínimo 1 caractere(s) alfanumérico(s)")]
    public string Tipo { get; set; }

    [Required]
    [StringLength(100, MinimumLength = 1, ErrorMessage = "O campo {0} aceita no máximo 100 e no mínimo 1 caractere(s)")]
    public string Municipio { get; set; }

    /// <summary>
    /// Exactly two characters, without the state list that AtualizarReceitasModel.UF applies, so
    /// "XX" passes.
    /// </summary>
    [Required]
    [StringLength(2, MinimumLength = 2, ErrorMessage = "O campo {0} aceita no máximo 2 e mínimo 2 caracteres alfanuméricos")]
    public string Uf { get; set; }

    [Required]
    public decimal ValorCred { get; set; }

    public decimal? ValorDeb { get; set; }

    public decimal? ValorProv { get; set; }

    public decimal? ValorProp { get; set; }

    /// <summary>
    /// An unset char is '\0', which fails the pattern, so S or N must be set explicitly.
    /// </summary>
    [Required]
    [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N")]
    public char Retificada { get; set; }

    public string Detalhamento { get; set; }

    /// <summary>
    /// Neither list is initialized; both stay null until assigned.
    /// </summary>
    public List<EnquadramentosCoaf> Enquadramentos { get; set; }

    public List<EnvolvidosCoaf> Envolvidos { get; set; }

    /// <summary>
    /// Both fact dates default to the local time at construction; explicitly setting null fails
    /// Required.
    /// </summary>
    [Required]
    [DisplayFormat(DataFormatString = "mm/dd/yyyy")]
    public DateTime? DataInicioFato { get; set; } = DateTime.Now;

    [Required]
    [DisplayFormat(DataFormatString = "mm/dd/yyyy")]
    public DateTime? DataFimFato { get; set; } = DateTime.Now;
}
