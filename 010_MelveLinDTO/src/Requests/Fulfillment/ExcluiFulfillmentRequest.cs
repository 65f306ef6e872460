using System;

namespace MelveLin.DTO.Requests.Fulfillment;

/// <summary>
/// Carries only the number, series, tax ID and event time of the event to delete.
/// </summary>
public sealed record ExcluiFulfillmentRequest(
 long NumeroNF, // Número da NFC-e
    string SerieNF, // Série da NFC-e
    string CGCCPF, // CNPJ/CPF do IC
    DateTime DataHoraEvento // Data/Hora do evento
);
