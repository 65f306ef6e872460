/*
 * Immutable query filter with optional NumeroNF, SerieNF, CGCCPF and date bounds, plus a required
 * Situacao.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fulfillment;

/// <summary>
/// Being a positional record, two instances are equal when all six values match.
/// </summary>
public sealed record ObterFulfillmentRequest(
    long? NumeroNF,
    string? SerieNF,
    string? CGCCPF,
    char Situacao,
    DateTime? DataInicio,
    DateTime? DataFim);
