/*
 * Cancels an order identified by company, dealership, contact and NroOS, with a reason. The two
 * Pergunta fields pass prompt answers as strings.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.DTO.Requests.Oficina.OrdemServico;

public class CancelarOrdemServicoRequest
{
    public int Usuario { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroOS { get; set; }
    public string Motivo { get; set; }
    public string PerguntaConfirmaCancelamento { get; set; }
    public string PerguntaGerarNFSaidaVeiculo { get; set; }
}
