/*
 * Selection filter by Empresa and Marca that extends BuscaSelRegistro; only Empresa carries
 * validation.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroFamiliaMarcaModel : BuscaSelRegistro
    {
        /// <summary>
        /// Range allows 0 through 999999. Required never fails on a non-nullable int, because an
        /// unset value is 0, not null.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        public string Marca { get; set; }

    }


}
