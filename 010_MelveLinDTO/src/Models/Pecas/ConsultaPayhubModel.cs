using MelveLin.DTO.Models.Geral;
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Payment-hub query; Contato and NroOs are optional narrowing keys.
    /// </summary>
    public class ConsultaPayhubModel : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// Both are long to hold wide numbers.
        /// </summary>
        public long? Contato { get; set; }
        public long? NroOs { get; set; }

        /// <summary>
        /// I = Interno <br/>
        /// E = Externo <br/>
        /// R = Retorno Garantia <br/>
        /// G = Garantia <br/>
        /// F = Funilaria, Pintura e Mecânica <br/>
        /// B = Bancada
        /// </summary>
        [RegularExpression(@"^([BEIFGR]\b)|^([IERG](([1-9][0-9]{0,4}|99999))$)", ErrorMessage = "Escolha o tipo de serviço")]
        public string TipoServicoOS { get; set; }

    }
}
