using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST tables.
    /// </summary>
    public class BolsaVeiculoModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the VeiBolsaVeiculoModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column PLACA of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the VeiBolsaVeiculoModel.
        ///
        /// Vehicle identifier.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }
    }

    /// <summary>
    /// Model base do model de VEI_BOLSA_VEICULO e VEI_BOLSA_VEICULO_HIST
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class BolsaVeiculoBaseModel : BolsaVeiculoModel
    {
        /// <summary>
        /// Column REVENDA_ORIGEM of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Dealer identifier.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_ORIGEM")]
        public int RevendaOrigem { get; set; }
        /// <summary>
        /// Column PROPRIETARIO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Code identifier of the owner of the vehicle
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("PROPRIETARIO")]
        public int Proprietario { get; set; }
        /// <summary>
        /// Column COR of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Vehicle color.
        /// </summary>
        [MaxLength(10)]
        [Column("COR")]
        public string? Cor { get; set; }
        /// <summary>
        /// Column MODELO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Vehicle model.
        /// </summary>
        [MaxLength(20)]
        [Column("MODELO")]
        public string? Modelo { get; set; }
        /// <summary>
        /// Column FAMILIA of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Vehicle family.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("FAMILIA")]
        public int Familia { get; set; }
        /// <summary>
        /// Column SITUACAO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Situation of vehicle.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        /// <summary>
        /// Column ANO_MODELO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Modelo year of vehicle.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }
        /// <summary>
        /// Column COMBUSTIVEL of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Vehicle fuel type.
        ///
        /// `B` - Flex fuel.
        ///
        /// `G` - Gasoline.
        ///
        /// `A` - Ethanol.
        ///
        /// `D` - Diesel.
        ///
        /// `O` - Other
        ///
        /// `T` - LPG/Ethanol/Petrol.
        ///
        /// `S` - LPG
        /// </summary>
        [Required]
        [Column("COMBUSTIVEL")]
        public char Combustivel { get; set; }
        /// <summary>
        /// Column DTA_BOLSA of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Publication date.
        /// </summary>
        [Required]
        [Column("DTA_BOLSA")]
        public DateTime DtaBolsa { get; set; }
        /// <summary>
        /// Column VAL_PRETENDIDO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Estimated price.
        /// </summary>
        [Required]
        [Column("VAL_PRETENDIDO")]
        public decimal ValPretendido { get; set; }
        /// <summary>
        /// Column ANO_FABRICACAO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Fabrication year of vehicle.
        /// </summary>
        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }
        /// <summary>
        /// Column DES_VEICULO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Note about vehicle.
        /// </summary>
        [MaxLength(40)]
        [Column("DES_VEICULO")]
        public string? DesVeiculo { get; set; }
        /// <summary>
        /// Column DTA_AQUISICAO of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Date of purchase of vehicle.
        /// </summary>
        [Column("DTA_AQUISICAO")]
        public DateTime? DtaAquisicao { get; set; }
        /// <summary>
        /// Column KILOMETRAGEM of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Vehicle mileage.
        /// </summary>
        [Column("KILOMETRAGEM")]
        public int? Kilometragem { get; set; }
        /// <summary>
        /// Column ELEGIVEL_RENAULT of VEI_BOLSA_VEICULO and VEI_BOLSA_VEICULO_HIST table mapped in the BolsaVeiculoBaseModel.
        ///
        /// Automaticaly setted if vehicle is elegible renault
        /// 
        /// `S` -Yes
        /// 
        /// `N` - No
        /// </summary>
        [Column("ELEGIVEL_RENAULT")]
        public char? ElegivelRenault { get; set; }
    }
}
