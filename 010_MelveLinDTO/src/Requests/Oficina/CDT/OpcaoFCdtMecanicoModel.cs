/*
 * Only Data is added as Required; Sequencia defaults to 0 when omitted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OpcaoFCdtMecanicoModel: InicializaManutencaoCdtMecanicoModel
    {
        [Required]
        public DateTime Data { get; set; }

        public int Sequencia { get; set; }
    }
}
