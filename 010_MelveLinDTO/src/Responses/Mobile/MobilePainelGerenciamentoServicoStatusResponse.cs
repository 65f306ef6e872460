/*
 * Lists the service-panel statuses as two lists, Status and StatusAguardando, each starting empty.
 * Each item carries an id, description, colour and movement type.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class MobilePainelGerenciamentoServicoStatusResponse
{
    public List<MobilePainelGerenciamentoServicoStatusItemResponse> Status { get; set; } = new List<MobilePainelGerenciamentoServicoStatusItemResponse>();
    /// <summary>
    /// Kept apart from Status; both start empty, so clients get [] rather than null.
    /// </summary>
    public List<MobilePainelGerenciamentoServicoStatusItemResponse> StatusAguardando { get; set; } = new List<MobilePainelGerenciamentoServicoStatusItemResponse>();
}

public class MobilePainelGerenciamentoServicoStatusItemResponse
{
    public int Id { get; set; }
    public string Descricao { get; set; }
    public string Cor { get; set; }
    public int TipoMovimentacao { get; set; }
}
