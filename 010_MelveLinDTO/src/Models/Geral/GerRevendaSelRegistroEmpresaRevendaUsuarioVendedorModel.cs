/*
 * Extends BuscaSelRegistro with Empresa, Revenda, Usuario and a MultiplaEscolha flag for a
 * selection lookup.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerRevendaSelRegistroEmpresaRevendaUsuarioVendedorModel : BuscaSelRegistro
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }


        /// <summary>
        /// Accepts 0 to 99, so a value such as 100 fails validation.
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public bool MultiplaEscolha { get; set; }

    }
}
