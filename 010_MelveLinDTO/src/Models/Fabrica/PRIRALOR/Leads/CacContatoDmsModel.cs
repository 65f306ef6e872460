/*
 * Holds one contact row with its Empresa, Revenda and Contato numbers, users, client and the
 * maker-side codes kept beside them. Dta_Contato is a non-nullable DateTime, so it reads as
 * DateTime.MinValue when never set.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class CacContatoDmsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public DateTime Dta_Contato { get; set; }
        public string? Situacao { get; set; }
        public string? Des_Contato { get; set; }
        public string? Ativo_Passivo { get; set; }
        public int Departamento { get; set; }
        public int Tipo_Contato { get; set; }
        public int Sub_Tipo_Contato { get; set; }
        /// <summary>
        /// Usuario_Abriu, Usuario_Encaminhado_Original and Usuario_Encaminhado are separate ints,
        /// and each reads as 0 when unset.
        /// </summary>
        public int Usuario_Abriu { get; set; }
        public int Usuario_Encaminhado_Original { get; set; }
        public int Usuario_Encaminhado { get; set; }
        public int Cliente { get; set; }
        public int Forma_Contato { get; set; }
        public string? Origem { get; set; }
        /// <summary>
        /// Priralor_ fields carry the maker's own codes, kept beside the DMS codes so the lead can be
        /// matched both ways.
        /// </summary>
        public string? Priralor_Lead_Code { get; set; }
        public string? Priralor_Series_Code { get; set; }
        public string? Priralor_Model_Code { get; set; }
        public string? Priralor_Version_Code { get; set; }
        public string? Priralor_Configure_Code { get; set; }
        /// <summary>
        /// An int, unlike the string codes above it, and kept apart from Forma_Contato, so both
        /// contact-form numbers are held at once.
        /// </summary>
        public int Priralor_Forma_Contato { get; set; }
    }
}
