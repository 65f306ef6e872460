/*
 * NroOs, a decimal Valor, and the TipoServico, MaoDeObra and ModeloServico strings over Empresa
 * and Revenda; none of these is marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ValidaValorCdtMecanicoModel: BaseManutencaoCdtMecanicoModel
    {
        public int NroOs { get; set; }

        public decimal Valor { get; set; }

        public string TipoServico { get; set; }

        public string MaoDeObra { get; set; }

        public string ModeloServico { get; set; }
    }
}
