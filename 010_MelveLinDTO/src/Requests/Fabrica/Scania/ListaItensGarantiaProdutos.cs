/*
 * Carries one entry of a product item list: range checks bound IdGarantia, Sequencia and
 * NroSolicitacao, and a pattern restricts Tipo, while the nullable company, item, quantity and
 * value fields go unchecked.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ListaItensGarantiaProdutos
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantia { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Sequencia { get; set; }
        public int? Empresa { get; set; }
        public int? Item { get; set; }
        public double? QtdOs { get; set; }
        public double? QtdRr { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
        public double? VlrUnitario { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only P or S is accepted.
        /// </summary>
        [RegularExpression(@"[PS]")]
        public char Tipo { get; set; }
    }
}
