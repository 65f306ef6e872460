using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Key of one tool movement (OFI_MOVIMENTO_FERRAMENTA): company, dealer, tool and movement
    /// date.
    /// </summary>
    public class GetMovimentoFerramenta
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Ferramenta { get; set; }
        public DateTime DtaMovimento { get; set; }
    }
}
