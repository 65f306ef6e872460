/*
 * Maps the SERVICO_EXTERNO, SERVICO_INTERNO, SERVICO_GARANTIA and SERVICO_REVISAO integer columns
 * of one query row onto properties of the same name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class OSResultModel
    {
        [Column("SERVICO_EXTERNO")]
        public int ServicoExterno { get; set; }

        [Column("SERVICO_INTERNO")]
        public int ServicoInterno { get; set; }

        [Column("SERVICO_GARANTIA")]
        public int ServicoGarantia { get; set; }

        [Column("SERVICO_REVISAO")]
        public int ServicoRevisao { get; set; }
    }
}
