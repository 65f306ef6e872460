/*
 * Filter request carrying ids, a Selecionados string, an optional Departamento and a Situacao
 * code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorFiltroRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public string Selecionados { get; set; }

        public int? Departamento { get; set; }

        /// <summary>
        /// Only 'A', 'I' or 'T' pass. An unset char is '\0', which fails the whole-value match, so
        /// one of the three letters must be sent.
        /// </summary>
        [RegularExpression("[AIT]", ErrorMessage = "Valores possíveis: A -> Ativo ou I -> Inativo ou T -> Todos")]
        public char Situacao { get; set; }
    }
}
