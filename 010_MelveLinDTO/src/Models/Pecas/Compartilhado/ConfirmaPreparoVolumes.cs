/*
 * Reports whether volume preparation was confirmed for an identified attendance, with an
 * accompanying message.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ConfirmaPreparoVolumes : DadosIdentificacaoAtendimentoModel
    {
        public bool Confirmado { get; set; }

        public string Mensagem { get; set; }
    }
}
