/*
 * Returns a buttons object, success and warning messages, and lists of services and of parts
 * (CarregaInfoPecasOsModel) for an order-closing call.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class FecharOsResult
    {
        public ListaBotõesTelaManutencaoOrdemServico Botoes { get; set; }
        public string MensagemSucesso { get; set; }
        public string MensagemAlerta { get; set; }
        public List<CarregaInfoServicoOsModel> ListaServicos { get; set; }
        public List<CarregaInfoPecasOsModel> ListaPecas { get; set; }
    }
}
