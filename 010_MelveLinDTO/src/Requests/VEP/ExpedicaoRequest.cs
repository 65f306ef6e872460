/*
 * Names a romaneio with credentials. Login and Senha are Required, so null or empty strings fail
 * validation, while ExibeExpedicaoBalcao is a plain char.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoRequest : DadosIdentificacaoAtendimentoModel
    {
        [Required]
        public string Login { get; set; }
        [Required]
        public string Senha { get; set; }
        [Required]
        public long Romaneio { get; set; }
        public char ExibeExpedicaoBalcao { get; set; }
    }
}
