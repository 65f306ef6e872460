/*
 * Carries a smaller set of vehicle fields, each with the same type and validation limits as the
 * same-named property of BuscaFichaSeguimentoNroOSResponseModel. A limit changed in one class
 * should be mirrored in the other so both accept the same values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosFichaSeguimentoAvaliacao
    {
        [MaxLength(7)]
        public string Placa { get; set; }

        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [MaxLength(20)]
        public string Versao { get; set; }

        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }

        /// <summary>
        /// Required on a char never fails, so '\0' passes.
        /// </summary>
        [Required]
        public char Combustivel { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        public int? Portas { get; set; }

        [MaxLength(11)]
        public string Renavam { get; set; }

        public int? KmAtual { get; set; }

        [MaxLength(10)]
        public string Cilindrada { get; set; }

        [MaxLength(8)]
        public string PotenciaMotor { get; set; }

        [MaxLength(20)]
        public string Alarme { get; set; }
    }
}
