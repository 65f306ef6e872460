/*
 * Declares the shared fields for an invoice issue request and two subclasses that differ only in
 * how DataProcessamento is typed.
 */
using System;

namespace MelveLin.DTO.Model
{
    public class EmiteNotaFrenteCaixaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? LoginUsuario { get; set; }
        public int Usuario { get; set; }
        public string? HabilitaMonitor { get; set; }
        public string? Marca { get; set; }
        public long Contato { get; set; }
        public string? Tipo { get; set; }
        public string? EmiteClienteSemEmail { get; set; }
        public string? NotaSeparada { get; set; }
    }

    public class EmiteNotaFrenteCaixaModel: EmiteNotaFrenteCaixaBaseModel
    {
        /// <summary>
        /// As a non-nullable DateTime, an unset value here is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataProcessamento { get; set; }
      
    }

    public class EmiteNotaFiscalModel: EmiteNotaFrenteCaixaBaseModel
    {
        /// <summary>
        /// Kept as a nullable string, so turning it into a date is left to whoever reads it.
        /// </summary>
        public string? DataProcessamento { get; set; }
    }
    
}
