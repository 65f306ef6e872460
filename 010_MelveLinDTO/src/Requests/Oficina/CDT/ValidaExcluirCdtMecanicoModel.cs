/*
 * Adds the keys of an entry to Empresa, Revenda and Usuario. Only NroOs and Mecanico are Required,
 * and DataInicio defaults to DateTime.MinValue when omitted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ValidaExcluirCdtMecanicoModel: InicializaManutencaoCdtMecanicoModel
    {
        [Required]
        public int NroOs { get; set; }

        [Required]
        public int Mecanico { get; set; }

        public int Servico { get; set; }

        public int NroLancamento { get; set; }

        public string TipoServico { get; set; }

        public DateTime DataInicio { get; set; }

        public int Sequencia { get; set; }

        public string Lancamento { get; set; }
    }
}
