using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
    {
    /// <summary>
    /// Filter for the warranty parts query.
    /// </summary>
    public class BuscaConPecasGarantiaRequestModel
        {
        [Required]
        [Column("EMPRESA_REVENDA")]
        public String EmpresaRevenda { get; set; }

        /// <summary>
        /// The dates and order number are nullable so that Required rejects them when they are
        /// absent.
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
        /// Range passes when null, so the filter can be left out.
        /// </summary>
        [Range(0, 1, ErrorMessage = "Tipo de Garantia só pode ser colocado (0 = Normal --> 1 = Remessa Antecipada)")]
        [Column("TIPO_GARANTIA")]
        public int? TipoGarantia { get; set; }

        /// <summary>
        /// RangeAttribute does not check list items, so values outside 0 to 3 in this list pass
        /// validation.
        /// </summary>
        [Range(0, 3, ErrorMessage = "Armazém só pode ser colocado (0 = JuizdeFora --> 1 = Campinas --> 2 = SaoBernardo --> 3 = Sucatear)")]
        public List<int> Armazem { get; set; }
        }
    }
