using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Adds the part and its priority counter to the service identification.
    /// </summary>
    public class DadosIdentificacaoPecaModel : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// CONTADOR QUE IDENTIFICA A PRIORIDADE DA PECA DENTRO DO ATENDIMENTO ATUAL
        /// </summary>
        public int? ContadorItem { get; set; }

        /// <summary>
        /// INDICA O BARRAS DA PEÇA CADASTRADA NO LAYOUT DE X.X.X
        /// </summary>
        public int ItemEstoque { get; set; }
    }
}
