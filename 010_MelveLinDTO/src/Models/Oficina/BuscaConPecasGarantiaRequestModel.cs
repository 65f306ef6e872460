/*
 * Request model for a parts warranty search, checked by DataAnnotations attributes before use. The
 * company and dealer code, both dates and the order number are required, and the warranty type is
 * limited to 0 or 1. Armazem is a list of codes, so it uses a nested RangeAttribute subclass that
 * applies the 0 to 3 bound to each item.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
    {
    public class BuscaConPecasGarantiaRequestModel
        {
        [Required]
        [Column("EMPRESA_REVENDA")]
        public String EmpresaRevenda { get; set; }

        /// <summary>
        /// The type is nullable, so Required is what rejects a missing date; a default non-nullable
        /// DateTime would always pass.
        /// </summary>
        [Required]
        [Column("DTAINICIAL")]
        public DateTime? DtaInicial { get; set; }

        [Required]
        [Column("DTAFINAL")]
        public DateTime? DtaFinal { get; set; }

        [Required]
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// RangeAttribute passes a null value, so leaving TipoGarantia unset is valid and only 0 or
        /// 1 are accepted when present.
        /// </summary>
        [Range(0, 1, ErrorMessage = "Tipo de Garantia só pode ser colocado (0 = Normal --> 1 = Remessa Antecipada)")]
        [Column("TIPO_GARANTIA")]
        public int? TipoGarantia { get; set; }

        /// <summary>
        /// Each item in this list is checked against 0 to 3; a null list passes
        /// validation.
        /// </summary>
        [ItensRange(0, 3, ErrorMessage = "Armazém só pode ser colocado (0 = JuizdeFora --> 1 = Campinas --> 2 = SaoBernardo --> 3 = Sucatear)")]
        public List<int> Armazem { get; set; }

        /// <summary>
        /// A plain RangeAttribute cannot check a List&lt;int&gt;, so this subclass checks the items
        /// one by one.
        /// </summary>
        private sealed class ItensRangeAttribute : RangeAttribute
            {
            public ItensRangeAttribute(int minimum, int maximum) : base(minimum, maximum) { }

            public override bool IsValid(object value)
                {
                var itens = value as IEnumerable<int>;
                // Any value that is not a sequence of ints, including null, falls back to the
                // ordinary single-value range check.
                if (itens == null) return base.IsValid(value);
                // Stops at the first item outside the range, so [0, 2, 5] fails at 5. An empty
                // list has no items to check and passes.
                foreach (var item in itens)
                    if (!base.IsValid(item)) return false;
                return true;
                }
            }
        }
    }
