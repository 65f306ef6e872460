/*
 * Request, response and lookup shapes for integrations: the request takes company and dealership,
 * each from 0 to 9999, and the response maps integration rows by column name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class ObterIntegracoesRequestModel
    {
        [Required]
        [Range(0, 9999,ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class ObterIntegracoesResponseModel
    {
        /// <summary>
        /// Id is nullable, so it can hold a null ID_INTEGRACAO value, unlike the required int in
        /// the lookup model.
        /// </summary>
        [Column("ID_INTEGRACAO")]
        public int? Id { get; set; }
        [Column("NOME_INTEGRACAO")]
        public string NomeIntegracao { get; set; }

    }

    public class PecIntegracoesLoockUpModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int IdIntegracao { get; set; }

        [Required]
        [MaxLength(40)]
        public string Integracao { get; set; }
    }
}
