/*
 * The outer class has no members of its own and only hosts the nested filter type, which validates
 * Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosRequest
    {
        /// <summary>
        /// Referenced as GestaoAcessoriosRequest.GestaoAcessoriosFiltroRequest; both ranges start
        /// at 1, so an omitted field's 0 fails.
        /// </summary>
        public class GestaoAcessoriosFiltroRequest
        {
            [Required]
            [Range(1, 999999, ErrorMessage = "Empresa deve ser informada de 1 a 999999")]
            public int Empresa { get; set; }

            [Required]
            [Range(1, 99, ErrorMessage = "Revenda deve ser informada de 1 a 99")]
            public int Revenda { get; set; }
        }

    }
}
