/*
 * Adds to the attendance identification optional web intermediary and web seller codes, limited to
 * 0 to 99999999 and 0 to 9999999.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class VendasWebModel : DadosIdentificacaoAtendimentoModel
    {
        [Range(0, 99999999)]
        public int? CodigoIntermediadorWeb { get; set; }

        /// <summary>
        /// PN - Cod Vend.Web
        /// </summary>
        [Range(0, 9999999)]
        public int? CodigoVendedorWeb { get; set; }
    }
}
