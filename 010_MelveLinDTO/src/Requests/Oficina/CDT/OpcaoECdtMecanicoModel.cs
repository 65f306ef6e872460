/*
 * Extends OpcaoACdtMecanicoModel with Mecanico and the entry keys. Lancamento is a string here,
 * unlike the int Lancamento of GravaCdtMecanicoModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OpcaoECdtMecanicoModel: OpcaoACdtMecanicoModel
    {
        [Required]
        public int Mecanico { get; set; }

        public int Sequencia { get; set; }

        public int Servico { get; set; }

        public int NroLancamento { get; set; }

        public string TipoServico { get; set; }

        public string Lancamento { get; set; }
    }
}
