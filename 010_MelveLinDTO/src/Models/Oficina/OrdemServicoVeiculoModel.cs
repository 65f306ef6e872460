/*
 * Four validated columns. Required never rejects these value types, so an omitted DtaEmissao
 * arrives as DateTime.MinValue and passes. Range still bounds Empresa, Revenda and NroOs from 0 up
 * to 6, 2 and 7 digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OrdemServicoVeiculoModel
    {
        #region [Colunas]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        public DateTime DtaEmissao { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        #endregion
    }
}
