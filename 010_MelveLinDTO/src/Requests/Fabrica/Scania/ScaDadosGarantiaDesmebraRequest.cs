/*
 * Lists the ItensDesmembra of one IdGarantia; each item carries its product id, sequence, item,
 * request number, Tipo and quantities, with QtdRr and QtdDesmembra bounded while QtdOs and
 * VlrUnitario carry no check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaDesmebraRequest
    {
        [Required]
        [Range(1, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantia { get; set; }

        /// <summary>
        /// Required rejects a null list, but an empty list still passes.
        /// </summary>
        [Required]
        public List<ScaDadosGarantiaDesmebraItens> ItensDesmembra { get; set; }
    }

    public class ScaDadosGarantiaDesmebraItens
    {
        /// <summary>
        /// The range starts at 1, so an unset IdGarantiaProduto (0) fails, while Sequencia admits
        /// 0.
        /// </summary>
        [Required]
        [Range(1, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long IdGarantiaProduto { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Sequencia { get; set; }

        [Required]
        [Range(1, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Item { get; set; }

        public double QtdOs { get; set; }

        /// <summary>
        /// 0d selects the double overload, so a fractional value such as 2.5 passes and -0.5 fails.
        /// </summary>
        [Required]
        [Range(0d, 99999999.999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.999.")]
        public double QtdRr { get; set; }

        [Required]
        [Range(0d, 99999999.999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.999.")]
        public double QtdDesmembra { get; set; }

        public double VlrUnitario { get; set; }

        [Required]
        [RegularExpression(@"[PS]", ErrorMessage = "P -> Peça S -> Serviço")]
        public char Tipo { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
    }
}
