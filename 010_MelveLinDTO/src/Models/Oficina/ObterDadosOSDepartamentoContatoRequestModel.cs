using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Obter os dados de departamento e contato da Ordem de serviço
    /// </summary>
    public class ObterDadosOSDepartamentoContatoRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Tipo de SG
        /// </summary>
        [Required()]
        public int RadioTipoSg { get; set; }

        /// <summary>
        /// Número da Nota Fiscal
        /// </summary>
        [Required()]
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }
    }
}
