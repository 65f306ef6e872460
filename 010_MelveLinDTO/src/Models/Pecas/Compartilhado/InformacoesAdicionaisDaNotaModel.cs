using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Carries only the continuous-form observation of the invoice, up to 4000 characters.
    /// </summary>
    public class InformacoesAdicionaisDaNotaModel : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// Observação em Formulário Contínuo da nota fiscal
        /// </summary>
        [MaxLength(4000)]
        public string ObservacaoCapaNota { get; set; }
    }
}
