/*
 * Holds a payment record that adds payment id, status, barcode and scheduled date to the
 * FinTituloChaveModel key. It also holds a base carrying Empresa and Revenda, range-checked by
 * digit count and mapped to the EMPRESA and REVENDA columns.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using RestSharp.Extensions;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Financeiro;

public class FinPagamentoStoneModel : FinTituloChaveModel
{
    /// <summary>
    /// Set to "B" on construction, so it is never null unless a caller or deserializer overwrites
    /// it.
    /// </summary>
    public string TipoPagamento { get; set; } = "B";

    public string IdPagamento { get; set; }
    public string StatusPagamento { get; set; }
    public string CodigoDeBarras { get; set; }
    public DateTime? DataAgendamento { get; set; }
}

public class FinParametroBaseModel
{
    [Required]
    [Range(0, 999_999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }
}
