/*
 * Extends FiltroAlterarCdtModel, so it also carries Empresa, Revenda, SituacaoLancamento, Contato
 * and NroSolicitacao. It adds Usuario and the key fields of the entry: DataInicial, NroOs,
 * NroLancamento, Mecanico and Sequencia.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ExcluirCdtModel : FiltroAlterarCdtModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public int Usuario { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataInicial { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int NroOs { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int NroLancamento { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Mecanico { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Sequencia { get; set; }
    }
}
