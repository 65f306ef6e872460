/*
 * Groups the calculation inputs into one immutable record that compares by value.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// When omitted, Tipo defaults to an empty string and TipoDataOs to null.
/// </summary>
public record CalculaCustoContabilData(int Empresa, int Revenda, string Veiculo, string Formula, DateTime DataProcessamento, string Tipo ="", char? TipoDataOs = null);
