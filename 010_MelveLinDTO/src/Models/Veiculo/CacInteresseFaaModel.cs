using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the CAC_INTERESSE_FAA table.
    /// </summary>
    public class CacInteresseFaaModel
    {
        /// <summary>
        /// Column INTERESSE of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Code identifier of the interest.
        /// </summary>
        [Required]
        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public int Interesse { get; set; }
        /// <summary>
        /// Column EMPRESA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column REVENDA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Code identifier of the dealer.
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        /// <summary>
        /// Column CONTATO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Code contact.
        /// </summary>
        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }
        /// <summary>
        /// Column ANO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle year of natrural vehicle year tyoe to be interested.
        /// </summary>
        [Range(1, 9999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
        public int Ano { get; set; }
        /// <summary>
        /// Column MODELO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Description of the actual model of the vehicle.
        /// </summary>
        [StringLength(20, MinimumLength = 0)]
        public string Modelo { get; set; }
        /// <summary>
        /// Column MARCA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle brand code.
        /// </summary>
        [StringLength(4, MinimumLength = 0)]
        public string Marca { get; set; }
        /// <summary>
        /// Column COMBUSTIVEL of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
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
        /// `O` - Other.
        ///
        /// `T` - LPG/Ethanol/Petrol.
        ///
        /// `S` - LPG.
        /// </summary>
        [RegularExpression(@"[BGADOTS]", ErrorMessage = "B -> Bi-Combustível G -> Gasolina A -> Álcool D -> Diesel O -> Outros T -> GNV/Álcool/Gasolina S -> Gás")]
        public char? Combustivel { get; set; }
        /// <summary>
        /// Column DES_FAMILIA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle family description.
        /// </summary>
        [StringLength(30, MinimumLength = 0)]
        public string DesFamilia { get; set; }
        /// <summary>
        /// Column VEI_NOVO_USADO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle condition.
        ///
        /// `N` - new.
        ///
        /// `U` - used.
        ///
        /// `C` - corporate.
        /// </summary>
        [RegularExpression(@"[NUC]", ErrorMessage = "N -> Novo U -> Usado C -> Corporativo")]
        public char? VeiNovoUsado { get; set; }
        /// <summary>
        /// Column DES_MODELO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle model description.
        /// </summary>
        [StringLength(100, MinimumLength = 0)]
        public string DesModelo { get; set; }
        /// <summary>
        /// Column DES_PROVIDENCIA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Providence make by sales force.
        /// </summary>
        [StringLength(2000, MinimumLength = 0)]
        public string DesProvidencia { get; set; }
        /// <summary>
        /// Column POSSIBILIDADE_FECHAR of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Sales force assessment of close the sale probability
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int PossibilidadeFechar { get; set; }
        /// <summary>
        /// Column DES_POSS_FECHAR of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Description of close sale probability.
        ///
        /// `C` - closed.
        ///
        /// `J` - runaway indentified.
        ///
        /// `P` - in the process.
        /// </summary>
        [StringLength(100, MinimumLength = 0)]
        public string DesPossibilidadeFechar { get; set; }
        /// <summary>
        /// Column FAMILIA of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle family.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int Familia { get; set; }
        /// <summary>
        /// Column DEPARTAMENTO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Sales department identifier.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int Departamento { get; set; }
        /// <summary>
        /// Column COR of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Vehicle color.
        /// </summary>
        [StringLength(10, MinimumLength = 0)]
        public string Cor { get; set; }
        /// <summary>
        /// Column DTA_PREVISAO of CAC_INTERESSE_FAA table mapped in the CacInteresseFaaModel.
        ///
        /// Forecast for the delivery.
        /// </summary>
        public DateTime? DtaPrevisao { get; set; }
    }
}
