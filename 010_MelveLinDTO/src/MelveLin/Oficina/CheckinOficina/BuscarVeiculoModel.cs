/*
 * Vehicle lookup for workshop check-in: data annotations validate the request, and the response
 * starts with non-null reply and vehicle parts.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina
{
    public class BuscarVeiculoRequestModel
    {
        [Required]
        [Range(0, 999999)]
        public int Empresa { get; set; }

        [Range(0, 99)]
        public int Revenda { get; set; }

        /// <summary>
        /// MaxLength accepts null, so Placa and Chassi may be omitted; 17 matches a standard
        /// vehicle identification number.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

    }

    public class BuscarVeiculoResponseModel
    {
        public RespostaDelphiModel Resposta { get; set; } = new RespostaDelphiModel();
        public VeiculoClienteModel Veiculo { get; set; } = new VeiculoClienteModel();

    }
}
