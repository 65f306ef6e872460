using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One seller of the store-flow seller list (FuncoesGeraisUtils.MontaSQLVendedoresFAA): its
    /// availability, active sessions and the contacts of the window; PCT is the share of ContatosAte
    /// in ContatosDia, filled by the module.
    /// </summary>
    public class CacConsultaVendedores
    {
        public int Usuario { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
        public DateTime? DtaLiberacao { get; set; }
        public string Disponibilidade { get; set; }
        public int SessoesAtivas { get; set; }
        public int ContatosDia { get; set; }
        public int ContatosAte { get; set; }
        public int? MesaAtendimento { get; set; }
        public int PCT { get; set; }
    }
}
