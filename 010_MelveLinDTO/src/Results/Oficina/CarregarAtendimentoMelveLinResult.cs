/*
 * Bundles the client, the vehicle record and the request text to load one attendance.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Results.Oficina;

public class CarregarAtendimentoMelveLinResult
{
    public BuscaClienteAtendimentoBalcaoModel DadosCliente { get; set; }
    public OfiFichaSeguimento DadosVeiculo { get; set; }
    public string Solicitacao { get; set; }
}
