/*
 * Inherits Empresa, Revenda and Usuario from InicializaManutencaoCdtMecanicoModel and adds the
 * entry keys. Only NroOs, NroLancamento and DataCdt are marked Required; Mecanico, Servico and the
 * strings may be left at 0 or null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ExcluirManutencaoCdtMecanicoModel: InicializaManutencaoCdtMecanicoModel
    {
        [Required]
        public int NroOs { get; set; }

        [Required]
        public int NroLancamento { get; set; }

        public int NroSolicitacao { get; set; }

        public int Servico { get; set; }

        public string TipoServico { get; set; }

        public int Sequencia { get; set; }

        [Required]
        public DateTime DataCdt { get; set; }

        public int Mecanico { get; set; }

        public string CodigoServico { get; set; }

    }
}
