/*
 * Plain carrier with no validation attributes: Empresa, Revenda and Cliente name the lookup, the
 * other scalars carry options, and DadosFatClienteVendedor holds the result rows.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class BuscaVendedorClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string SelVendedorCampanha { get; set; }
        public bool EncaminharContatoUsuario { get; set; }
        public int TipoEncaminhamento { get; set; }
        public int PrioridadeEncaminhamento { get; set; }
        public int UltimoUsuario { get; set; }
        public string ListaDepartamentos { get; set; }

        /// <summary>
        /// No initializer, so this stays null until a caller assigns a list.
        /// </summary>
        public List<FatClienteVendedorModel> DadosFatClienteVendedor { get; set; }
    }
}
