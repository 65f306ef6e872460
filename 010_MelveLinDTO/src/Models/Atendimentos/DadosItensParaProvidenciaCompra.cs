using System.Collections.Generic;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Result of gathering items for a purchase request, with a message and flags for the user.
    /// </summary>
    public class DadosItensParaProvidenciaCompra
    {
        /// <summary>
        /// Contém a Lista de Itens para Providência de Compra
        /// </summary>
        public List<ProvidenciaItemAtendimentoModel> ListaItensParaProvidenciaCompra { get; set; }

        /// <summary>
        /// Indica a Mensagem Retornada ao Usuário
        /// </summary>
        public string Mensagem { get; set; }

        /// <summary>
        /// Indica se o Atendimento Possui Algum Item com Estoque
        /// </summary>
        public bool AtendimentoPossuiItemComEstoque { get; set; }

        /// <summary>
        /// Indica se o Atendimento Possui Algum Item com Providência de Compra
        /// </summary>
        public bool PossuiItemComProvidencia { get; set; }
    }
}
