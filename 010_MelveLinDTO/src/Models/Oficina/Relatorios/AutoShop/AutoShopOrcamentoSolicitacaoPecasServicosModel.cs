/*
 * One numbered request, identified by Empresa, Revenda, Contato and NroSolicitacao, with its own
 * part and service lines.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoSolicitacaoPecasServicosModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }

        public string? DesSolicitacao { get; set; }

        /// <summary>
        /// Neither list is created here, so either can be null.
        /// </summary>
        public List<AutoShopOrcamentoPecaModel>? PecasSolicitacao { get; set; }

        public List<AutoShopOrcamentoServicoModel>? ServicosSolicitacao { get; set; }
    }
}
