/*
 * Carries an edited observation text of up to 2000 characters for an identified attendance.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ObservacaoAlteradaModel: DadosIdentificacaoAtendimentoModel
    {
        [MaxLength(2000)]
        public string ObservacaoAlterada { get; set; }
    }
}
