/*
 * Wraps one Agendamento record with the caller context; Operacao is limited by its regular
 * expression to 'A' or 'I', the whole value having to match.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InserirOkModel
    {
        public int Empresa;
        public int Revenda;
        public int UsuarioAplicacao;
        [Required]
        [RegularExpression("[AI]", ErrorMessage = "O campo aceita apenas os valores 'A' (Alterar) ou 'I' (Inserir)")]
        public char Operacao;
        public AgendaEntregaVeiculosSelecionadoModel? Agendamento;
    }
}
