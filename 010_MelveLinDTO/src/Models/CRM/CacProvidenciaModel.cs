/*
 * Carries the values of one providence record as plain properties, with no validation or column
 * mapping. Flags such as Reclamacao and VendaPerdida travel as strings rather than chars.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class CacProvidenciaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Usuario { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public int FormaContato { get; set; }
        public int FormaNovoContato { get; set; }
        public string DescricaoProvidencia { get; set; }
        /// <summary>
        /// Only the two dates are nullable, so an unset date stays null while unset numbers arrive
        /// as 0.
        /// </summary>
        public DateTime? DataNovoContato { get; set; }
        public int Motivo { get; set; }
        public string TentativaValida { get; set; }
        public string VendaPerdida { get; set; }
        public string AgendaTipoProvidencia { get; set; }
        public string Reclamacao { get; set; }
        public string Justificativa { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public string Atividade { get; set; }
    }
}
