/*
 * Flat record of one revenda used where fiscal, address, tax and payment settings are needed
 * together; every field is a plain property with no checks.
 */
namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Dados da revenda lidos de GER_REVENDA: identificação fiscal, endereço, cliente que
    /// representa a revenda, alíquotas de PIS/COFINS e credenciais do PayHub.
    /// </summary>
    public class DadosRevendaModel
    {
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
        public string Cnae { get; set; }
        public string Cnpj { get; set; }
        public string Endereco { get; set; }
        /// <summary>
        /// Nro is nullable, unlike NroEndereco in DadosEnderecoRevendaModel, so a missing street
        /// number stays null instead of zero.
        /// </summary>
        public int? Nro { get; set; }
        public string Complemento { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        /// <summary>
        /// Cep is a string here, unlike the int CEP in CEPFiltro, so leading zeros are kept.
        /// </summary>
        public string Cep { get; set; }
        public string Bairro { get; set; }
        /// <summary>
        /// PctPis and PctCofins are nullable doubles; null means no rate is stored, which is
        /// distinct from a zero rate.
        /// </summary>
        public double? PctPis { get; set; }
        public double? PctCofins { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// UsaPayHub is a nullable one-character flag, kept next to the user, password and URL
        /// strings it goes with.
        /// </summary>
        public char? UsaPayHub { get; set; }
        public string UsrPayHub { get; set; }
        public string PwdPayHub { get; set; }
        public string UrlCredencialPayHub { get; set; }
        public string UrlEnvioPagtoPayhub { get; set; }
        public string UrlBuscaPagtoPayhub { get; set; }
    }
}
