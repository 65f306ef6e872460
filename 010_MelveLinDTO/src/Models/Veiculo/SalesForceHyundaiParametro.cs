/*
 * Holds settings read from named columns for an Empresa and a Revenda. SalesForceModel declares
 * only nested types, so inheriting it adds no properties and these properties are the whole state.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SalesForceHyundaiParametro : SalesForceModel
    {
        /// <summary>
        /// Empresa and Revenda are strings here and carry no ColumnBeltaro attribute, unlike the
        /// properties below.
        /// </summary>
        public string Empresa { get; set; }
        public string Revenda { get; set; }
        /// <summary>
        /// ColumnBeltaro maps each property to its column name, so renaming a property does not
        /// change the mapping.
        /// </summary>
        [ColumnBeltaro("CL_NUMERO_DN")]
        public string NumeroDn { get; set; }
        [ColumnBeltaro("CL_API_ATIVA")]
        public string ApiIntegradorAtiva { get; set; }
        [ColumnBeltaro("CL_LOG_ATIVO")]
        public string ApiIntegradorLogAtivo { get; set; }
        [ColumnBeltaro("CL_SECRET_ID")]
        public string ApiIntegradorSecretId { get; set; }
        [ColumnBeltaro("CL_CLIENT_ID")]
        public string ApiIntegradorClientId { get; set; }
        [ColumnBeltaro("CL_PATHLOG")]
        public string ApiIntegradorPathlog { get; set; }
        [ColumnBeltaro("CL_URL")]
        public string ApiIntegradorUrl { get; set; }
    }
}
