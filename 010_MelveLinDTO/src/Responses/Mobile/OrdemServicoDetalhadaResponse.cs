using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Holds service-order details: complaints, deductible and withheld-tax amounts, and client
/// address, phone and emission date, all as strings.
/// </summary>
public class OrdemServicoDetalhadaResponse
{
    public List<ReclamacoResponse> Reclamacoes { get; set; }
    public FranquiaResponse Franquia { get; set; }
    public string EnderecoCliente { get; set; }
    public IcmsRetidoResponse IcmsRetido { get; set; }
    public string DataEmissao { get; set; }
    public string TelefoneCliente { get; set; }
}
