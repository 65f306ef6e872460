using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Filter of the store-flow seller list: company, branch, the contact window, the list option
    /// (OpcaoFiltro) and whether phone contacts count.
    /// </summary>
    public class FiltroCacConsultaVendedores
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DtaInicio { get; set; }
        public DateTime? DtaFim { get; set; }
        public int OpcaoFiltro { get; set; }
        public bool ConsideraTelefoneContatos { get; set; }
    }
}
