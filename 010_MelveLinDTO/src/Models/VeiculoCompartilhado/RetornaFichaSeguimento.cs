/*
 * Vehicle record: mileage, registration codes, engine and identification, build and model years,
 * doors, trim, import documents and dates, origin country and chassis, displacement, package,
 * plate and fuel. Only the two years are Required, and each is limited to 0 through 9999.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaFichaSeguimento
    {
        public int? KmAtual { get; set; }
        [MaxLength(20)]
        public string CodSegCRV { get; set; }
        [MaxLength(11)]
        public string Renavam { get; set; }
        [MaxLength(21)]
        public string Motor { get; set; }
        [MaxLength(35)]
        public string Identificacao { get; set; }
        /// <summary>
        /// Required never fails on these ints, so an unset year arrives as 0, which is inside the
        /// range and passes.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }
        public int? Portas { get; set; }
        [MaxLength(4)]
        public string Acabamento { get; set; }
        [MaxLength(18)]
        public string GuiaImportacao { get; set; }
        [MaxLength(15)]
        public string DocImportacao { get; set; }
        public DateTime? DtaGuiaImportacao { get; set; }
        public DateTime? DtaImportacao { get; set; }
        [MaxLength(20)]
        public string PaisOrigem { get; set; }
        [MaxLength(17)]
        public string ChassiPaisOrigem { get; set; }
        [MaxLength(10)]
        public string Cilindrada { get; set; }
        [MaxLength(10)]
        public string Pacote { get; set; }
        /// <summary>
        /// Placa is capped at 7 characters, so an 8-character value, such as one with a hyphen,
        /// fails validation.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }
        /// <summary>
        /// Combustivel is a nullable char here but a string in DadosManutencaoPropostaModel.
        /// </summary>
        public char? Combustivel { get; set; }

    }
}
