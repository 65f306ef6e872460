using System;

namespace MelveLin.DTO.Requests.Fulfillment;

/// <summary>
/// Carries the new field values. The Original* fields name the stored event to change, so the first
/// four key fields may differ from it.
/// </summary>
public sealed record AlteraFulfillmentRequest(
    long NumeroNF, // Número da NFC-e
    string SerieNF, // Série da NFC-e
    string CGCCPF, // CNPJ/CPF do IC
    DateTime DataHoraEvento, // Data/Hora do evento
    string? DescricaoErro, // Descrição do erro
    int? Contador, // Um sequencial para que um movimento não afetar o outro, pois são únicos.
    string TipoTransacao, // Indica se o movimento refere a Natureza de Operação Saída ("S") ou Entrada ("E")
    char? Situacao, // Permite ao sistema saber se a NFC-e foi Fechada / Cancelada / Inutilizada.
    char? TipoIntegracao, // Tipo de integração transação B-Cielo L-Rede _-Nenhuma
    string? NfeChaveAcesso, // Chave de acesso da NFC-e
    int OriginalEmpresa,
    int OriginalRevenda,
    int OriginalNumeroNF,
    string OriginalSerieNF,
    string OriginalCGCCPF,
    DateTime OriginalDataHoraEvento
);
