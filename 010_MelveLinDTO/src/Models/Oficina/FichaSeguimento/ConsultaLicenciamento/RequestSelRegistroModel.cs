/*
 * Request carrying an Empresa code and a Selecionados string, with no rule in this code on how
 * that string is formatted.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaLicenciamento
{
    public class RequestSelRegistroModel
    {
        #region * Propriedades *

        /// <summary>
        /// Range bounds the value to 0 through 999999; 1000000 fails with the given message. An
        /// omitted value binds as 0, which passes.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo 6 digitos")]
        [Required]
        public int Empresa { get; set; }

        public String Selecionados { get; set; }


        #endregion
    }
}
