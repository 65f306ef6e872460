/*
 * Adds the Range-checked ints Empresa and Revenda to whatever BuscaSelRegistro supplies. Neither
 * has Required, which for ints would never reject anyway.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSelRegistroModel : BuscaSelRegistro
    {
        #region [CHAVE]

        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        #endregion
    }
}
