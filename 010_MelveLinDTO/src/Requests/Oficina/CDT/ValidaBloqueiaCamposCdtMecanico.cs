/*
 * Adds Opcao, a bool Situacao, and an optional Lancamento and SituacaoGrid to Empresa, Revenda and
 * Usuario. Required on the bool Situacao cannot reject an omitted value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ValidaBloqueiaCamposCdtMecanico : InicializaManutencaoCdtMecanicoModel
    {
        public string Opcao { get; set; }
        [Required]
        public bool Situacao { get; set; }
        public int? Lancamento { get; set; }

        public char? SituacaoGrid { get; set; }
    }
}
