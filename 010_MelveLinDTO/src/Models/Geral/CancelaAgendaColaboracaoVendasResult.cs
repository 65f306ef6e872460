/*
 * Result of a cancel call: a success flag and an optional alert message.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CancelaAgendaColaboracaoVendasResult
    {
        public bool Result { get; set; }

        public string MensagemAlerta { get; set; }

    }
}
