/*
 * One numbered request with its own part and service lines. It has the same shape as
 * AutoShopOrcamentoSolicitacaoPecasServicosModel, but its lines are AutoShopOrdemServico types.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoSolicitacaoPecasServicosModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }

        public string? DesSolicitacao { get; set; }

        /// <summary>
        /// Neither list is created here, so either can be null.
        /// </summary>
        public List<AutoShopOrdemServicoPecaModel>? PecasSolicitacao { get; set; }

        public List<AutoShopOrdemServicoServicoModel>? ServicosSolicitacao { get; set; }
    }
}
