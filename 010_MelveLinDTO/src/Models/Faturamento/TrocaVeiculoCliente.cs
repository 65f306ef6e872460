using MelveLin.DTO.Models.Oficina;
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de retorno para troca veículo cliente
    /// </summary>
    public class TrocaVeiculoCliente
    {
        /// <summary>
        /// Vehicle data together with the flags that drive the vehicle exchange screen.
        /// </summary>
        public ObterVeiculoChassiResult Dados { get; set; }
        public ControleTelaTrocaVeiculos ControleTela { get; set; }
    }

    /// <summary>
    /// Enabled and visible state of the vehicle exchange screen's controls.
    /// </summary>
    public class ControleTelaTrocaVeiculos
    {
        /// <summary>
        /// Enable do botão classifica condição
        /// </summary>
        public bool BotaoClassificaCondicaoHabilitado { get; set; }

        /// <summary>
        /// Visible do botão classifica condição
        /// </summary>
        public bool BotaoClassificaCondicaoVisivel { get; set; }

        /// <summary>
        /// Index do radiogroup Sistemática ou Manutenção VW
        /// 0 - Sistemática
        /// 1 - Manutenção
        /// </summary>
        public char? RadioGrupoManutencaoVwIndex { get; set; }

        /// <summary>
        /// Visible do radiogroup Sistemática ou Manutenção VW
        /// </summary>
        public bool RadioGrupoManutencaoVwVisivel { get; set; }
    
        /// <summary>
        /// Visual da aba de solicitações
        /// </summary>
        public bool TabSolicitacoesRennotiaServiceMeasureVisible { get; set; }
    }
}
