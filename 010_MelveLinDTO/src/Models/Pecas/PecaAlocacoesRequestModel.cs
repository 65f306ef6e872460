/*
 * Adds an optional stock item and a nullable checkbox flag to the base attendance identifier.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecaAlocacoesRequestModel : IdentificadorBaseAtendimentoModel
    {
        public int? ItemEstoque { get; set; }
        public bool? CheckBoxOSCanceladas { get; set; }
    }
}
